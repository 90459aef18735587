/*
 * Stand-in for the iPhone's native plug-ins (App Store, the channel SDK, the social logins,
 * analytics, memory and device ids): every _X function the C# wrappers declare, built by the
 * build into lib__Internal.so. Each prints what it was asked. The store and the channel SDK never
 * pay and the logins never sign in. The device's answers are this stand-in's own values; the
 * memory figures are this machine's, in bytes.
 */
#include <limits.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <sys/sysinfo.h>

#define SAY(...) (printf("[ios] " __VA_ARGS__), printf("\n"), fflush(stdout))

/* App Store */
void _SetUp(void) { SAY("store set up"); }
void _StartObserver(void) { SAY("store observer started"); }
void _StopObserver(void) { SAY("store observer stopped"); }
void _CanMakePayment(void) { SAY("can make payment asked: no"); }
void _RequestProducts(int len, int *product_ids)
{
	for (int i = 0; i < len; ++i)
		SAY("product %d requested: no such product", product_ids[i]);
}
void _PayProduct(int product_id) { SAY("pay product %d: not paid", product_id); }
void _FinishPayment(const char *product_id) { SAY("finish payment %s: nothing was paid", product_id); }
void _ShowAlertView(const char *msg) { SAY("alert: %s", msg); }

/* channel SDK */
void _PriroNorInit(void) { SAY("channel SDK init"); }
void _PriroNorLogin(int autoLogin) { SAY("channel login (auto %d): not signed in", autoLogin); }
void _PriroNorPay(const char *serverId, const char *extraInfo, float price, const char *desc)
{
	SAY("channel pay server %s order %s price %.2f %s: not paid", serverId, extraInfo, price, desc);
}
void _PriroNorShowFloatView(void) { SAY("channel float view shown"); }
void _PriroNorHideFloatView(void) { SAY("channel float view hidden"); }
const char *_GetPriroNorChannelId(void) { SAY("channel id asked"); return "stub-channel"; }

/* social logins */
void _WBSetDebugMode(void) { SAY("social debug mode"); }
void _WBInit(void) { SAY("social init"); }
void _WBLogin(void) { SAY("weibo login: not signed in"); }
void _FBLogin(void) { SAY("facebook login: not signed in"); }
void _GoogleLogin(void) { SAY("google login: not signed in"); }
void _QQLogin(void) { SAY("qq login: not signed in"); }
int _GetIDType(void) { SAY("id type asked"); return 2; }

/* analytics */
void _startTalkingData(const char *itemName) { SAY("analytics started for %s", itemName); }

/* memory: bytes, cut to what an int holds */
static int clamp(unsigned long long bytes) { return bytes > INT_MAX ? INT_MAX : (int)bytes; }
int _get_free_memory(void)
{
	struct sysinfo info;
	sysinfo(&info);
	SAY("free memory asked");
	return clamp((unsigned long long)info.freeram * info.mem_unit);
}
int _get_used_memory(void)
{
	struct sysinfo info;
	sysinfo(&info);
	SAY("used memory asked");
	return clamp((unsigned long long)(info.totalram - info.freeram) * info.mem_unit);
}
int _get_self_used_memory(void)
{
	long pages = 0, resident = 0;
	FILE *statm = fopen("/proc/self/statm", "r");
	if (statm) {
		if (fscanf(statm, "%ld %ld", &pages, &resident) != 2)
			resident = 0;
		fclose(statm);
	}
	SAY("own memory asked");
	return clamp((unsigned long long)resident * sysconf(_SC_PAGESIZE));
}

/* device */
const char *_GetMacAddress(const char *type)
{
	SAY("mac address of %s asked", type);
	if (strcmp(type, "en0") == 0)
		return "02:00:00:00:0e:00";
	if (strcmp(type, "ap0") == 0)
		return "02:00:00:00:0a:00";
	return "";
}
const char *_GetDeviceIDFA(void) { SAY("idfa asked"); return "00000000-0000-4000-8000-000000000001"; }
void _OpenURL(const char *url) { SAY("open url %s", url); }

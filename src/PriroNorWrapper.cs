using System.Runtime.InteropServices;
using System;

using UnityEngine;

public class PriroNorWrapper
{
#region IOS 内部函数
#if UNITY_IPHONE
	[DllImport ("__Internal")]
	private static extern void _PriroNorInit();
	[DllImport ("__Internal")]
	private static extern void _PriroNorLogin(bool autoLogin);
	[DllImport ("__Internal")]
	private static extern void _PriroNorPay(string serverId,string extraInfo,float price,string desc);
	[DllImport ("__Internal")]
	private static extern void _PriroNorShowFloatView();
	[DllImport ("__Internal")]
	private static extern void _PriroNorHideFloatView();
	[DllImport ("__Internal")]
	private static extern IntPtr _GetPriroNorChannelId();
#endif
#endregion
	private static bool m_autoLogin = true;

	private static string m_gameId = string.Empty;
	private static string m_openId = string.Empty;
	private static string m_sessionId = string.Empty;

	public static int SelectedPayItemId = -1;
	public static float SelectedPayItemPrice;
	public static string SelectedPayItemDesc = string.Empty;

	public static void PriroNorInit()
	{
#if UNITY_IPHONE
		_PriroNorInit ();
#endif
	}

	public static void PriroNorLogin()
	{
#if UNITY_IPHONE
		_PriroNorLogin(m_autoLogin);
#endif
	}

	public static void PriroNorPay(string serverId,string orderId,float price,string desc)
	{
#if UNITY_IPHONE
		_PriroNorPay (serverId, orderId, price, desc);
#endif
	}

	public static void PriroNorShowFloatView()
	{
#if UNITY_IPHONE
		_PriroNorShowFloatView ();
#endif
	}

	public static void PriroNorHideFloatView()
	{
#if UNITY_IPHONE
		_PriroNorHideFloatView ();
#endif
	}

	public static void SetPriroNorAutoLogin(bool autoLogin) { m_autoLogin = autoLogin; }

	public static void SetGameId(string gameId) { m_gameId = gameId; }
	public static void SetOpenId(string openId) { m_openId = openId; }
	public static void SetSessionId(string sessionId) { m_sessionId = sessionId; }

	public static string GetGameId() { return m_gameId; }
	public static string GetOpenId() { return m_openId; }
	public static string GetSessionId() { return m_sessionId; }

	public static string GetChannelId()
	{
#if UNITY_IPHONE
		return Marshal.PtrToStringAuto(_GetPriroNorChannelId());
#else
		return string.Empty;
#endif
	} 
}

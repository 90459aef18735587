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
		_PriroNorInit ();
	}

	public static void PriroNorLogin()
	{
		_PriroNorLogin(m_autoLogin);
	}

	public static void PriroNorPay(string serverId,string orderId,float price,string desc)
	{
		_PriroNorPay (serverId, orderId, price, desc);
	}

	public static void PriroNorShowFloatView()
	{
		_PriroNorShowFloatView ();
	}

	public static void PriroNorHideFloatView()
	{
		_PriroNorHideFloatView ();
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
		return Marshal.PtrToStringAuto(_GetPriroNorChannelId());
	} 
}

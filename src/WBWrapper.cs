using System.Runtime.InteropServices;

using UnityEngine;

public class WBWrapper
{
	#region 内部函数
#if UNITY_IPHONE
	[DllImport ("__Internal")]
	private static extern void _WBSetDebugMode();
	[DllImport ("__Internal")]
	private static extern void _WBInit();
	[DllImport ("__Internal")]
	private static extern void _WBLogin();
	[DllImport ("__Internal")]
	private static extern void _FBLogin();
	[DllImport ("__Internal")]
	private static extern void _GoogleLogin();
	[DllImport ("__Internal")]
	private static extern void _QQLogin();
	[DllImport ("__Internal")]
	private static extern int _GetIDType();
#endif
	#endregion

	private static string m_openID = string.Empty;
	private static string m_token = string.Empty;
	private static string m_expiration = string.Empty;
	private static int m_type = 99;

	public static void SetDebugMode()
	{
#if UNITY_IPHONE
			_WBSetDebugMode ();
#endif
	}

	public static void Init()
	{
#if UNITY_IPHONE
			_WBInit ();
#endif
	}

	public static void WBLogin()
	{
#if UNITY_IPHONE
			_WBLogin ();
#endif
	}

	public static void FBLogin()
	{
#if UNITY_IPHONE
			_FBLogin();
#endif
	}

	public static void GoogleLogin()
	{
#if UNITY_IPHONE
			_GoogleLogin ();
#endif
	}

	public static void QQLogin()
	{
#if UNITY_IPHONE
			_QQLogin ();
#endif
	}
	
	public static void WBAuthorize(){
	}

	public static void setOpenID(string openId){
		m_openID = openId;
		HLog.Log ("openid = " + m_openID);
	}

	public static string getOpenID(){
		HLog.Log ("openid = " + m_openID);
		return m_openID;
	}
	
	public static void setToken(string token){
		m_token = token;
		HLog.Log ("token set");
	}
	
	public static string getToken(){
		return m_token;
	}
	
	public static void setExpiration(string expiration){
		m_expiration = expiration;
		HLog.Log ("expiration = " + expiration);
	}

	public static string getExpiration(){
		return m_expiration;
	}

	public static void setType(int type){
		m_type = type;
		HLog.Log ("type = " + type);
	}

	public static int getType(){
		return m_type;
	}

	public static int GetIDType()
	{
#if UNITY_IPHONE
		return _GetIDType ();
#else
		return 0;
#endif
	}
}

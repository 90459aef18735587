using System.Runtime.InteropServices;
using System;

using UnityEngine;

public class IOSHelper
{
	public enum MAC_TYPE
	{
		LOCAL = 0,
		WIFI,
	};

	#region iOS 内部函数
#if UNITY_IPHONE
	[DllImport ("__Internal")]
	private static extern IntPtr _GetMacAddress(string type);
	[DllImport ("__Internal")]
	private static extern IntPtr _GetDeviceIDFA();

	[DllImport ("__Internal")]
	private static extern void _OpenURL(string url);
#endif
	#endregion

	public static string GetDeviceMacAddress(MAC_TYPE mac_type)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
			return "0";
	#if UNITY_IPHONE
		case RuntimePlatform.IPhonePlayer:
			string mac_address = null;
			if(mac_type == MAC_TYPE.LOCAL)
				mac_address = Marshal.PtrToStringAuto(_GetMacAddress("en0"));
			else if(mac_type == MAC_TYPE.WIFI)
				mac_address = Marshal.PtrToStringAuto(_GetMacAddress("ap0"));
			return mac_address;
	#endif
		case RuntimePlatform.Android:
			return "0";
		}
		return "0";
	}

	/// <summary>
	/// 获取设备IDFA
	/// </summary>
	public static string GetDeviceIDFA()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
			return string.Empty;
	#if UNITY_IPHONE
		case RuntimePlatform.IPhonePlayer:
			return Marshal.PtrToStringAuto(_GetDeviceIDFA());
	#endif
		case RuntimePlatform.Android:
			return string.Empty;
		}
		return string.Empty;
	}

	public static void OpenURL(string url)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsEditor:
				break;
			case RuntimePlatform.IPhonePlayer:
	#if UNITY_IPHONE
				_OpenURL(url);
	#endif
				break;
			case RuntimePlatform.Android:
				break;
		}
	}
}

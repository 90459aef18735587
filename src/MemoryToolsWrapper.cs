using System.Runtime.InteropServices;

using UnityEngine;

public class MemoryToolsWrapper
{
	#region IOS 内部函数
	#if UNITY_IPHONE
	[DllImport ("__Internal")]
	private static extern int _get_free_memory();
	[DllImport ("__Internal")]
	private static extern int _get_used_memory();
	[DllImport ("__Internal")]
	private static extern int _get_self_used_memory();
	#endif
	#endregion
	
	public static float GetFreeMemory()
	{
	#if UNITY_IPHONE
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return (float)_get_free_memory() / 1024 / 1024;
	#endif
		return 1024;
	}
	
	public static float GetUsedMemory()
	{
	#if UNITY_IPHONE
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return (float)_get_used_memory() / 1024 / 1024;
	#endif
		return 1024;
	}
	
	public static float GetSelfUsedMemory()
	{
	#if UNITY_IPHONE
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return (float)_get_self_used_memory() / 1024 / 1024;
	#endif
		return 1024;
	}
}

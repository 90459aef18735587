using System.Runtime.InteropServices;

using UnityEngine;

public class AppStoreWrapper
{
	#region IOS 内部函数
	#if UNITY_IPHONE
	[DllImport ("__Internal")]
	private static extern void _RequestProducts(int len, int[] product_ids);
	[DllImport ("__Internal")]
	private static extern void _CanMakePayment();
	[DllImport ("__Internal")]
	private static extern void _StartObserver();
	[DllImport ("__Internal")]
	private static extern void _StopObserver();
	[DllImport ("__Internal")]
	private static extern void _PayProduct(int product_id);
	[DllImport ("__Internal")]
	private static extern void _FinishPayment(string product_id);
	[DllImport ("__Internal")]
	private static extern void _ShowAlertView(string msg);
	[DllImport ("__Internal")]
	private static extern void _SetUp();
	#endif
	#endregion
	
	public static void RequestProducts(int len, int[] product_ids)
	{
	#if UNITY_IPHONE
		_RequestProducts (len, product_ids);
	#endif
	}
	
	public static void CanMakePayment()
	{
	#if UNITY_IPHONE
		_CanMakePayment ();
	#endif
	}
	
	public static void StartObserver()
	{
	#if UNITY_IPHONE
		_StartObserver ();
	#endif
	}
	
	public static void StopObserver()
	{
	#if UNITY_IPHONE
		_StopObserver ();
	#endif
	}
	
	public static void PayProduct(int product_id)
	{
	#if UNITY_IPHONE
			_PayProduct (product_id);
	#endif
	}
	
	public static void FinishPayment(string product_id)
	{
	#if UNITY_IPHONE
		_FinishPayment (product_id);
	#endif
	}
	
	public static void ShowAlertView(string msg)
	{
	#if UNITY_IPHONE
		_ShowAlertView (msg);
	#endif
	}
	
	public static void SetUp()
	{
	#if UNITY_IPHONE
			_SetUp ();
	#endif
	}
}

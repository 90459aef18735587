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
		_RequestProducts (len, product_ids);
	}
	
	public static void CanMakePayment()
	{
		_CanMakePayment ();
	}
	
	public static void StartObserver()
	{
		_StartObserver ();
	}
	
	public static void StopObserver()
	{
		_StopObserver ();
	}
	
	public static void PayProduct(int product_id)
	{
			_PayProduct (product_id);
	}
	
	public static void FinishPayment(string product_id)
	{
		_FinishPayment (product_id);
	}
	
	public static void ShowAlertView(string msg)
	{
		_ShowAlertView (msg);
	}
	
	public static void SetUp()
	{
			_SetUp ();
	}
}

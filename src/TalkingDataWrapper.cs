/*
 * Starts the native analytics library through one iOS-internal call that passes a fixed channel
 * string.
 */
using System.Runtime.InteropServices;

using UnityEngine;

public class TalkingDataWrapper
{
	[DllImport ("__Internal")]
	private static extern void _startTalkingData(string itemName);
	
	public static void StartTalkingData()
	{
		_startTalkingData("channel_ld");
	}
}

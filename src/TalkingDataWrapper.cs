using System.Runtime.InteropServices;

using UnityEngine;

public class TalkingDataWrapper
{
	[DllImport ("__Internal")]
	private static extern void _startTalkingData(string itemName);
	
	public static void StartTalkingData()
	{
		string channelAppId = "channel_pp";
	// This overwrites the line above, so "channel_ld" is always passed.
	channelAppId = "channel_ld";
		
		_startTalkingData(channelAppId);
	}
}

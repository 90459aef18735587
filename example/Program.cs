// The host's part: plays Unity and the game's screens. It sets the device, creates pNet with the
// servers' addresses (127.0.0.1 and the ports on the command line: gate game chat) and the gate's
// public key beside it, logs in, enters the lobby, creates a room and logs in to chat, calling
// pNet's fixed step every 20 ms, then ends.
using System;
using System.IO;
using System.Net;
using System.Threading;
using PNet;
using UnityEngine;

class Program : IPNetCallback
{
	pNetState m_state = pNetState.PNET_STATE_NONE;

	public void NotifyActionResult(pNetAction action, pNetResult result)
	{
		Console.WriteLine("action {0}: {1} ({2})", action.Type, action.ActionData, result);
	}

	public void NotifyConnectionChanged(IPEndPoint server, pNetState state, pNetResult result)
	{
		Console.WriteLine("connection {0}: {1} ({2})", server, state, result);
		m_state = state;
	}

	static int Main(string[] args)
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		iPhone.generation = iPhoneGeneration.iPhone5S;

		Program host = new Program();
		pNet net = new pNet(
			new IPEndPoint(IPAddress.Loopback, int.Parse(args[0])),
			new IPEndPoint(IPAddress.Loopback, int.Parse(args[1])),
			new IPEndPoint(IPAddress.Loopback, int.Parse(args[2])),
			File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gate_public.pem")),
			host);

		net.SendUnityLogin(1001, "example-session");
		if (!Run(net, () => host.m_state == pNetState.PNET_STATE_LOBBY_STARTING)) return 1;
		net.SendGameServerLoginMsg();
		if (!Run(net, () => host.m_state == pNetState.PNET_STATE_LOBBY)) return 1;
		net.SendCreateRoomRequest("example room", 4, 1, string.Empty);
		net.SendChatServerLogin();
		if (!Run(net, () => net.ChatServerLogined)) return 1;
		Console.WriteLine("player {0} is in the lobby and logged in to chat", net.GetLocalPlayer().GetPlayerId());
		return 0;
	}

	// Calls the fixed step every 20 ms, for 5 s at most, until done.
	static bool Run(pNet net, Func<bool> done)
	{
		for (int i = 0; i < 250 && !done(); i++)
		{
			Thread.Sleep(20);
			net.FixedUpdate(0.02f);
		}
		if (!done()) Console.WriteLine("no answer");
		return done();
	}
}

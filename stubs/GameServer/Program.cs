// Stand-in for the game's gate, game and chat servers: UDP on 127.0.0.1, at the three ports given
// on the command line (gate game chat). It prints every message it gets, decrypts the gate's RSA
// logins with the private key kept beside it, and answers the three logins: login info to the gate
// logins, and the game server and chat login replies. Nothing else.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using PNet;

class Program
{
	const int SESSION = (int)Tools.NameLength.SESSION_LENGTH;

	static int s_nextPlayerId = 1000;

	static void Main(string[] args)
	{
		string[] names = { "gate", "game", "chat" };
		UdpClient[] servers = new UdpClient[names.Length];
		for (int i = 0; i < servers.Length; i++)
		{
			servers[i] = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(args[i])));
		}
		RSA gateKey = RSA.Create();
		gateKey.ImportFromPem(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gate_private.pem")));
		Console.WriteLine("servers: gate {0}, game {1}, chat {2}", args[0], args[1], args[2]);

		while (true)
		{
			for (int i = 0; i < servers.Length; i++)
			{
				while (servers[i].Available > 0)
				{
					IPEndPoint from = null;
					byte[] data = servers[i].Receive(ref from);
					if (i == 0 && data.Length == gateKey.KeySize / 8)
					{
						try { data = gateKey.Decrypt(data, RSAEncryptionPadding.Pkcs1); }
						catch (CryptographicException) { }
					}
					PMessage msgId = (PMessage)BitConverter.ToInt16(data, 0);
					Console.WriteLine("[{0}] {1} ({2} bytes)", names[i], msgId, data.Length);
					byte[] reply = Answer(msgId, data);
					if (reply != null)
					{
						servers[i].Send(reply, reply.Length, from);
					}
				}
			}
			Thread.Sleep(5);
		}
	}

	static byte[] Answer(PMessage msgId, byte[] data)
	{
		switch (msgId)
		{
			case PMessage.PNET_CSPROTO_C_2_S_GATEWAY_LOGIN:
			case PMessage.PNET_CSPROTO_C_2_S_UNITY_LOGIN:
				// both start with the user id; a new user (0) gets the next free id
				int playerId = BitConverter.ToInt32(data, 2);
				if (playerId == 0) playerId = s_nextPlayerId++;
				byte[] reply = new byte[2 + 4 + SESSION];
				BitConverter.GetBytes((short)PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO).CopyTo(reply, 0);
				BitConverter.GetBytes(playerId).CopyTo(reply, 2);
				Encoding.UTF8.GetBytes(Convert.ToHexString(RandomNumberGenerator.GetBytes(16))).CopyTo(reply, 6);
				return reply;
			case PMessage.PNET_CSPROTO_C_2_S_GAMESERVER_LOGIN:
				return BitConverter.GetBytes((short)PMessage.PNET_CSPROTO_MS_2_C_GAMESERVER_LOGIN);
			case PMessage.PNET_CSPROTO_C_2_S_CHATSERVER_LOGIN:
				return BitConverter.GetBytes((short)PMessage.PNET_CSPROTO_MS_2_C_CHATSERVER_LOGIN);
			default:
				return null;
		}
	}
}

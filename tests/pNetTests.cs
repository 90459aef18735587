/*
 * Runs a pNet client against three loopback UDP sockets that act as the gate, game and chat
 * servers, and checks both the bytes pNet sends and the player state it keeps. The test class is
 * itself the IPNetCallback, so every action result and connection change pNet reports is collected
 * in actions and changes. Received reads a request and records the sender's endpoint in client,
 * and Reply sends a Wire.Of message back to that endpoint. Reply then pumps FixedUpdate until the
 * callback hears something. A server can reply only after pNet has sent it something, which is why
 * Connect and ToLobby begin with a request. Each test gets fresh sockets and a fresh pNet.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using PNet;
using UnityEngine;
using Xunit;

// Plays the gate, game and chat servers on loopback sockets of its own and records what pNet
// tells the game.
public class pNetTests : IDisposable, IPNetCallback
{
	/// <summary>
	/// Fixed field widths for names and sessions. A string paired with one of these takes exactly
	/// that many bytes, which the create-room offset arithmetic depends on.
	/// </summary>
	const int NAME = (int)Tools.NameLength.NAME_LENGTH;
	const int SESSION = (int)Tools.NameLength.SESSION_LENGTH;

	/// <summary>
	/// Port 0 gives each socket a free loopback port, so instances never collide.
	/// </summary>
	UdpClient gate = Server(), game = Server(), chat = Server();
	/// <summary>
	/// Its public half is handed to pNet as PEM, and its private half decrypts the Unity login.
	/// </summary>
	RSA gateKey = RSA.Create(2048);
	IPEndPoint client;
	pNet net;
	List<pNetAction> actions = new List<pNetAction>();
	List<(IPEndPoint server, pNetState state, pNetResult result)> changes = new List<(IPEndPoint, pNetState, pNetResult)>();

	static UdpClient Server()
	{
		UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		// A two-second timeout makes a request that never arrives fail with a socket exception
		// instead of hanging the test.
		server.Client.ReceiveTimeout = 2000;
		return server;
	}

	public pNetTests()
	{
		// IPhonePlayer makes IOSHelper return the device values that the gateway login message is
		// expected to carry.
		Application.platform = RuntimePlatform.IPhonePlayer;
		net = new pNet((IPEndPoint)gate.Client.LocalEndPoint, (IPEndPoint)game.Client.LocalEndPoint,
			(IPEndPoint)chat.Client.LocalEndPoint, gateKey.ExportSubjectPublicKeyInfoPem(), this);
	}

	public void Dispose()
	{
		// Undoes the generation set by the gateway login test.
		iPhone.generation = iPhoneGeneration.iPhoneUnknown;
		gate.Dispose(); game.Dispose(); chat.Dispose();
	}

	void IPNetCallback.NotifyActionResult(pNetAction action, pNetResult result) { actions.Add(action); }
	void IPNetCallback.NotifyConnectionChanged(IPEndPoint server, pNetState state, pNetResult result) { changes.Add((server, state, result)); }

	pNetLocalPlayer Player { get { return net.GetLocalPlayer(); } }

	byte[] Received(UdpClient server)
	{
		// Overwrites client with the sender, so a later Reply goes to the pNet socket that last
		// wrote to this server.
		return server.Receive(ref client);
	}

	static bool NothingReceived(UdpClient server)
	{
		// Waits 50 ms so that a packet pNet did send has time to arrive before the queue is
		// checked for emptiness.
		Thread.Sleep(50);
		return server.Available == 0;
	}

	// Sends a reply to pNet and runs its fixed step until the callback has been told something.
	void Reply(UdpClient server, params object[] values)
	{
		// The count is taken before sending, so any new action or connection change ends the loop.
		int told = actions.Count + changes.Count;
		server.Send(Wire.Of(values), client);
		// At most 200 rounds of 5 ms sleep plus a 0.02 s step. If nothing is reported, the loop
		// ends quietly and the test's own assertions fail instead.
		for (int i = 0; i < 200 && actions.Count + changes.Count == told; i++)
		{
			Thread.Sleep(5);
			net.FixedUpdate(0.02f);
		}
	}

	// A game server socket that knows pNet's address.
	void Connect()
	{
		// The exit request is used only because it goes to the game server, which lets Received
		// learn the client endpoint.
		net.SendExitGameRoomRequest();
		Received(game);
	}

	void ToLobby()
	{
		// Gateway login, login info for player 77, then game-server login and its reply. This
		// leaves pNet in the lobby, which room requests need.
		net.GateWayLogin("user", "pw", 3, "login-session", 4, 5, "1.0", "game", "key");
		Received(gate);
		Reply(gate, PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO, 77, ("other-session", SESSION));
		net.SendGameServerLoginMsg();
		Received(game);
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_GAMESERVER_LOGIN);
	}

	static object[] Reward(PRODUCT_TYPE type, int id, int value, byte itemType = 0, short pos = 0, uint expire = 0)
	{
		// One reward record on the wire: type byte, id, value, item type byte, position short and
		// expiry.
		return new object[] { (byte)type, id, value, itemType, pos, expire };
	}

	static object[] Concat(params object[] parts)
	{
		List<object> all = new List<object>();
		foreach (object part in parts)
		{
			// Flattens one level, so Reward arrays are spliced into the surrounding message.
			if (part is object[] many) all.AddRange(many); else all.Add(part);
		}
		return all.ToArray();
	}

	[Fact]
	public void GatewayLoginSendsTheCallersValuesTheDeviceAndAFreshKey()
	{
		// Sets the phone-type byte that GateWayLogin sends to the iPhone5S value.
		iPhone.generation = iPhoneGeneration.iPhone5S;
		PriroNorWrapper.SetGameId("g");
		PriroNorWrapper.SetOpenId("o");
		PriroNorWrapper.SetSessionId("s");
		net.GateWayLogin("user", "pw", 3, "login-session", 4, 5, "1.0", "", "");
		byte[] sent = Received(gate);

		byte[] key = Player.SecurityKey;
		Assert.Equal(8, key.Length);
		// Several name and session fields go out as "0". The content field joins the game, open
		// and session ids and the channel id with '#'. The 8-byte key goes last.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_GATEWAY_LOGIN, 0, ("user", NAME), ("pw", NAME), 3,
			("login-session", SESSION), 4, 5, ("0", NAME), ("1.0", NAME), ("0", NAME), ("0", SESSION),
			("02:00:00:00:0e:00", NAME), ("02:00:00:00:0a:00", NAME), (byte)PHONE_TYPE.iPhone5S,
			("g#o#s#stub-channel", (int)Tools.NameLength.CONTENT_LENGTH), key), sent);

		net.GateWayLogin("user", "pw", 3, "login-session", 4, 5, "1.0", "", "");
		Received(gate);
		// Each gateway login generates a new key.
		Assert.NotEqual(key, Player.SecurityKey);
	}

	[Fact]
	public void UnityLoginGoesEncryptedAndIsToldNoResponseAfter15Seconds()
	{
		net.SendUnityLogin(42, "unity-session");
		// The Unity login is RSA-encrypted with the gate's public key using PKCS#1 padding, and
		// its plain text has the ordinary message layout.
		byte[] plain = gateKey.Decrypt(Received(gate), RSAEncryptionPadding.Pkcs1);

		// The key is derived from the player id as text plus the session. The same inputs give the
		// key pNet stored, and a different session gives another key.
		byte[] key = SecurityLayer.Instance.GetDESKey("42", "unity-session");
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_UNITY_LOGIN, 42, ("unity-session", SESSION), key), plain);
		Assert.Equal(key, Player.SecurityKey);
		Assert.NotEqual(key, SecurityLayer.Instance.GetDESKey("42", "other"));

		// Just under 15 seconds reports nothing. The next 0.02 s step reaches 15 and reports no
		// response from the gate once, and a further 15 seconds does not report it again.
		net.FixedUpdate(14.98f);
		Assert.Empty(changes);
		net.FixedUpdate(0.02f);
		Assert.Equal(((IPEndPoint)gate.Client.LocalEndPoint, pNetState.PNET_STATE_NONE, pNetResult.PNET_E_GS_NORESPONE), Assert.Single(changes));
		net.FixedUpdate(15f);
		Assert.Single(changes);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void UnityLoginAnsweredByLoginInfoOrAnErrorIsNotToldNoResponse(bool loginInfo)
	{
		net.SendUnityLogin(42, "unity-session");
		Received(gate);
		if (loginInfo)
		{
			Reply(gate, PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO, 42, ("other-session", SESSION));
			// Login info moves pNet to LOBBY_STARTING and takes the player id from the reply.
			Assert.Equal(pNetState.PNET_STATE_LOBBY_STARTING, Assert.Single(changes).state);
			Assert.Equal(42, Player.GetPlayerId());
		}
		else
		{
			// An error reply becomes an action that carries the code as its data.
			Reply(gate, PMessage.PNET_CSPROTO_MS_2_C_ERROR_CODE, 9);
			Assert.Equal((pNetActionType.PNET_ACTION_ERROR_CODE, (object)9), (actions[0].Type, actions[0].ActionData));
		}
		net.FixedUpdate(15f);
		Assert.DoesNotContain(changes, change => change.result == pNetResult.PNET_E_GS_NORESPONE);
	}

	[Fact]
	public void ReconnectSendsTheOtherServerSessionFromTheLoginInfo()
	{
		net.SendUnityLogin(42, "unity-session");
		Received(gate);
		Reply(gate, PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO, 42, ("other-session", SESSION));
		// Reconnect sends the player id and session from the login info, not the session given to
		// SendUnityLogin.
		net.SendReconnectMsg();
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_RECONNECT, 42, ("other-session", SESSION)), Received(gate));
	}

	[Fact]
	public void GameServerLoginOnlyWhileTheLobbyStarts()
	{
		// Before login info has arrived, the game-server login sends nothing.
		net.SendGameServerLoginMsg();
		Assert.True(NothingReceived(game));

		net.GateWayLogin("user", "pw", 3, "login-session", 4, 5, "1.0", "game", "key");
		Received(gate);
		Reply(gate, PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO, 77, ("other-session", SESSION));
		net.SendGameServerLoginMsg();
		// Uses player id 77 from the login info, together with the session that was passed to
		// GateWayLogin.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_GAMESERVER_LOGIN, 77, ("login-session", SESSION)), Received(game));
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_GAMESERVER_LOGIN);
		// Entry 0 is the LOBBY_STARTING change from the gate, so the lobby change is entry 1.
		Assert.Equal(((IPEndPoint)game.Client.LocalEndPoint, pNetState.PNET_STATE_LOBBY, pNetResult.PNET_S_OK), changes[1]);

		net.SendGameServerLoginMsg();
		// Once in the lobby, a further game-server login sends nothing.
		Assert.True(NothingReceived(game));
	}

	class RoomData : IPNetSerialize
	{
		/// <summary>
		/// Its three bytes follow a short length in the create-room message.
		/// </summary>
		public void Serialize(pNetStream stream) { stream.Write(new byte[] { 1, 2, 3 }, 0, 3); }
	}

	[Fact]
	public void CreateRoomInTheLobbyOnlyWithItsCustomData()
	{
		// The custom data is set before the lobby is reached, and the request is still dropped
		// until then.
		Player.gameRoom.SetCustomDataValue(new RoomData());
		net.SendCreateRoomRequest("room", 4, 10, "pw");
		Assert.True(NothingReceived(game));

		ToLobby();
		net.SendCreateRoomRequest("room", 4, 10, "pw");
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_CREATE_ROOM, ("room", NAME), (byte)4, (byte)10, ("pw", NAME),
			(short)3, new byte[] { 1, 2, 3 }), Received(game));
		// the pooled stream is reset for its next use
		net.SendCreateRoomRequest("room", 4, 10, "");
		// The offset skips the short message id, the room name, the two count bytes (4 and 10) and
		// the password. The short found there is still 3, so the stream holds only the new custom
		// data.
		Assert.Equal((short)3, BitConverter.ToInt16(Received(game), 2 + NAME + 2 + NAME));
	}

	[Fact]
	public void EnterRoomInTheLobbyOnlyWithThePasswordRequestForAPassword()
	{
		net.SendEnterRoomRequest(5, "");
		Assert.True(NothingReceived(game));

		ToLobby();
		// An empty password sends the plain enter request with only the room id. Any other
		// password uses the with-password message.
		net.SendEnterRoomRequest(5, "");
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_ENTER_ROOM, (short)5), Received(game));
		net.SendEnterRoomRequest(5, "pw");
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_ENTER_ROOM_WITH_PASSWORD, (short)5, ("pw", NAME)), Received(game));
	}

	[Fact]
	public void SearchSeatAndExitRequestsReachTheGameServer()
	{
		// These requests reach the game server without any login or lobby state.
		net.SendSearchingRequest(3, 1, true);
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_MOREINFO, (byte)1, (short)3), Received(game));
		net.SendSearchingRequest(4, 0, false);
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_MOREINFO, (byte)0, (short)4), Received(game));
		net.SendChangeSeatRequest(2);
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_CHANGE_SEAT, (byte)2), Received(game));
		net.SendExitGameRoomRequest();
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_EXIT_ROOM), Received(game));
	}

	[Fact]
	public void PlayerStatesReadyNotReadyAndHostOnlyStartAndEnd()
	{
		net.SendPlayerReadyStatus(true);
		// Ready sends state 1 and not ready sends state 2. Game start sends 3 and game end sends
		// 7, but only when hostId equals the player id.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_PLAYER_STATE, (short)1), Received(game));
		net.SendPlayerReadyStatus(false);
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_PLAYER_STATE, (short)2), Received(game));

		Player.SetPlayerId(77);
		Player.gameRoom.hostId = 78;
		net.SendGameStart();
		net.SendGameEnd();
		Assert.True(NothingReceived(game));

		Player.gameRoom.hostId = 77;
		net.SendGameStart();
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_PLAYER_STATE, (short)3), Received(game));
		net.SendGameEnd();
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_PLAYER_STATE, (short)7), Received(game));
	}

	[Fact]
	public void ChatLoginIsSkippedOnceLoggedIn()
	{
		Player.SetPlayerId(77);
		net.SendChatServerLogin();
		// The chat login carries only the player id, and a second login after the reply sends
		// nothing.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_CHATSERVER_LOGIN, 77), Received(chat));
		Reply(chat, PMessage.PNET_CSPROTO_MS_2_C_CHATSERVER_LOGIN);
		Assert.True(net.ChatServerLogined);
		Assert.Equal((IPEndPoint)chat.Client.LocalEndPoint, Assert.Single(changes).server);

		net.SendChatServerLogin();
		Assert.True(NothingReceived(chat));
	}

	[Fact]
	public void KickSendsThePlayerAtTheSeatAndNothingForAnEmptySeat()
	{
		// With no player at seat 1 nothing is sent. Once seat 1 holds player 55, that id is sent.
		net.SendKickingRequest(1);
		Assert.True(NothingReceived(game));
		Player.gameRoom.SetPlayerBySeat(1, new pNetPlayer(55));
		net.SendKickingRequest(1);
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_KICKING, 55), Received(game));
	}

	[Fact]
	public void StarStoneFillsAnEmptySlotAndUpdatesAHeldOne()
	{
		Connect();
		Player.SetStarStoneId(900);
		// The reply holds result byte, position, count and credits. Result 0 on empty position 4
		// creates an item with the preset star stone id 900, type 1 and count 6, and sets credits
		// to 70.
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_BUY_STAR_STONE, (byte)0, (short)4, 6, 70);
		ItemData stone = Player.GetUserItemByPosition(4);
		Assert.Equal((900, 6, 4, 1), (stone.itemId, stone.itemCount, stone.itemPos, stone.itemType));
		Assert.Equal(70, Player.GetCredits());

		Player.ModifyItemData(new ItemData { itemId = 901, itemCount = 1, itemPos = 5, itemType = 2 });
		// A held slot keeps its own id 901 and type 2, and only its count changes to 8.
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_BUY_STAR_STONE, (byte)0, (short)5, 8, 60);
		stone = Player.GetUserItemByPosition(5);
		Assert.Equal((901, 8, 2), (stone.itemId, stone.itemCount, stone.itemType));

		// Result 1 stores nothing and leaves credits at 60, yet an action is still reported,
		// making three in all.
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_BUY_STAR_STONE, (byte)1, (short)6, 9, 50);
		Assert.Equal(0, Player.GetUserItemByPosition(6).itemId);
		Assert.Equal(60, Player.GetCredits());
		Assert.Equal(3, actions.FindAll(a => a.Type == pNetActionType.PNET_ACTION_BYG_STAR_STONE).Count);
	}

	[Fact]
	public void DamageRewardReplacesAmountsAndStoresItemsEquipmentAndSoldiers()
	{
		Connect();
		Player.SetGolds(50, false);
		// Gold is replaced (50 becomes 100, not 150). Item type 3 becomes equipment with level 1
		// at position 7. Item type 2 is stored as an item with expiry 99. The soldier record's
		// value 12 becomes the user soldier id, its item type 6 becomes skill2 and its expiry 4
		// becomes skill1. The trailing 2, 3, 4 stores limit 4 under keys 2 and 3.
		Reply(game, Concat(PMessage.PNET_CSPROTO_MS_2_C_DAMAGE_REWARD, (byte)0, (short)4,
			Reward(PRODUCT_TYPE.MONEY_GOLD, 0, 100),
			Reward(PRODUCT_TYPE.OBJECT_ITEM, 300, 1, 3, 7),
			Reward(PRODUCT_TYPE.OBJECT_ITEM, 301, 5, 2, 8, 99u),
			Reward(PRODUCT_TYPE.OBJECT_SOLDIER, 400, 12, 6, 0, 4u),
			2, 3, 4));
		Assert.Equal(100, Player.GetGolds());
		UserEquipmentInfo equipment = Assert.Single(Player.GetUserEquipments());
		Assert.Equal((300, 1, 7, 0), (equipment.equip_id, equipment.equip_level, equipment.pos, equipment.user_soldier_id));
		ItemData item = Player.GetUserItemById(301);
		Assert.Equal((5, 8, 2, 99u), (item.itemCount, item.itemPos, item.itemType, item.itemExpireTime));
		SoldierBaseInfo soldier = Assert.Single(Player.GetSoldiers());
		Assert.Equal((12, 400, 4, 6, 1), (soldier.user_soldier_id, soldier.soldier_id, soldier.skill1_lv, soldier.skill2_lv, soldier.SoldierLevel));
		Assert.Equal(4, Player.GetPlayerLimitInfo(2, 3));
		Assert.Equal(pNetActionType.PNET_ACTION_GET_DAMAGE_REWARDS, actions[0].Type);

		// A non-zero result applies neither the gold nor the limit and reports no action.
		Reply(game, Concat(PMessage.PNET_CSPROTO_MS_2_C_DAMAGE_REWARD, (byte)1, (short)1,
			Reward(PRODUCT_TYPE.MONEY_GOLD, 0, 5), 2, 3, 9));
		Assert.Equal((100, 4, 2), (Player.GetGolds(), Player.GetPlayerLimitInfo(2, 3), actions.Count));
	}

	[Fact]
	public void UrlReplyPassesTheFirstUrlAndTellsNothingWithoutOne()
	{
		Connect();
		// A URL reply with a count of 0 reports nothing. The second reply passes only its first
		// URL, each URL taking 128 bytes.
		game.Send(Wire.Of(PMessage.PNET_CSPROTO_MS_2_C_URL, (short)0), client);
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_URL, (short)2, (byte)1, ("http://a.test", 128), (byte)2, ("http://b.test", 128));
		pNetAction action = Assert.Single(actions);
		Assert.Equal((pNetActionType.PNET_ACTION_GET_URL, (object)"http://a.test"), (action.Type, action.ActionData));
	}

	[Fact]
	public void LevelRewardInfoAddsTheList()
	{
		Connect();
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD_INFO, (short)2, 10, 20);
		Assert.Equal(new List<int> { 10, 20 }, Player.GetLevelRewardList());
		Assert.Equal(pNetActionType.PNET_ACTION_LEVEL_REWARD_INFO, Assert.Single(actions).Type);
	}

	[Fact]
	public void LevelRewardSetsTotalsAndPassesTheResult()
	{
		Connect();
		Player.SetCredits(10, false);
		// Credits are replaced (10 becomes 30), power is set to 40, and the trailing triple stores
		// 7 under keys 5 and 6.
		Reply(game, Concat(PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD, (byte)0, (short)4,
			Reward(PRODUCT_TYPE.MONEY_DIAMOND, 0, 30),
			Reward(PRODUCT_TYPE.MONEY_POWER, 0, 40),
			Reward(PRODUCT_TYPE.OBJECT_ITEM, 300, 1, 3, 7),
			Reward(PRODUCT_TYPE.OBJECT_SOLDIER, 400, 12, 6, 0, 4u),
			5, 6, 7));
		Assert.Equal((30, 40, 7), (Player.GetCredits(), Player.GetPower(), Player.GetPlayerLimitInfo(5, 6)));
		Assert.Equal(300, Assert.Single(Player.GetUserEquipments()).equip_id);
		Assert.Equal(400, Assert.Single(Player.GetSoldiers()).soldier_id);
		Assert.Equal((pNetActionType.PNET_ACTION_LEVEL_REWARD, (object)0), (actions[0].Type, actions[0].ActionData));
	}

	[Fact]
	public void MapFarmInfoPassesTheReply()
	{
		Connect();
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_INFO, (byte)3);
		Assert.Equal(3, ((pNetMsgMapFramInfoRespone)Assert.Single(actions).ActionData).result);
	}

	[Fact]
	public void MapFarmResultTurnsServerTotalsIntoDeltas()
	{
		Connect();
		Player.SetGolds(120, false);
		Player.SetCredits(100, false);
		Player.ModifyItemData(new ItemData { itemId = 301, itemCount = 2, itemPos = 8 });
		// Totals replace the stored values, and the action lists the differences. Gold gives 150 -
		// 120 = 30, the item count gives 5 - 2 = 3, and the soldier gives 12 as sent. Diamonds set
		// credits to 80 but are absent from the list. The short count 2 introduces ids 31 and 32,
		// and 500 comes last.
		Reply(game, Concat(PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_RESULT, (byte)0, (short)4,
			Reward(PRODUCT_TYPE.MONEY_GOLD, 0, 150),
			Reward(PRODUCT_TYPE.MONEY_DIAMOND, 0, 80),
			Reward(PRODUCT_TYPE.OBJECT_ITEM, 301, 5, 1, 8),
			Reward(PRODUCT_TYPE.OBJECT_SOLDIER, 400, 12),
			(short)2, 31, 32, 500));
		Assert.Equal((150, 80, 5), (Player.GetGolds(), Player.GetCredits(), Player.GetUserItemById(301).itemCount));
		pNetAction action = Assert.Single(actions);
		List<GameRewardInfo> rewards = (List<GameRewardInfo>)action.AppendData2;
		Assert.Equal(new[] { (PRODUCT_TYPE.MONEY_GOLD, 30), (PRODUCT_TYPE.OBJECT_ITEM, 3), (PRODUCT_TYPE.OBJECT_SOLDIER, 12) },
			rewards.ConvertAll(r => (r.reward_type, r.reward_count)));
		Assert.Equal(new List<int> { 31, 32 }, action.AppendData);
		Assert.Equal((pNetActionType.PNET_ACTION_MAP_FARM_RESULT, (object)0, (object)500), (action.Type, action.ActionData, action.AppendData3));
	}

	[Fact]
	public void MapFarmRewardSetsCreditsBeforeTheDeltas()
	{
		Connect();
		Player.SetCredits(10, false);
		// The int after the result byte sets credits to 50 first, so the diamond total of 60 gives
		// a difference of 10. With result 2 nothing is applied, credits stay 60 and the list is
		// empty.
		Reply(game, Concat(PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_GET_REWARD, (byte)0, 50, (short)1,
			Reward(PRODUCT_TYPE.MONEY_DIAMOND, 0, 60), 700));
		pNetAction action = Assert.Single(actions);
		Assert.Equal(10, Assert.Single((List<GameRewardInfo>)action.AppendData2).reward_count);
		Assert.Equal((60, (object)700), (Player.GetCredits(), action.AppendData3));

		Reply(game, Concat(PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_GET_REWARD, (byte)2, 5, (short)1,
			Reward(PRODUCT_TYPE.MONEY_DIAMOND, 0, 90), 700));
		Assert.Equal((60, (object)2), (Player.GetCredits(), actions[1].ActionData));
		Assert.Empty((List<GameRewardInfo>)actions[1].AppendData2);
	}

	[Fact]
	public void InstanceFarmInfoPassesTheCosts()
	{
		Connect();
		// The two ints after the result byte arrive as a Vector2.
		Reply(game, PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_INFO, (byte)0, 6, 15);
		Assert.Equal(new Vector2(6, 15), Assert.Single(actions).AppendData);
	}

	[Fact]
	public void InstanceFarmResultStoresTheInstanceAndItsLimitAndPassesDeltas()
	{
		Connect();
		Player.SetExp(1000, false);
		// The reply holds result, instance id 12, limit 3, then rewards. The limit is stored under
		// keys 6 and 12. Experience gives 1250 - 1000 = 250, and the zero strength record is not
		// listed.
		Reply(game, Concat(PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_RESULT, (byte)0, 12, 3, (short)2,
			Reward(PRODUCT_TYPE.MONEY_EXP, 0, 1250),
			Reward(PRODUCT_TYPE.MONEY_STRENGTH, 0, 0)));
		Assert.Equal(12, Player.GetUserInstanceInfo(12).id);
		Assert.Equal(3, Player.GetPlayerLimitInfo(6, 12));
		pNetAction action = Assert.Single(actions);
		Reward_info exp = Assert.Single((List<Reward_info>)action.AppendData);
		Assert.Equal((PRODUCT_TYPE.MONEY_EXP, 250), (exp.obj_type, exp.obj_value));
		Assert.Equal((1250, 12), (Player.GetExp(), ((UserInstanceInfo)action.AppendData2).id));
	}
}

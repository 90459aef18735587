/*
 * Keeps a client's connection state for the gate, game and chat servers and routes server replies
 * to handlers keyed by message id. The constructor stores the three endpoints, builds the peer
 * from the gate server's public key and fills the handler table, so the table is complete before
 * the first FixedUpdate. GateWayLogin records the login fields and sends them. The replies arrive
 * only through FixedUpdate, which the host must call each step, and the handlers advance
 * m_curState and report through Callback. FixedUpdate also steps the coroutines that
 * StartCoroutine registers, so their code runs inside the host's call, after that step's reply
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

namespace PNet
{
    /// <summary>
    /// pNet's state and joins: the servers, the socket, the fixed step that dispatches the arrived
    /// replies and runs the coroutines, and the login replies.
    /// </summary>
    public partial class pNet
    {
        /// <summary>
        /// May stay null: every notification checks it before calling.
        /// </summary>
        public IPNetCallback Callback;
        /// <summary>
        /// Becomes true when the chat server's login reply arrives; the login info and game server
        /// replies leave it untouched.
        /// </summary>
        public bool ChatServerLogined { get; private set; }

        pNetLocalPlayer m_curLocalPlayer = new pNetLocalPlayer();
        pNetPeer m_netPeer;
        IPEndPoint m_gateServerAddress;
        IPEndPoint m_gameServerAddress;
        IPEndPoint m_chatServerAddress;
        /// <summary>
        /// Starts at NONE; the user login info reply moves it to LOBBY_STARTING and the game server
        /// login reply moves it to LOBBY.
        /// </summary>
        pNetState m_curState = pNetState.PNET_STATE_NONE;
        bool m_bGetUserLogininfo;
        bool m_bGetErrorCode;

        string m_strUserName = string.Empty;
        string m_strUserPasswd = string.Empty;
        int m_login_from_id;
        string m_session_login = string.Empty;
        int m_user_from;
        int m_system_from;
        string m_game_version = string.Empty;
        string m_game_name = string.Empty;
        string m_session_key = string.Empty;
        /// <summary>
        /// Session string from the user login info reply; empty until that reply arrives.
        /// </summary>
        string m_session_other_server = string.Empty;

        /// <summary>
        /// One handler per message id. FixedUpdate drops a packet whose id has no entry without
        /// notice.
        /// </summary>
        Dictionary<short, Action<Packet>> m_handlers = new Dictionary<short, Action<Packet>>();
        /// <summary>
        /// Routines that have yielded at least once and not yet finished; StartCoroutine adds them,
        /// and FixedUpdate resumes and removes them.
        /// </summary>
        List<IEnumerator> m_coroutines = new List<IEnumerator>();

        public pNet(IPEndPoint gateServer, IPEndPoint gameServer, IPEndPoint chatServer, string gatePublicKeyPem, IPNetCallback callback)
        {
            m_gateServerAddress = gateServer;
            m_gameServerAddress = gameServer;
            m_chatServerAddress = chatServer;
            m_netPeer = new pNetPeer(gatePublicKeyPem);
            Callback = callback;

            // The indexer replaces any earlier handler for the same id instead of throwing, so
            // registering an id twice keeps the last one.
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO] = OnUserLoginInfoRespone;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_ERROR_CODE] = OnErrorCodeRespone;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_GAMESERVER_LOGIN] = OnGameServerLoginRespone;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_CHATSERVER_LOGIN] = OnChatServerLoginRespone;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_BUY_STAR_STONE] = OnBuyStarStoneRespone;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_DAMAGE_REWARD] = OnGetDamageRewardRespone;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_URL] = OnGetUrlRespones;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD_INFO] = OnLevelRewardInfoRespones;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD] = OnLevelRewardRespones;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_INFO] = OnMapFramInfoRespones;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_RESULT] = OnMapFramResultRespones;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_GET_REWARD] = OnMapFramGetRewardRespones;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_INFO] = OnInstanceFramInfoRespones;
            m_handlers[(short)PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_RESULT] = OnInstanceFramResultRespones;
        }

        public pNetLocalPlayer GetLocalPlayer()
        {
            return m_curLocalPlayer;
        }

        /// <summary>
        /// Stores what the gateway login sends, then sends it.
        /// </summary>
        public void GateWayLogin(string userName, string passwd, int fromId, string session, int userFrom, int system, string gameVersion, string gameName, string sessionKey)
        {
            m_strUserName = userName;
            m_strUserPasswd = passwd;
            m_login_from_id = fromId;
            m_session_login = session;
            m_user_from = userFrom;
            m_system_from = system;
            m_game_version = gameVersion;
            m_game_name = gameName;
            m_session_key = sessionKey;
            SendLoginMsg();
        }

        /// <summary>
        /// Called by the host every fixed step: hands each arrived datagram to its handler, then
        /// runs the coroutines.
        /// </summary>
        public void FixedUpdate(float delta)
        {
            // Each packet the peer returns is handled in order, inside this call, before any
            // coroutine steps.
            foreach (Packet pack in m_netPeer.Receive())
            {
                Action<Packet> handler;
                if (m_handlers.TryGetValue(pack.msgId, out handler))
                {
                    handler(pack);
                }
            }

            // Iterates a copy, so removing a routine here, or starting one from a handler or
            // routine during this step, does not break the loop. A routine started now has already
            // run to its first yield and waits for the next step.
            foreach (IEnumerator routine in m_coroutines.ToArray())
            {
                // Current is what the routine last yielded. A yield instruction gets the step's
                // delta first; any other value, null included, lets the routine resume on every
                // step.
                myYieldInstruction instruction = routine.Current as myYieldInstruction;
                if (instruction != null)
                {
                    instruction.FixedUpdate(delta);
                    // Only a delay that is not done holds the routine back. Other yield
                    // instructions still get their FixedUpdate, and the routine resumes in the
                    // same step.
                    myDelaySeconds delay = instruction as myDelaySeconds;
                    if (delay != null && !delay.IsDone())
                    {
                        continue;
                    }
                }
                // MoveNext runs the routine to its next yield; false means it ended, and only then
                // is it dropped.
                if (!routine.MoveNext())
                {
                    m_coroutines.Remove(routine);
                }
            }
        }

        /// <summary>
        /// Runs the routine to its first yield now; FixedUpdate resumes it.
        /// </summary>
        void StartCoroutine(IEnumerator routine)
        {
            // A routine that ends before its first yield runs entirely here and is never stored.
            if (routine.MoveNext())
            {
                m_coroutines.Add(routine);
            }
        }

        void NotifyConnectionChanged(IPEndPoint server, pNetState state, pNetResult result)
        {
            if (Callback != null) Callback.NotifyConnectionChanged(server, state, result);
        }

        public bool IsHost()
        {
            return m_curLocalPlayer.gameRoom.hostId == m_curLocalPlayer.GetPlayerId();
        }

        private void OnUserLoginInfoRespone(Packet pack)
        {
            // Stores the player id and session the gate sends, marks the login info as received
            // and reports LOBBY_STARTING against the gate server's address.
            pNetMsgUserLoginInfoRespone gameMsg = (pNetMsgUserLoginInfoRespone)Packet.GetMessage(pack);
            m_curLocalPlayer.SetPlayerId(gameMsg.playerId);
            m_session_other_server = gameMsg.session;
            m_bGetUserLogininfo = true;
            m_curState = pNetState.PNET_STATE_LOBBY_STARTING;
            NotifyConnectionChanged(m_gateServerAddress, m_curState, pNetResult.PNET_S_OK);
        }

        private void OnErrorCodeRespone(Packet pack)
        {
            pNetMsgErrorCodeRespone gameMsg = (pNetMsgErrorCodeRespone)Packet.GetMessage(pack);
            m_bGetErrorCode = true;
            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_ERROR_CODE;
            // The server's error code travels as action data, so the result passed with it is
            // always PNET_S_OK.
            actionResult.ActionData = gameMsg.error_code;
            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        private void OnGameServerLoginRespone(Packet pack)
        {
            // The reply body is not read; its arrival alone moves the state to LOBBY.
            m_curState = pNetState.PNET_STATE_LOBBY;
            NotifyConnectionChanged(m_gameServerAddress, m_curState, pNetResult.PNET_S_OK);
        }

        private void OnChatServerLoginRespone(Packet pack)
        {
            ChatServerLogined = true;
            // Reports the current state as it stands, because this reply does not change
            // m_curState.
            NotifyConnectionChanged(m_chatServerAddress, m_curState, pNetResult.PNET_S_OK);
        }
    }
}

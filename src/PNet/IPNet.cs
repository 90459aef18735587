/*
 * Defines the contract between the game and the pNet layer. The game calls IPNet to log in, manage
 * rooms and advance the network each frame, and pNet reports back through IPNetCallback. A reply's
 * outcome reaches the game as a pNetAction tagged with a pNetActionType and paired with a
 * pNetResult. Connection changes arrive with the server endpoint and a pNetState.
 */
using System;
using System.Net;

namespace PNet
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so inserting or reordering one
    /// shifts the value of every member after it.
    /// </summary>
    public enum pNetActionType
    {
        PNET_ACTION_BYG_STAR_STONE,
        PNET_ACTION_GET_DAMAGE_REWARDS,
        PNET_ACTION_GET_URL,
        PNET_ACTION_LEVEL_REWARD_INFO,
        PNET_ACTION_LEVEL_REWARD,
        PNET_ACTION_MAP_FARM_INFO,
        PNET_ACTION_MAP_FARM_RESULT,
        PNET_ACTION_MAP_FARM_GET_REWARD,
        PNET_ACTION_INSTANCE_FARM_INFO,
        PNET_ACTION_INSTANCE_FARM_RESULT,
        PNET_ACTION_ERROR_CODE,
    }

    public enum pNetResult
    {
        /// <summary>
        /// PNET_S_OK is 0, which is also the default value of an unset pNetResult.
        /// </summary>
        PNET_S_OK,
        PNET_E_GS_NORESPONE,
    }

    public enum pNetState
    {
        /// <summary>
        /// PNET_STATE_NONE is 0, so an unset pNetState reads as none.
        /// </summary>
        PNET_STATE_NONE,
        PNET_STATE_LOBBY_STARTING,
        PNET_STATE_LOBBY,
    }

    /// <summary>
    /// What a reply handler tells the callback.
    /// </summary>
    public class pNetAction
    {
        public pNetActionType Type;
        /// <summary>
        /// Typed as object, so the receiver has to cast it according to Type.
        /// </summary>
        public object ActionData;
        public object AppendData;
        public object AppendData2;
        public object AppendData3;
    }

    /// <summary>
    /// Implemented by the game and handed to pNet.
    /// </summary>
    public interface IPNetCallback
    {
        void NotifyActionResult(pNetAction action, pNetResult result);
        void NotifyConnectionChanged(IPEndPoint server, pNetState state, pNetResult result);
    }

    /// <summary>
    /// pNet's public calls.
    /// </summary>
    public interface IPNet
    {
        pNetLocalPlayer GetLocalPlayer();
        void FixedUpdate(float delta);
        bool IsHost();
        void GateWayLogin(string userName, string passwd, int fromId, string session, int userFrom, int system, string gameVersion, string gameName, string sessionKey);
        void SendReconnectMsg();
        void SendGameServerLoginMsg();
        void SendUnityLogin(int userId, string session);
        void SendCreateRoomRequest(string roomName, int maxPlayerCount, int levelThresold, string roomPasswd);
        void SendEnterRoomRequest(int roomId, string password);
        void SendSearchingRequest(int curPage, int downOrUp, bool roomOrPlayer);
        void SendPlayerReadyStatus(bool bReady);
        void SendGameStart();
        void SendChangeSeatRequest(int targetSeat);
        void SendExitGameRoomRequest();
        void SendGameEnd();
        void SendChatServerLogin();
        void SendKickingRequest(int iSeat);
    }
}

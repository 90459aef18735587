/*
 * Builds the outgoing login messages and parses the login replies. Each request class sets msgId
 * in its constructor and, if it has a body, overrides Length and ToBytes as a pair. Length adds
 * the header to the fixed width of each field. ToBytes allocates that many bytes, copies the
 * header, then writes each field in the same order while advancing pos. Reply classes override
 * FromBytes instead and read from startIndex. Length and ToBytes must agree on field order and
 * widths, or bytes are left unwritten or the writes run past the buffer.
 */
using System;

namespace PNet
{
    #region pNetMsgGateWayLogin
    /// <summary>
    /// Gateway login. Strings are fixed-width fields; the key is 8 raw bytes at the end.
    /// </summary>
    public class pNetMsgGateWayLogin : pNetMessage
    {
        /// <summary>
        /// Width of the raw key field. pNetMsgUnityLogin reuses this constant, so both messages
        /// send the same number of key bytes.
        /// </summary>
        public const int KEY_LENGTH = 8;

        public int user_id;
        public string userName = string.Empty;
        public string userPasswd = string.Empty;
        public int from_id;
        public string session = string.Empty;
        public int user_from;
        public int system;
        public string system_number = string.Empty;
        public string game_version = string.Empty;
        public string game = string.Empty;
        public string session_key = string.Empty;
        public string mac_local = string.Empty;
        public string mac_wifi = string.Empty;
        public PHONE_TYPE phoneType;
        public string content = string.Empty;
        /// <summary>
        /// Allocated at KEY_LENGTH bytes. ToBytes copies exactly KEY_LENGTH bytes from it, so a
        /// replacement array shorter than that makes Array.Copy throw.
        /// </summary>
        public byte[] userKey = new byte[KEY_LENGTH];

        public pNetMsgGateWayLogin()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_GATEWAY_LOGIN;
        }

        /// <summary>
        /// Must list the same fields, in the same order and widths, as ToBytes: int id, two names,
        /// int, session, two ints, three names, session, two names, one byte, content, key. The
        /// result sizes the buffer that ToBytes fills.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + (int)Tools.NameLength.NAME_LENGTH * 2
                + Tools.GetLength(ValueType.INT)
                + (int)Tools.NameLength.SESSION_LENGTH
                + Tools.GetLength(ValueType.INT)
                + Tools.GetLength(ValueType.INT)
                + (int)Tools.NameLength.NAME_LENGTH * 3
                + (int)Tools.NameLength.SESSION_LENGTH
                + (int)Tools.NameLength.NAME_LENGTH * 2
                + Tools.GetLength(ValueType.BYTE)
                + (int)Tools.NameLength.CONTENT_LENGTH
                + Tools.GetLength(ValueType.BYTE) * KEY_LENGTH;
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            // The header bytes come from the base class, and the body starts right after them, so
            // pos moves by the header's length rather than by a constant.
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            // BitConverter writes in the machine's byte order, which is little-endian on the usual
            // platforms.
            BitConverter.GetBytes(this.user_id).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            // Each string gets a fixed-width slot and pos always moves by the full width, so a
            // field's offset never depends on the length of an earlier string.
            Tools.WriteString(this.userName, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            Tools.WriteString(this.userPasswd, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            BitConverter.GetBytes(this.from_id).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            Tools.WriteString(this.session, temp, pos, (int)Tools.NameLength.SESSION_LENGTH);
            pos += (int)Tools.NameLength.SESSION_LENGTH;
            BitConverter.GetBytes(this.user_from).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            BitConverter.GetBytes(this.system).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            Tools.WriteString(this.system_number, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            Tools.WriteString(this.game_version, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            Tools.WriteString(this.game, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            Tools.WriteString(this.session_key, temp, pos, (int)Tools.NameLength.SESSION_LENGTH);
            pos += (int)Tools.NameLength.SESSION_LENGTH;
            Tools.WriteString(this.mac_local, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            Tools.WriteString(this.mac_wifi, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            // The phone type fills a single byte; casting the enum to byte keeps only its low
            // byte.
            temp[pos] = (byte)this.phoneType;
            pos += Tools.GetLength(ValueType.BYTE);
            Tools.WriteString(this.content, temp, pos, (int)Tools.NameLength.CONTENT_LENGTH);
            pos += (int)Tools.NameLength.CONTENT_LENGTH;
            // The key is the last field and is copied as raw bytes rather than written as a
            // string.
            Array.Copy(this.userKey, 0, temp, pos, KEY_LENGTH);
            pos += Tools.GetLength(ValueType.BYTE) * KEY_LENGTH;
            return temp;
        }
    }
    #endregion

    #region pNetMsgUnityLogin
    /// <summary>
    /// Login sent RSA-encrypted to the gate: user id, session, then the 8-byte key.
    /// </summary>
    public class pNetMsgUnityLogin : pNetMessage
    {
        public int userId;
        public string userSession = string.Empty;
        public byte[] userKey = new byte[pNetMsgGateWayLogin.KEY_LENGTH];

        public pNetMsgUnityLogin()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_UNITY_LOGIN;
        }

        /// <summary>
        /// Header, an int, the session slot, then KEY_LENGTH key bytes. The trailing key field
        /// matches the one in the gateway login.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + (int)Tools.NameLength.SESSION_LENGTH
                + Tools.GetLength(ValueType.BYTE) * pNetMsgGateWayLogin.KEY_LENGTH;
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(this.userId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            Tools.WriteString(this.userSession, temp, pos, (int)Tools.NameLength.SESSION_LENGTH);
            pos += (int)Tools.NameLength.SESSION_LENGTH;
            Array.Copy(this.userKey, 0, temp, pos, pNetMsgGateWayLogin.KEY_LENGTH);
            pos += Tools.GetLength(ValueType.BYTE) * pNetMsgGateWayLogin.KEY_LENGTH;
            return temp;
        }
    }
    #endregion

    #region pNetMsgReconnectSocketRequest
    /// <summary>
    /// Player id and a session: the body of the reconnect and the game server login.
    /// </summary>
    public class pNetMsgReconnectSocketRequest : pNetMessage
    {
        public int user_id;
        public string session = string.Empty;

        public pNetMsgReconnectSocketRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_RECONNECT;
        }

        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + (int)Tools.NameLength.SESSION_LENGTH;
        }

        /// <summary>
        /// Writes the header, then the int id and the session slot. pNetMsgGameServerLoginRequest
        /// inherits this method unchanged.
        /// </summary>
        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(this.user_id).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            Tools.WriteString(this.session, temp, pos, (int)Tools.NameLength.SESSION_LENGTH);
            pos += (int)Tools.NameLength.SESSION_LENGTH;
            return temp;
        }
    }
    #endregion

    #region pNetMsgGameServerLoginRequest
    /// <summary>
    /// Same body as the reconnect request: player id and session.
    /// </summary>
    public class pNetMsgGameServerLoginRequest : pNetMsgReconnectSocketRequest
    {
        /// <summary>
        /// An alias of the inherited user_id, so setting playerId fills the same int that ToBytes
        /// writes first.
        /// </summary>
        public int playerId { get { return user_id; } set { user_id = value; } }

        /// <summary>
        /// The base constructor sets the reconnect id first, and this body then overwrites it. The
        /// inherited Length and ToBytes stay unchanged, so msgId is the only difference between the
        /// two messages.
        /// </summary>
        public pNetMsgGameServerLoginRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_GAMESERVER_LOGIN;
        }
    }
    #endregion

    #region pNetMsgChatServerLogin
    public class pNetMsgChatServerLogin : pNetMessage
    {
        public int userId;

        public pNetMsgChatServerLogin()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_CHATSERVER_LOGIN;
        }

        public override int Length()
        {
            // Only the four-byte user id follows the header.
            return base.Length() + Tools.GetLength(ValueType.INT);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(this.userId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            return temp;
        }
    }
    #endregion

    #region pNetMsgUserLoginInfoRespone
    /// <summary>
    /// The gate's answer to a login: the player id and the session for the other servers.
    /// </summary>
    public class pNetMsgUserLoginInfoRespone : pNetMessage
    {
        public int playerId;
        public string session = string.Empty;

        public pNetMsgUserLoginInfoRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO;
        }

        /// <summary>
        /// Packet.GetMessage passes a startIndex past the message id header. From there the body is
        /// the int player id followed by the session slot. If fewer than four bytes remain at
        /// startIndex, BitConverter throws.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.playerId = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.session = Tools.ParseString(data, pos, (int)Tools.NameLength.SESSION_LENGTH);
            pos += (int)Tools.NameLength.SESSION_LENGTH;
        }
    }
    #endregion

    #region pNetMsgErrorCodeRespone
    public class pNetMsgErrorCodeRespone : pNetMessage
    {
        public int error_code;

        public pNetMsgErrorCodeRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_ERROR_CODE;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            // The whole body is a single int read at startIndex.
            this.error_code = BitConverter.ToInt32(data, startIndex);
        }
    }
    #endregion

    #region pNetMsgGameServerLoginRespone
    /// <summary>
    /// The header alone: the game server took the login.
    /// </summary>
    public class pNetMsgGameServerLoginRespone : pNetMessage
    {
        /// <summary>
        /// Adds no fields and no FromBytes of its own, so only the header's message id matters.
        /// </summary>
        public pNetMsgGameServerLoginRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_GAMESERVER_LOGIN;
        }
    }
    #endregion

    #region pNetMsgChatServerLoginRespone
    /// <summary>
    /// The header alone: the chat server took the login.
    /// </summary>
    public class pNetMsgChatServerLoginRespone : pNetMessage
    {
        /// <summary>
        /// Like the game server reply, this has no fields; the message id alone carries the answer.
        /// </summary>
        public pNetMsgChatServerLoginRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_CHATSERVER_LOGIN;
        }
    }
    #endregion
}

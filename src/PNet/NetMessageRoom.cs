/*
 * Builds the outgoing room requests: create, enter with or without a password, search, player
 * state, seat change, leave and kick. Each class sets msgId in its constructor. A class with a
 * body overrides Length and ToBytes as a pair. Length adds the header to the fixed widths, and
 * ToBytes allocates that size, copies the header and writes each field in the same order while
 * advancing pos. Only the create request varies in size, driven by customLength.
 */
using System;

namespace PNet
{
    #region pNetMsgCreateRoomRequest
    /// <summary>
    /// Layout: name, capacity byte, level threshold byte, password, custom data length short,
    /// then the custom data.
    /// </summary>
    public class pNetMsgCreateRoomRequest : pNetMessage
    {
        public string roomName = string.Empty;
        public byte roomCapacity;
        public byte levelThreshold;
        public string passwd = string.Empty;
        /// <summary>
        /// Sets both the message length and the number of bytes copied from customData. It is not
        /// taken from customData.Length, so the two must be set together.
        /// </summary>
        public short customLength;
        public byte[] customData = new byte[0];

        public pNetMsgCreateRoomRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_CREATE_ROOM;
        }

        /// <summary>
        /// With customLength 5 the message is the header, two name slots, two bytes, a two-byte
        /// short and 5 data bytes; with customLength 0 it ends at the short.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + (int)Tools.NameLength.NAME_LENGTH
                + Tools.GetLength(ValueType.BYTE)
                + Tools.GetLength(ValueType.BYTE)
                + (int)Tools.NameLength.NAME_LENGTH
                + Tools.GetLength(ValueType.SHORT)
                + Tools.GetLength(ValueType.BYTE) * customLength;
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            Tools.WriteString(this.roomName, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            temp[pos] = this.roomCapacity;
            pos += Tools.GetLength(ValueType.BYTE);
            temp[pos] = this.levelThreshold;
            pos += Tools.GetLength(ValueType.BYTE);
            Tools.WriteString(this.passwd, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            BitConverter.GetBytes(this.customLength).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // Throws if customData holds fewer than customLength bytes; any bytes beyond
            // customLength are left out.
            Array.Copy(this.customData, 0, temp, pos, this.customLength);
            pos += Tools.GetLength(ValueType.BYTE) * customLength;
            return temp;
        }
    }
    #endregion

    #region pNetMsgEnterRoomRequest
    /// <summary>
    /// The body is the room id as a two-byte short.
    /// </summary>
    public class pNetMsgEnterRoomRequest : pNetMessage
    {
        public short roomId;

        public pNetMsgEnterRoomRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_ENTER_ROOM;
        }

        public override int Length()
        {
            return base.Length() + Tools.GetLength(ValueType.SHORT);
        }

        public override byte[] ToBytes()
        {
            // this.Length() is virtual, so when the password subclass calls this method the buffer
            // already has the subclass's full size. The password slot is left zero here and is
            // filled in by the subclass.
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(this.roomId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            return temp;
        }
    }

    /// <summary>
    /// The plain enter request followed by the fixed-width password.
    /// </summary>
    public class pNetMsgEnterRoomWithPasswordRequest : pNetMsgEnterRoomRequest
    {
        public string password = string.Empty;

        public pNetMsgEnterRoomWithPasswordRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_ENTER_ROOM_WITH_PASSWORD;
        }

        public override int Length()
        {
            return base.Length() + (int)Tools.NameLength.NAME_LENGTH;
        }

        /// <summary>
        /// base.ToBytes() returns an array of this class's full length, so it fits temp exactly.
        /// base.Length() is a non-virtual call that gives the plain request's size, which is where
        /// the password slot begins.
        /// </summary>
        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            Tools.WriteString(this.password, temp, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;
            return temp;
        }
    }
    #endregion

    #region pNetMsgMoreinfoRequest
    /// <summary>
    /// Search: room (1) or player (0), then the page to start from.
    /// </summary>
    public class pNetMsgMoreinfoRequest : pNetMessage
    {
        public byte roomOrPlayer;
        /// <summary>
        /// Sent as a short, so the starting page is limited to the range of short.
        /// </summary>
        public short fromIndex;

        public pNetMsgMoreinfoRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_MOREINFO;
        }

        public override int Length()
        {
            return base.Length() + Tools.GetLength(ValueType.BYTE) + Tools.GetLength(ValueType.SHORT);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            temp[pos] = this.roomOrPlayer;
            pos += Tools.GetLength(ValueType.BYTE);
            BitConverter.GetBytes(this.fromIndex).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            return temp;
        }
    }
    #endregion

    #region pNetMsgPlayerSendState
    /// <summary>
    /// A player state: 1 ready, 2 not ready, 3 game start, 7 game end.
    /// </summary>
    public class pNetMsgPlayerSendState : pNetMessage
    {
        /// <summary>
        /// The value is not checked here, so any short is sent as given.
        /// </summary>
        public short playerState;

        public pNetMsgPlayerSendState()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_PLAYER_STATE;
        }

        public override int Length()
        {
            return base.Length() + Tools.GetLength(ValueType.SHORT);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(this.playerState).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            return temp;
        }
    }
    #endregion

    #region pNetMsgChangeSeatRequest
    public class pNetMsgChangeSeatRequest : pNetMessage
    {
        /// <summary>
        /// Sent as one byte, so seat numbers range from 0 to 255.
        /// </summary>
        public byte targetSeat;

        public pNetMsgChangeSeatRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_CHANGE_SEAT;
        }

        public override int Length()
        {
            return base.Length() + Tools.GetLength(ValueType.BYTE);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            temp[pos] = this.targetSeat;
            pos += Tools.GetLength(ValueType.BYTE);
            return temp;
        }
    }
    #endregion

    #region pNetMsgExitRoomRequest
    /// <summary>
    /// This message has no body beyond the base header.
    /// </summary>
    public class pNetMsgExitRoomRequest : pNetMessage
    {
        /// <summary>
        /// With no Length or ToBytes override, the message consists of whatever the base class
        /// writes for the header.
        /// </summary>
        public pNetMsgExitRoomRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_EXIT_ROOM;
        }
    }
    #endregion

    #region pNetMsgKickingRequest
    public class pNetMsgKickingRequest : pNetMessage
    {
        /// <summary>
        /// The only body field, written as a four-byte int after the header.
        /// </summary>
        public int userId;

        public pNetMsgKickingRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_KICKING;
        }

        public override int Length()
        {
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
}

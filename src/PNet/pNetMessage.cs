/*
 * Defines the message base that every request and reply derives from, the message id numbers, and
 * Tools, which gives field widths and reads and writes fixed-width strings. A message writes its
 * id first. A subclass adds its fields after the id in ToBytes and reads them in FromBytes
 * starting just past the id. It reports the total in Length, which has to equal the number of
 * bytes ToBytes produces.
 */
using System;
using System.Text;

namespace PNet
{
    /// <summary>
    /// Base of every message: the header is the message id as a SHORT. Values are little-endian
    /// through BitConverter.
    /// </summary>
    public class pNetMessage
    {
        public short msgId;

        /// <summary>
        /// Two bytes for the id; subclasses add their field widths to this.
        /// </summary>
        public virtual int Length()
        {
            return Tools.GetLength(ValueType.SHORT);
        }

        public virtual byte[] ToBytes()
        {
            // Exactly Length() bytes for a message with no fields.
            return BitConverter.GetBytes(msgId);
        }

        /// <summary>
        /// startIndex is just past the header.
        /// </summary>
        public virtual void FromBytes(byte[] data, int startIndex)
        {
        }
    }

    public enum ValueType
    {
        BYTE,
        SHORT,
        INT,
    }

    /// <summary>
    /// Each block starts at a set number and every following member is one higher; for example,
    /// MS_2_C_USER_LOGIN_INFO = 1004, MS_2_C_GAMESERVER_LOGIN = 2002 and Ms_2_C_USEITEM = 5005.
    /// Adding or moving a member changes the ids written and matched for the rest of its block.
    /// </summary>
    public enum PMessage
    {
        // gate server
        PNET_CSPROTO_C_2_S_GATEWAY_LOGIN = 1001,
        PNET_CSPROTO_C_2_S_UNITY_LOGIN,
        PNET_CSPROTO_C_2_S_RECONNECT,
        PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO,
        PNET_CSPROTO_MS_2_C_ERROR_CODE,

        // game server: login and rooms
        PNET_CSPROTO_C_2_S_GAMESERVER_LOGIN = 2001,
        PNET_CSPROTO_MS_2_C_GAMESERVER_LOGIN,
        PNET_CSPROTO_C_2_S_CREATE_ROOM,
        PNET_CSPROTO_C_2_S_ENTER_ROOM,
        PNET_CSPROTO_C_2_S_ENTER_ROOM_WITH_PASSWORD,
        PNET_CSPROTO_C_2_S_MOREINFO,
        PNET_CSPROTO_C_2_S_PLAYER_STATE,
        PNET_CSPROTO_C_2_S_CHANGE_SEAT,
        PNET_CSPROTO_C_2_S_EXIT_ROOM,
        PNET_CSPROTO_C_2_S_KICKING,

        // chat server
        PNET_CSPROTO_C_2_S_CHATSERVER_LOGIN = 3001,
        PNET_CSPROTO_MS_2_C_CHATSERVER_LOGIN,

        // rewards and farms
        PNET_CSPROTO_MS_2_C_BUY_STAR_STONE = 4001,
        PNET_CSPROTO_MS_2_C_DAMAGE_REWARD,
        PNET_CSPROTO_MS_2_C_URL,
        PNET_CSPROTO_MS_2_C_LEVEL_REWARD_INFO,
        PNET_CSPROTO_MS_2_C_LEVEL_REWARD,
        PNET_CSPROTO_MS_2_C_MAP_FARM_INFO,
        PNET_CSPROTO_MS_2_C_MAP_FARM_RESULT,
        PNET_CSPROTO_MS_2_C_MAP_FARM_GET_REWARD,
        PNET_CSPROTO_MS_2_C_INSTANCE_FARM_INFO,
        PNET_CSPROTO_MS_2_C_INSTANCE_FARM_RESULT,

        // bag
        PNET_CSPROTO_C_2_S_GROW_BAG = 5001,
        PNET_CSPROTO_MS_2_C_GROW_BAG,
        PNET_CSPROTO_C_2_S_ORGANIZE_BAG,
        PNET_CSPROTO_C_2_S_USEITEM,
        PNET_CSPROTO_Ms_2_C_USEITEM,
        PNET_CSPROTO_C_2_S_USE_SKILL_ITEM,
        PNET_CSPROTO_MS_2_C_USE_SKILL_ITEM,
        PNET_CSPROTO_C_2_S_BOX_OPERATE,
        PNET_CSPROTO_MS_2_C_BOX_OPERATE,
        PNET_CSPROTO_C_2_S_SELLITEM,
        PNET_CSPROTO_MS_2_C_SELLITEM,
        PNET_CSPROTO_C_2_S_QUICKBUY_ZENGZHI,
        PNET_CSPROTO_MS_2_C_QUICKBUY_ZENGZHI,
        PNET_CSPROTO_C_2_S_HERO_INFO,
        PNET_CSPROTO_MS_2_C_HERO_INFO,

        // compound
        PNET_CSPROTO_MS_2_C_COMPOUND_CD = 6001,
        PNET_CSPROTO_C_2_S_SUBMIT_RECIPES,
        PNET_CSPROTO_MS_2_C_SUBMIT_RECIPE,
        PNET_CSPROTO_C_2_S_COMPOUND,
        PNET_CSPROTO_MS_2_C_COMPOUND,
        PNET_CSPROTO_C_2_S_MULTY_COMPOUND,
        PNET_CSPROTO_MS_2_C_MULTY_COMPOUND,
        PNET_CSPROTO_C_2_S_RECIPE_TIME,
        PNET_CSPROTO_MS_2_C_RECIPE_TIME,
    }

    public class Tools
    {
        /// <summary>
        /// Single-bit masks running from the top bit of a byte down: BITFLAG1 = 0x80 picks the
        /// first flag and BITFLAG8 = 0x01 the eighth. BITFLAG_DEPTH is the eight flags that one
        /// byte holds.
        /// </summary>
        public enum BitFlag
        {
            BITFLAG1 = 0x80,
            BITFLAG2 = 0x40,
            BITFLAG3 = 0x20,
            BITFLAG4 = 0x10,
            BITFLAG5 = 0x08,
            BITFLAG6 = 0x04,
            BITFLAG7 = 0x02,
            BITFLAG8 = 0x01,
            BITFLAG_DEPTH = 8,
        }

        public enum LastWonLength
        {
            /// <summary>
            /// Both names share the value 8, one byte of flags each.
            /// </summary>
            LAST_WON_SOLO = 8,
            LAST_WON_MULTI = 8,
        }

        /// <summary>
        /// Widths of the fixed-width string fields.
        /// </summary>
        public enum NameLength
        {
            NAME_LENGTH = 32,
            SESSION_LENGTH = 64,
            URL_LENGTH = 128,
            CONTENT_LENGTH = 256,
        }

        public enum MyBattleConfLength
        {
            MY_BATTLE_CONF_LENGTH = 5,
        }

        public enum MyJinengBattleConfLength
        {
            MY_BATTLE_CONF_LENGTH = 3,
        }

        public enum MyItemBattleConfLength
        {
            MY_BATTLE_CONF_LENGTH = 3,
        }

        /// <summary>
        /// Any value other than BYTE and SHORT, an undefined one included, counts as four bytes.
        /// </summary>
        public static int GetLength(ValueType type)
        {
            switch (type)
            {
                case ValueType.BYTE:
                    return sizeof(byte);
                case ValueType.SHORT:
                    return sizeof(short);
                default:
                    return sizeof(int);
            }
        }

        /// <summary>
        /// Reads a fixed-width, zero-padded UTF-8 field.
        /// </summary>
        public static string ParseString(byte[] data, int pos, int width)
        {
            // The search for a zero stays inside the field, so a field with no zero decodes all
            // width bytes. Example: width 32 holding "conf" followed by zeros finds the zero at
            // pos + 4 and decodes four bytes. A field that runs past the end of data makes IndexOf
            // throw.
            int end = Array.IndexOf(data, (byte)0, pos, width);
            return Encoding.UTF8.GetString(data, pos, (end < 0 ? pos + width : end) - pos);
        }

        /// <summary>
        /// Writes text as a fixed-width, zero-padded UTF-8 field, cut to the width.
        /// </summary>
        public static void WriteString(string text, byte[] data, int pos, int width)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            // Copies at most width bytes and writes nothing after them, so the padding is whatever
            // data already held there, which is zero in a new array. Null text writes nothing.
            Array.Copy(bytes, 0, data, pos, Math.Min(bytes.Length, width));
        }
    }
}

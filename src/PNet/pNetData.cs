/*
 * Plain data types for items, recipes, soldiers, equipment and rewards, plus the enums that wire
 * bytes are cast into. LimitInfo, Reward_info and GameRewardInfo also read themselves from a
 * received buffer. Each read takes a position and converts the fields in wire order with
 * BitConverter. It advances by Tools.GetLength for each field's width and returns the new
 * position, so a caller chains reads by passing each return value to the next call.
 */
using System;
using System.Collections.Generic;

namespace PNet
{
    public class ItemData
    {
        public int itemId;
        public int itemCount;
        public int itemPos;
        public int itemType;
        public uint itemExpireTime;
        public uint cd_time;
    }

    public struct material_info
    {
        public int item_postion;
        public int item_id;
        public int item_count;
    }

    public class RecipeData
    {
        public int recipe_id;
        public int compound_times;
    }

    /// <summary>
    /// The only state is SOLDIER_IDLE, value 0, which is also what a new SoldierBaseInfo holds.
    /// </summary>
    public enum SOLDIER_STATE
    {
        SOLDIER_IDLE,
    }

    public class SoldierBaseInfo
    {
        public int user_soldier_id;
        public int soldier_id;
        public int skill1_lv;
        public int skill2_lv;
        public int SoldierLevel;
        public int train_position;
        public SOLDIER_STATE soldier_state;
    }

    public class UserEquipmentInfo
    {
        public int equip_id;
        public int equip_level;
        public int pos;
        public int user_soldier_id;
    }

    public class UserInstanceInfo
    {
        public int id;
    }

    /// <summary>
    /// Values count up from MONEY_GOLD = 0 to OBJECT_SOLDIER = 6. The reward readers cast a raw
    /// byte to this type, and a byte above 6 is kept as an unnamed value rather than rejected.
    /// </summary>
    public enum PRODUCT_TYPE
    {
        MONEY_GOLD,
        MONEY_DIAMOND,
        MONEY_STRENGTH,
        MONEY_EXP,
        MONEY_POWER,
        OBJECT_ITEM,
        OBJECT_SOLDIER,
    }

    /// <summary>
    /// Values count up from DEVICE_OTHER = 0, so inserting a member renumbers every later one.
    /// </summary>
    public enum PHONE_TYPE
    {
        DEVICE_OTHER,
        IPHONE4,
        IPHONE4S,
        IPHONE5,
        IPAD2,
        IPAD3,
        IPAD4,
        IPAD_MINI,
        ITOUCH5,
        iPhone5C,
        iPhone5S,
        iPhoneUnknown,
        iPadUnknown,
        iPodTouchUnknown,
        iOSUnknow,
    }

    /// <summary>
    /// Wire form: type, id, value as three ints = 12 bytes.
    /// </summary>
    public struct LimitInfo
    {
        public int limit_type;
        public int limit_id;
        public int cur_limit_value;

        /// <summary>
        /// Reads three ints from pos and returns pos + 12; for example, 2 becomes 14. BitConverter
        /// throws if fewer than four bytes remain for a field, and the fields read before that stay
        /// assigned.
        /// </summary>
        public int FromBytes(byte[] data, int pos)
        {
            limit_type = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            limit_id = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            cur_limit_value = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            return pos;
        }
    }

    /// <summary>
    /// Wire form: type byte, id, value, item type byte, position short, expire time = 16 bytes.
    /// </summary>
    public struct Reward_info
    {
        public PRODUCT_TYPE obj_type;
        public int Obj_id;
        public int obj_value;
        public byte Item_type;
        public short Position;
        public uint Expire_time;

        /// <summary>
        /// Reads a short count and that many entries into list; returns the position after them.
        /// </summary>
        public static int ReadList(byte[] data, int pos, List<Reward_info> list)
        {
            // The count is a signed short. A zero or negative count skips the loop, leaves list as
            // it was and returns the position just past the count. Example: a count of 2 consumes
            // 2 + 2 × 16 = 34 bytes.
            short count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            for (int i = 0; i < count; ++i)
            {
                Reward_info info = new Reward_info();
                // A single byte, cast without a range check.
                info.obj_type = (PRODUCT_TYPE)data[pos];
                pos += Tools.GetLength(ValueType.BYTE);
                info.Obj_id = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                info.obj_value = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                info.Item_type = data[pos];
                pos += Tools.GetLength(ValueType.BYTE);
                info.Position = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                info.Expire_time = BitConverter.ToUInt32(data, pos);
                // The expire time is unsigned but as wide as an int, so the INT length advances
                // past it.
                pos += Tools.GetLength(ValueType.INT);
                // Entries are appended; whatever list already held stays in front.
                list.Add(info);
            }
            return pos;
        }
    }

    /// <summary>
    /// Wire form: type byte, id, count, item type byte, position short, expire time = 16 bytes.
    /// </summary>
    public struct GameRewardInfo
    {
        public PRODUCT_TYPE reward_type;
        public int reward_id;
        public int reward_count;
        public byte item_type;
        public short item_pos;
        public uint item_expire_time;

        /// <summary>
        /// Reads a short count and that many entries into list; returns the position after them.
        /// </summary>
        public static int ReadList(byte[] data, int pos, List<GameRewardInfo> list)
        {
            // Same layout and rules as Reward_info.ReadList: a signed short count and 16-byte
            // entries, with nothing read when the count is zero or negative.
            short count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            for (int i = 0; i < count; ++i)
            {
                GameRewardInfo info = new GameRewardInfo();
                info.reward_type = (PRODUCT_TYPE)data[pos];
                pos += Tools.GetLength(ValueType.BYTE);
                info.reward_id = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                info.reward_count = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                info.item_type = data[pos];
                pos += Tools.GetLength(ValueType.BYTE);
                info.item_pos = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                info.item_expire_time = BitConverter.ToUInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                list.Add(info);
            }
            return pos;
        }
    }
}

/*
 * Parses the server's reward and farming replies. Each class sets its msgId in the constructor and
 * overrides FromBytes, which walks the body from startIndex with a running pos. Single bytes are
 * read directly, and shorts and ints go through BitConverter in machine byte order. Lists are
 * either a short count followed by items, or are read by Reward_info.ReadList or
 * GameRewardInfo.ReadList, which take the current pos and return the offset that replaces it.
 * Every field's offset depends on all the fields before it, so a wrong width anywhere shifts
 * everything after it.
 */
using System;
using System.Collections.Generic;

namespace PNet
{
    #region pNetMsgBuyStarStoneRespone
    /// <summary>
    /// Layout: result byte, bag position short, stone count, credits = 11 bytes.
    /// </summary>
    public class pNetMsgBuyStarStoneRespone : pNetMessage
    {
        public byte result;
        public short pos;
        public int stone_count;
        public int credit_value;

        public pNetMsgBuyStarStoneRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_BUY_STAR_STONE;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            // The field pos has the same name as the local variable; the this. prefix selects the
            // field, so the read offset is not touched.
            this.pos = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            this.stone_count = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.credit_value = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
        }
    }
    #endregion

    #region pNetMsgGetDamageRewardRespone
    /// <summary>
    /// Layout: result byte, counted reward list, limit info.
    /// </summary>
    public class pNetMsgGetDamageRewardRespone : pNetMessage
    {
        public byte result;
        public List<Reward_info> reward_list = new List<Reward_info>();
        public LimitInfo limit_info;

        public pNetMsgGetDamageRewardRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_DAMAGE_REWARD;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            // ReadList fills reward_list and returns where the next field begins, so limit_info is
            // read directly after the last reward.
            pos = Reward_info.ReadList(data, pos, this.reward_list);
            // The value returned by limit_info.FromBytes replaces pos in the same way.
            pos = this.limit_info.FromBytes(data, pos);
        }
    }
    #endregion

    #region pNetMsgURLRespones
    /// <summary>
    /// Layout: a short count, then per URL a type byte and a fixed-width URL.
    /// </summary>
    public class pNetMsgURLRespones : pNetMessage
    {
        public short count;
        public url_info[] Urls = new url_info[0];
        public struct url_info
        {
            public byte type;
            public string url;
        };

        public pNetMsgURLRespones()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_URL;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // Math.Max guards against a negative count. A count of -3 gives an empty array, and
            // the loop, testing i < count, runs zero times.
            this.Urls = new url_info[Math.Max((int)this.count, 0)];
            for (int i = 0; i < this.count; ++i)
            {
                // Urls[i] is a struct array element, so its fields are set in place. Each entry is
                // one type byte plus a URL_LENGTH slot, so a count of 2 reads 2 * (1 + URL_LENGTH)
                // bytes after the count.
                this.Urls[i].type = data[pos];
                pos += Tools.GetLength(ValueType.BYTE);
                this.Urls[i].url = Tools.ParseString(data, pos, (int)Tools.NameLength.URL_LENGTH);
                pos += (int)Tools.NameLength.URL_LENGTH;
            }
        }
    }
    #endregion

    #region pNetMsgLevelRewardInfoRespones
    /// <summary>
    /// Layout: a short count, then the ids of the level rewards already taken.
    /// </summary>
    public class pNetMsgLevelRewardInfoRespones : pNetMessage
    {
        public List<int> level_reward_list = new List<int>();

        public pNetMsgLevelRewardInfoRespones()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD_INFO;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            // A zero or negative count adds nothing. Items are appended, so any entries already in
            // the list are kept.
            short count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            for (int i = 0; i < count; ++i)
            {
                this.level_reward_list.Add(BitConverter.ToInt32(data, pos));
                pos += Tools.GetLength(ValueType.INT);
            }
        }
    }
    #endregion

    #region pNetMsgLevelRewardRespones
    /// <summary>
    /// Layout: result byte, counted reward list, limit info.
    /// </summary>
    public class pNetMsgLevelRewardRespones : pNetMessage
    {
        public byte result;
        public List<GameRewardInfo> reward_list = new List<GameRewardInfo>();
        public LimitInfo limit_info;

        public pNetMsgLevelRewardRespones()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            // Same layout as the damage reward reply, except the items are GameRewardInfo.
            pos = GameRewardInfo.ReadList(data, pos, this.reward_list);
            pos = this.limit_info.FromBytes(data, pos);
        }
    }
    #endregion

    #region pNetMsgMapFramInfoRespone
    public class pNetMsgMapFramInfoRespone : pNetMessage
    {
        public byte result;

        public pNetMsgMapFramInfoRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_INFO;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            // Only the result byte is read; the rest of the body is not parsed.
            this.result = data[startIndex];
        }
    }
    #endregion

    #region pNetMsgMapFramResultRespone
    /// <summary>
    /// Layout: result byte, counted reward list (server totals), counted pve id list, next credit.
    /// </summary>
    public class pNetMsgMapFramResultRespone : pNetMessage
    {
        public byte result;
        public List<GameRewardInfo> reward_list = new List<GameRewardInfo>();
        public List<int> pve_list = new List<int>();
        public int next_credit;

        public pNetMsgMapFramResultRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_RESULT;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            pos = GameRewardInfo.ReadList(data, pos, this.reward_list);
            // The pve count comes directly after the reward list. With a count of 2, two ints are
            // read, and next_credit starts 2 + 8 bytes after the count began.
            short count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            for (int i = 0; i < count; ++i)
            {
                this.pve_list.Add(BitConverter.ToInt32(data, pos));
                pos += Tools.GetLength(ValueType.INT);
            }
            this.next_credit = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
        }
    }
    #endregion

    #region pNetMsgMapFramGetRewardRespone
    /// <summary>
    /// Layout: result byte, current credits, counted reward list (server totals), next credit.
    /// </summary>
    public class pNetMsgMapFramGetRewardRespone : pNetMessage
    {
        public byte result;
        public int cur_credit;
        public List<GameRewardInfo> reward_list = new List<GameRewardInfo>();
        public int next_credit;

        public pNetMsgMapFramGetRewardRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_GET_REWARD;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            // Unlike the map farm result, the credits come before the list here, and next_credit
            // comes after it.
            this.cur_credit = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            pos = GameRewardInfo.ReadList(data, pos, this.reward_list);
            this.next_credit = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
        }
    }
    #endregion

    #region pNetMsgInstanceFramInfoRespone
    /// <summary>
    /// Layout: result byte, strength cost, credit cost = 9 bytes.
    /// </summary>
    public class pNetMsgInstanceFramInfoRespone : pNetMessage
    {
        public byte result;
        public int cost_strength;
        public int cost_credit;

        public pNetMsgInstanceFramInfoRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_INFO;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            this.cost_strength = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.cost_credit = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
        }
    }
    #endregion

    #region pNetMsgInstanceFramResultRespone
    /// <summary>
    /// Layout: result byte, instance id, times limit, counted reward list (server totals).
    /// </summary>
    public class pNetMsgInstanceFramResultRespone : pNetMessage
    {
        public byte result;
        public UserInstanceInfo user_info = new UserInstanceInfo();
        public int times_limit;
        public List<Reward_info> reward_list = new List<Reward_info>();

        public pNetMsgInstanceFramResultRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_RESULT;
        }

        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            // Only the id of user_info is filled from the data; its other members keep the values
            // they had.
            this.user_info.id = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.times_limit = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            // The reward list is the last field, so the offset it returns is not used again.
            pos = Reward_info.ReadList(data, pos, this.reward_list);
        }
    }
    #endregion
}

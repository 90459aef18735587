/*
 * Defines paired request and response wire messages for bag growth and sorting, bonus info, item,
 * scroll and box use, item selling, quick buying and hero info. Requests override Length and
 * ToBytes: they allocate a buffer of Length() bytes, copy the base header to offset 0, then write
 * their fields at a running offset in a fixed order. Responses override FromBytes: they read
 * fields from startIndex in the same fixed order with BitConverter, advancing by Tools.GetLength
 * widths. Variable parts are a SHORT count followed by that many fixed-width records. For each
 * request, Length and the ToBytes write sequence must describe the same bytes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PNet;

namespace PNet
{
    #region pNetMsgUpgradeBagsRequest
    /// <summary>
    /// It adds no body fields, so its bytes are whatever the base message produces for the msgId
    /// set here.
    /// </summary>
    public class pNetMsgUpgradeBagsRequest : pNetMessage
    {
        public pNetMsgUpgradeBagsRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_GROW_BAG;
        }
    }
    #endregion

    #region pNetMsgUpgradeBagsRespone
    public class pNetMsgUpgradeBagsRespone : pNetMessage
    {
        public int bagCapacity;
        public byte creditType;
        public int credits;
        public short postion;
        public pNetMsgUpgradeBagsRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_GROW_BAG;
        }

        /// <summary>
        /// The wire order is INT capacity, BYTE credit type, INT credits, then SHORT position,
        /// starting at startIndex. data must hold all those widths past startIndex, or BitConverter
        /// throws.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;

            bagCapacity = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            // The credit type is a single raw byte, so it is taken by indexing rather than through
            // BitConverter.
            creditType = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);

            credits = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            postion = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
        }
    }
    #endregion

    #region pNetMsgSortBagsRequest
    public class pNetMsgSortBagsRequest : pNetMessage
    {
        /// <summary>
        /// bagCurCount, not bagInfo.Length, decides how many entries are sized and written. bagInfo
        /// must hold at least that many elements, or ToBytes throws IndexOutOfRangeException.
        /// </summary>
        public short bagCurCount;
        public ItemData[] bagInfo = new ItemData[0];
        public pNetMsgSortBagsRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_ORGANIZE_BAG;
        }

        /// <summary>
        /// The size is the header plus a SHORT count plus four INT widths per entry. For example,
        /// bagCurCount 3 gives base.Length() plus one SHORT width plus 12 INT widths.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.SHORT)
                +
                (
                Tools.GetLength(ValueType.INT) +
                Tools.GetLength(ValueType.INT) +
                Tools.GetLength(ValueType.INT) +
                Tools.GetLength(ValueType.INT)
                ) * bagCurCount;
        }
        public override byte[] ToBytes()
        {
            // The buffer is sized by Length() before anything is written, so every later CopyTo
            // must stay inside it. Length and the write sequence below therefore have to change
            // together.
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            // The header goes at offset 0 and pos then skips base.Length(). The base's ToBytes
            // output must be exactly that long, or the body fields overlap it or leave a gap.
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(this.bagCurCount).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // Each entry goes out as id, count, position, then expire time, with pos advanced one
            // INT width after each.
            for (int i = 0; i < bagCurCount; ++i)
            {
                BitConverter.GetBytes(this.bagInfo[i].itemId).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(this.bagInfo[i].itemCount).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(this.bagInfo[i].itemPos).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(this.bagInfo[i].itemExpireTime).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }

            return temp;
        }
    }
    #endregion

    #region pNetMsgGetUserBonusInfoRequest
    /// <summary>
    /// The body is empty. Only the numeric msgId assigned in the constructor, written directly
    /// rather than taken from PMessage, identifies it.
    /// </summary>
    public class pNetMsgGetUserBonusInfoRequest : pNetMessage
    {
        public pNetMsgGetUserBonusInfoRequest()
        {
            this.msgId = 10066;
        }
    }

    public class pNetMsgGetUserBonusInfoRespone : pNetMessage
    {
        public short itemCount;
        /// <summary>
        /// It starts as an empty array, so readers never see null before FromBytes runs.
        /// </summary>
        public item_info[] itemData = new item_info[0];
        /// <summary>
        /// One wire record is two SHORTs then two INTs, in this field order.
        /// </summary>
        public struct item_info
        {
            public short main_type;
            public short sub_type;
            public int values;
            public int values_ex;
        };

        public pNetMsgGetUserBonusInfoRespone()
        {
            this.msgId = 10067;
        }

        /// <summary>
        /// Layout: a SHORT count, then that many records. itemData is replaced with a new array on
        /// each parse. A negative count makes the allocation throw OverflowException, and zero
        /// leaves an empty array. For example, count 2 consumes one SHORT plus 2 × (2 SHORT + 2
        /// INT) widths.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            itemCount = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            itemData = new item_info[itemCount];
            for (int i = 0; i < itemCount; ++i)
            {
                itemData[i].main_type = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                itemData[i].sub_type = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                itemData[i].values = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemData[i].values_ex = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
            }
        }
    }
    #endregion

    #region pNetMsgUseItemRequest
    public class pNetMsgUseItemRequest : pNetMessage
    {
        public int itemId;
        public short itemPos;
        public short itemQuantity;
        public pNetMsgUseItemRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_USEITEM;
        }

        /// <summary>
        /// The size is the header plus INT id, SHORT position and SHORT quantity, matching the
        /// three writes in ToBytes.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + Tools.GetLength(ValueType.SHORT)
                + Tools.GetLength(ValueType.SHORT);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            // The order is id, position, quantity, the same order Length counts.
            BitConverter.GetBytes(itemId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            BitConverter.GetBytes(itemPos).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            BitConverter.GetBytes(itemQuantity).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            return temp;
        }
    }

    public class pNetMsgUseItemRespone : pNetMessage
    {
        public int itemId;
        public short itemPos;
        public short itemQuantity;
        public short itemCount;
        public item_info[] itemData = new item_info[0];
        /// <summary>
        /// It has the same shape as the bonus-info record but is a separate nested type, so values
        /// of the two cannot be assigned to each other.
        /// </summary>
        public struct item_info
        {
            public short main_type;
            public short sub_type;
            public int values;
            public int values_ex;
        };

        public pNetMsgUseItemRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_Ms_2_C_USEITEM;
        }

        /// <summary>
        /// It first reads back the id, position and quantity, then a SHORT-counted list of records
        /// laid out like the bonus-info response. itemData is reallocated on every call, and a
        /// negative count throws on allocation.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.itemId = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.itemPos = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            this.itemQuantity = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            this.itemCount = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            itemData = new item_info[itemCount];
            for (int i = 0; i < itemCount; ++i)
            {
                itemData[i].main_type = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                itemData[i].sub_type = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                itemData[i].values = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemData[i].values_ex = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
            }
        }
    }

    #endregion

    #region pNetMsgUseScrollRequest
    public class pNetMsgUseScrollRequest : pNetMessage
    {
        public int itemId;
        public short itemPos;
        public short itemQuantity;
        public pNetMsgUseScrollRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_USE_SKILL_ITEM;
        }

        /// <summary>
        /// It has the same layout as the use-item request: header, INT id, SHORT position and SHORT
        /// quantity. Only msgId differs.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + Tools.GetLength(ValueType.SHORT)
                + Tools.GetLength(ValueType.SHORT);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(itemId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            BitConverter.GetBytes(itemPos).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            BitConverter.GetBytes(itemQuantity).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            return temp;
        }
    }

    public class pNetMsgUseScrollRespone : pNetMessage
    {
        public int itemId;
        public short itemPos;
        public short itemQuantity;
        /// <summary>
        /// effectCount is read from a SHORT on the wire but stored as int. effectType and
        /// effectValue stay null until FromBytes runs.
        /// </summary>
        public int effectCount;
        public int[] effectType ;
        public int[] effectValue;

        public pNetMsgUseScrollRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_USE_SKILL_ITEM;
        }

        /// <summary>
        /// After the id, position and quantity, each effect is one BYTE type widened to int
        /// followed by an INT value. Each effect therefore takes BYTE + INT widths, and both arrays
        /// are filled in parallel by the same index.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.itemId = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.itemPos = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            this.itemQuantity = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            this.effectCount = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            this.effectType = new int[this.effectCount];
this.effectValue = new int[this.effectCount];
            // The count, and then every effect inside the loop, are logged through HLog on every
            // parse.
            HLog.Log("[devuser log:] pNetMsgUseScrollRespone effectCount "+effectCount);
            for (int i = 0; i < effectCount; ++i)
            {
                this.effectType[i] = data[pos];
                pos += Tools.GetLength(ValueType.BYTE);

                this.effectValue[i] = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                HLog.Log("[devuser log:] pNetMsgUseScrollRespone effectType[i] " + effectType[i] + ",effectValue[i] " + effectValue[i]);
            }
        }
    }
    #endregion

    #region pNetMsgUseBoxRequest
    public class pNetMsgUseBoxRequest : pNetMessage
    {
        public int itemId;                                  
        public short itemPos;                               

        public pNetMsgUseBoxRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_BOX_OPERATE;
        }

        /// <summary>
        /// The size is the header plus INT id and SHORT position. There is no quantity field,
        /// unlike the item and scroll requests.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + Tools.GetLength(ValueType.SHORT);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(itemId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            BitConverter.GetBytes(itemPos).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            return temp;
        }
    }

    public class pNetMsgUseBoxRespone : pNetMessage
    {
        public int itemId;
        public short itemPos;
        public short itemCount;

        /// <summary>
        /// Parsed entries are appended to this list rather than replacing it. It starts empty.
        /// </summary>
        public List<ItemData> itemData = new List<ItemData>();
 
        public pNetMsgUseBoxRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_BOX_OPERATE;
        }

        /// <summary>
        /// These records differ from other ItemData layouts in this namespace: INT id, INT count,
        /// SHORT position, unsigned INT expire time, then a single BYTE type. A negative itemCount
        /// runs no iterations.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.itemId = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.itemPos = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            this.itemCount = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            for(int i = 0; i < this.itemCount; ++i)
            {
                ItemData item_data = new ItemData();
                item_data.itemId = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                item_data.itemCount = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                item_data.itemPos = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                item_data.itemExpireTime = BitConverter.ToUInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                item_data.itemType = data[pos];
                pos += Tools.GetLength(ValueType.BYTE);
                this.itemData.Add(item_data);
            }
        }
    }
    #endregion
    
    #region pNetMsgSellItemRequest
    public class pNetMsgSellItemRequest : pNetMessage
    {
        public int itemId;
        public short itemPos;
        public int itemDeltaCount;               // 出售数量

        public pNetMsgSellItemRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_SELLITEM;
        }

        /// <summary>
        /// The size is the header plus two INTs and one SHORT, matching the id, delta count and
        /// position written by ToBytes.
        /// </summary>
        public override int Length()
        {
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + Tools.GetLength(ValueType.INT)
                + Tools.GetLength(ValueType.SHORT);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            // The wire order is id, delta count, then position, which differs from the declaration
            // order. The receiver depends on this order, not on the field layout.
            BitConverter.GetBytes(this.itemId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            BitConverter.GetBytes(this.itemDeltaCount).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            BitConverter.GetBytes(this.itemPos).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            return temp;
        }
    }

    public class pNetMsgSellItemRespone : pNetMessage
    {
        public int itemId;
        public short itemPos;
        public int itemQuantity;
        public int goldsDelta;

        public pNetMsgSellItemRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_SELLITEM;
        }

        /// <summary>
        /// The order is id, INT quantity, SHORT position, INT gold delta. The quantity comes before
        /// the position here, unlike the use-item response.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;

            this.itemId = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.itemQuantity = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.itemPos = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            this.goldsDelta = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
        }
    }
    #endregion


    #region pNetMsgQuickbuyZengZhiRequest
    public class pNetMsgQuickbuyZengZhiRequest : pNetMessage
    {
        public int shopId;
        public byte moneyType;
        public pNetMsgQuickbuyZengZhiRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_QUICKBUY_ZENGZHI;
        }

        public override int Length()
        {
            // The size is the header plus an INT shop id and one BYTE for the money type.
            return
                base.Length()
                + Tools.GetLength(ValueType.INT)
                + Tools.GetLength(ValueType.BYTE);
        }

        public override byte[] ToBytes()
        {
            byte[] temp = new byte[this.Length()];
            int pos = 0;
            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();
            BitConverter.GetBytes(this.shopId).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);
            // The money type is the final field and is stored as a raw byte at the current offset.
            temp[pos++] = this.moneyType;
            return temp;
        }
    }

    public class pNetMsgQuickbuyZengZhiRespone : pNetMessage
    {
        public byte moneyType;
        public int moneyDetla;
        public short itemCount;
        public item_info[] itemData = new item_info[0];
        public struct item_info
        {
            public short main_type;
            public short sub_type;
            public int values;
            public int values_ex;
        };

        public pNetMsgQuickbuyZengZhiRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_QUICKBUY_ZENGZHI;
        }

        /// <summary>
        /// Layout: one BYTE money type, an INT delta, a SHORT count, then records of two SHORTs and
        /// two INTs. A negative count throws on array allocation, and zero leaves itemData empty.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            moneyType = data[pos++];

            moneyDetla = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            itemCount = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            itemData = new item_info[itemCount];
            for (int i = 0; i < itemCount; ++i)
            {
                itemData[i].main_type = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                itemData[i].sub_type = BitConverter.ToInt16(data, pos);
                pos += Tools.GetLength(ValueType.SHORT);
                itemData[i].values = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemData[i].values_ex = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
            }
        }
    }
    #endregion

    #region pNetMsgHeroinfoRequest 请求英雄信息
    public class pNetMsgHeroinfoRequest : pNetMessage
    {
        public pNetMsgHeroinfoRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_HERO_INFO;
        }
        /// <summary>
        /// Both overrides only delegate to the base, so the request carries no body beyond the
        /// header.
        /// </summary>
        public override int Length()
        {
            return base.Length();
        }
        public override byte[] ToBytes() 
        {
            return base.ToBytes();
        }
    }

    public class pNetMsgHeroinfoRespone : pNetMessage
    {
        public int slotAvatar;
        public int slotJewelry;
        public int slotTank;
        public int slotFabao;
        public int score_s;
        public int score_m;
        public int won_s;
        public int won_m;
        public int lose_s;
        public int lost_m;
        /// <summary>
        /// FromBytes fills indices 0 through 7 of both last_won arrays, so the Tools length
        /// constants must be at least eight.
        /// </summary>
        public int[] last_won_s = new int[(int)Tools.LastWonLength.LAST_WON_SOLO];
        public int[] last_won_m = new int[(int)Tools.LastWonLength.LAST_WON_MULTI];
        public string battleConfName = String.Empty;
        /// <summary>
        /// It is sized from a Tools constant; FromBytes here does not assign its elements.
        /// </summary>
        public SoldierBaseInfo[] battleConf = new SoldierBaseInfo[(int)Tools.MyBattleConfLength.MY_BATTLE_CONF_LENGTH];                      //上次的战斗配置
        /// <summary>
        /// The lengths of these two arrays decide how many INTs FromBytes consumes for each, so
        /// changing the Tools constants changes the expected wire layout.
        /// </summary>
        public int[] battleJinengIds = new int[(int)Tools.MyJinengBattleConfLength.MY_BATTLE_CONF_LENGTH];
        public int[] battleItemIds = new int[(int)Tools.MyItemBattleConfLength.MY_BATTLE_CONF_LENGTH];

        public pNetMsgHeroinfoRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_HERO_INFO;
        }

        /// <summary>
        /// Layout: six INTs (four slots, two scores), two bitmask BYTEs, four INT win/loss
        /// counters, a fixed-width name, then the jineng id array and the item id array.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;

            this.slotAvatar = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.slotJewelry = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.slotTank = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.slotFabao = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.score_s = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.score_m = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            // These locals share names with the array fields. The arrays are reached through this,
            // while the bare names refer to the bytes just read.
            byte last_won_s = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            byte last_won_m = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);

            // There are eight masks, one per result entry, and they set how many loop iterations
            // unpack each byte.
            byte[] flag = new byte[]
                {
                    (byte)Tools.BitFlag.BITFLAG1,  
                    (byte)Tools.BitFlag.BITFLAG2,
                    (byte)Tools.BitFlag.BITFLAG3,
                    (byte)Tools.BitFlag.BITFLAG4,
                    (byte)Tools.BitFlag.BITFLAG5,
                    (byte)Tools.BitFlag.BITFLAG6,
                    (byte)Tools.BitFlag.BITFLAG7,
                    (byte)Tools.BitFlag.BITFLAG8
                };
            
            for (int i = 0; i < flag.Length; ++i)
            {
                // Each element is the masked bit shifted right by BITFLAG_DEPTH - 1 - i, so index
                // 0 gets the largest shift and index 7 the smallest.
                this.last_won_s[i] = (last_won_s & flag[i]) >> ((int)Tools.BitFlag.BITFLAG_DEPTH - 1 - i);
                this.last_won_m[i] = (last_won_m & flag[i]) >> ((int)Tools.BitFlag.BITFLAG_DEPTH - 1 - i);
            }

            // The win and loss counters come after the two bitmask bytes on the wire, not directly
            // after the scores.
            this.won_s = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.won_m = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.lose_s = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.lost_m = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            // The name always occupies NAME_LENGTH bytes whatever its content, so pos moves by
            // that fixed width.
            this.battleConfName = Tools.ParseString(data, pos, (int)Tools.NameLength.NAME_LENGTH);
            pos += (int)Tools.NameLength.NAME_LENGTH;

            // The loop counts come from the array lengths, not from the data, so the sender must
            // supply exactly that many INTs.
            for (int i = 0; i < this.battleJinengIds.Length; ++i)
            {
                this.battleJinengIds[i] = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
            }

            for (int i = 0; i < this.battleItemIds.Length; ++i)
            {
                this.battleItemIds[i] = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
            }
        }
    }
    #endregion
}

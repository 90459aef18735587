/*
 * Defines the request and response wire messages for crafting: cooldown completion, recipe
 * submission, single and multiple compounding, and per-recipe counts. Requests with lists compute
 * their SHORT counts inside Length() from the current list sizes. ToBytes calls Length() first, so
 * the counts it writes always match the lists it then iterates. Responses read fields from
 * startIndex with BitConverter and advance by Tools.GetLength widths. Item records here are laid
 * out as position, id, count, type, cooldown time and expire time, with the last two read as
 * unsigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PNet;

namespace PNet
{
    // 1 制作物品cd完成
    #region pNetMsgUpdateCompoundCDRespone(cd time to complet)
    public class pNetMsgUpdateCompoundCDRespone : pNetMessage
    {
        public byte result;
        public ItemData item_data = new ItemData();
        public int delete_pos;
        public int delete_item_id;
        public uint pending_time;
        public pNetMsgUpdateCompoundCDRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_COMPOUND_CD;
        }

        /// <summary>
        /// Layout: a BYTE result, a six-field item record (position, id, count, type, unsigned
        /// cooldown, unsigned expire), INT delete position, INT deleted item id, and unsigned INT
        /// pending time. In total that is one BYTE plus nine INT widths. A fresh ItemData replaces
        /// the previous one on each parse.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            this.item_data = new ItemData();
            this.item_data.itemPos = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemId = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemCount = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemType = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.cd_time = BitConverter.ToUInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemExpireTime = BitConverter.ToUInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.delete_pos = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.delete_item_id = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.pending_time = BitConverter.ToUInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
        }
    }

    #endregion

    #region pNetMsgSubmitRecipeRequest(request to submit reclipe)
    public class pNetMsgSubmitRecipeRequest : pNetMessage
    {
        /// <summary>
        /// It is overwritten by Length(), so any value set by a caller is not what gets sent.
        /// </summary>
        public short recipe_count;
        public List<int> lstRecipe_id = new List<int>();
        public List<int> lstItem_id = new List<int>();
        public pNetMsgSubmitRecipeRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_SUBMIT_RECIPES;
        }

        public override int Length()
        {
            // Pairs go out only as far as the shorter list reaches. For example, 3 recipe ids and
            // 2 item ids give recipe_count 2, and the third recipe id is not sent. Each pair costs
            // two INT widths after the SHORT count.
            recipe_count = (short)Mathf.Min(lstRecipe_id.Count,lstItem_id.Count);
            return base.Length()
                    + Tools.GetLength(ValueType.SHORT)
                    + recipe_count*(Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT));
        }

        public override byte[] ToBytes()
        {
            // Calling Length() here refreshes recipe_count before it is written below. Without
            // that call, the count and the loop bound could be stale.
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();


            BitConverter.GetBytes(recipe_count).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);

            // Each pair is a recipe id then an item id taken at the same index, so the two lists
            // must be index-aligned.
            for(int i = 0; i < recipe_count; ++i)
            {
                BitConverter.GetBytes(lstRecipe_id[i]).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(lstItem_id[i]).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }
            return temp;
        }
    }
    #endregion

    #region pNetMsgSubmitRecipeRespone(recipe submitted result)
    public class pNetMsgSubmitRecipeRespone : pNetMessage
    {
        public byte result;
        public short recipe_count;
        public List<int> recipe_ids = new List<int>();

        public pNetMsgSubmitRecipeRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_SUBMIT_RECIPE;
        }
        /// <summary>
        /// Layout: a SHORT count followed by that many INT recipe ids. Ids are appended to
        /// recipe_ids, so the list keeps anything already in it. A negative count adds nothing.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            recipe_count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            for(int i = 0; i < recipe_count; ++i)
            {
                this.recipe_ids.Add(BitConverter.ToInt32(data, pos));
                pos += Tools.GetLength(ValueType.INT);
            }
            // The parsed count is logged on every call.
            HLog.Log("pNetMsgSubmitRecipeRespone recipe count:" + recipe_count);   
        }
    }
    #endregion

    #region pNetMsgStartCompoundRequest(compound begin)
    public class pNetMsgStartCompoundRequest : pNetMessage
    {
        public int result_item_id;

        /// <summary>
        /// These private counts are set only by Length(). They are what ToBytes writes as the group
        /// headers.
        /// </summary>
        short material_count;
        short exist_daoju_count;
        short buy_daoju_count;

        public List<material_info> lst_material_info = new List<material_info>();
        public List<material_info> lst_exist_daoju_info = new List<material_info>();
        public List<material_info> lst_buy_daoju_info = new List<material_info>();

        public pNetMsgStartCompoundRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_COMPOUND;
        }

        /// <summary>
        /// Material and already-owned entries take three INT widths each (position, id, count), and
        /// bought entries take two (id, count). For example, 2 materials, 1 owned and 1 bought give
        /// base + 3 SHORT + 12 INT widths, counting the result item id.
        /// </summary>
        public override int Length()
        {
            material_count = (short)lst_material_info.Count;
            exist_daoju_count = (short)lst_exist_daoju_info.Count;
            buy_daoju_count = (short)lst_buy_daoju_info.Count;
            return base.Length()
                    + Tools.GetLength(ValueType.INT)    //item_id
                    + Tools.GetLength(ValueType.SHORT) + Tools.GetLength(ValueType.SHORT) + Tools.GetLength(ValueType.SHORT)
                    + material_count * (Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT))
                    + exist_daoju_count * (Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT))  //道具使用为之前使用机制，带item_pos
                    + buy_daoju_count * (Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT))    //道具购买
                ;
        }

        public override byte[] ToBytes()
        {
            // Length() runs first and resets the three counts from the list sizes, so each count
            // written below equals the number of foreach iterations after it.
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            BitConverter.GetBytes(result_item_id).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);

            // Each group is written as its SHORT count followed by its entries, always in the
            // order materials, already-owned items, then bought items.
            BitConverter.GetBytes(material_count).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            foreach (material_info info in lst_material_info)
            {
                // Each material entry is written as position, id, then count.
                BitConverter.GetBytes(info.item_postion).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_id).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_count).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }

            BitConverter.GetBytes(exist_daoju_count).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            foreach (material_info info in lst_exist_daoju_info)
            {
                BitConverter.GetBytes(info.item_postion).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_id).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_count).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }

            BitConverter.GetBytes(buy_daoju_count).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // Bought entries carry only id and count, with no position, which matches the two-INT
            // width counted in Length.
            foreach (material_info info in lst_buy_daoju_info)
            {
                BitConverter.GetBytes(info.item_id).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_count).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }
            return temp;
        }
    }

    public class pNetMsgStartCompoundRespone : pNetMessage
    {
        public byte result;
        public ItemData item_data = new ItemData();
        public int gold;
        public int credit;
        public int energy;
        public int recipe_id;
        public int compound_count;

        public short material_count;
        public material_info[] arr_material_info = new material_info[0];
        public short daoju_count;
        public material_info[] arr_daoju_info = new material_info[0];

        public pNetMsgStartCompoundRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_COMPOUND;
        }

        /// <summary>
        /// Layout: a BYTE result, a six-field item record, five INTs (gold, credit, energy, recipe
        /// id, compound count), then two SHORT-counted groups of three-INT entries. item_data is
        /// the instance created at construction, and its fields are overwritten on each parse.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
            this.item_data.itemPos = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemId = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemCount = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemType = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.cd_time = BitConverter.ToUInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.item_data.itemExpireTime = BitConverter.ToUInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.gold = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.credit = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.energy = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.recipe_id = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.compound_count = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.material_count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // Mathf.Max clamps a negative count to zero, so the array is empty and the loop runs
            // no iterations.
            this.arr_material_info = new material_info[Mathf.Max(this.material_count, 0)];
            for (int i = 0; i < material_count; ++i)
            {
                material_info m;
                m.item_postion = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_id = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_count = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                this.arr_material_info[i] = m;
            }

            this.daoju_count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // The second group is clamped the same way, so a negative daoju count leaves an empty
            // array rather than throwing.
            this.arr_daoju_info = new material_info[Mathf.Max(this.daoju_count, 0)];
            for (int i = 0; i < daoju_count; ++i)
            {
                material_info m;
                m.item_postion = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_id = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_count = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                this.arr_daoju_info[i] = m;
            }
        }
    }

    #endregion

    #region pNetMsgStartMultyCompoundRequest(多次制作请求)

    public class pNetMsgStartMultyCompoundRequest : pNetMessage
    {
        public int item_id;
        public int item_count;  //全部制作完，获得的总物品数量
      
        short material_count;
        short exist_daoju_count;
        short buy_daoju_count;

        public List<material_info> lst_material_info = new List<material_info>();
        public List<material_info> lst_exist_daoju_info = new List<material_info>();
        public List<material_info> lst_buy_daoju_info = new List<material_info>();

        public pNetMsgStartMultyCompoundRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_MULTY_COMPOUND;
        }

        /// <summary>
        /// The size is the same as the single compound request plus one extra INT for the total
        /// count sent after item_id. Calling it also refreshes the three private group counts.
        /// </summary>
        public override int Length()
        {
            material_count = (short)lst_material_info.Count;
            exist_daoju_count = (short)lst_exist_daoju_info.Count;
            buy_daoju_count = (short)lst_buy_daoju_info.Count;
            return base.Length()
                    + Tools.GetLength(ValueType.INT)    //item_id
                    + Tools.GetLength(ValueType.INT)    //制作次数合计

                    + Tools.GetLength(ValueType.SHORT) + Tools.GetLength(ValueType.SHORT) + Tools.GetLength(ValueType.SHORT)
                    + material_count * (Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT))
                    + exist_daoju_count * (Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT))
                    + buy_daoju_count * (Tools.GetLength(ValueType.INT) + Tools.GetLength(ValueType.INT))
                ;
        }

        public override byte[] ToBytes()
        {
            // Length() runs first so the group counts written below match the current lists.
            byte[] temp = new byte[this.Length()];

            int pos = 0;

            base.ToBytes().CopyTo(temp, pos);
            pos += base.Length();

            // The order is item id, total count, then the three counted groups, matching the
            // widths summed in Length.
            BitConverter.GetBytes(item_id).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.INT);

            BitConverter.GetBytes(item_count).CopyTo(temp, pos);       //制作次数合计
            pos += Tools.GetLength(ValueType.INT);

            BitConverter.GetBytes(material_count).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            foreach (material_info info in lst_material_info)
            {
                BitConverter.GetBytes(info.item_postion).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_id).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_count).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }

            BitConverter.GetBytes(exist_daoju_count).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            foreach (material_info info in lst_exist_daoju_info)
            {
                BitConverter.GetBytes(info.item_postion).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_id).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_count).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }

            BitConverter.GetBytes(buy_daoju_count).CopyTo(temp, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // As in the single request, bought entries are two INTs with no position.
            foreach (material_info info in lst_buy_daoju_info)
            {
                BitConverter.GetBytes(info.item_id).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
                BitConverter.GetBytes(info.item_count).CopyTo(temp, pos);
                pos += Tools.GetLength(ValueType.INT);
            }

            return temp;
        }
    }


    public class pNetMsgStartMultyCompoundRespone : pNetMessage
    {
        public byte result;
        public int gold;
        public int credit;
        public int energy;
        public int recipe_id;
        public int compound_count;

        public short item_count;
        public List<ItemData> item_list = new List<ItemData>();

        public short material_count;
        public material_info[] arr_material_info = new material_info[0];

        public short daoju_count;
        public material_info[] arr_daoju_info = new material_info[0];

        public pNetMsgStartMultyCompoundRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_MULTY_COMPOUND;
        }

        /// <summary>
        /// Unlike the single compound response, no lone item record follows the result. The five
        /// INTs come first, then a SHORT-counted list of six-field item records, then the material
        /// and daoju groups.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.result = data[pos];
            pos += Tools.GetLength(ValueType.BYTE);
        
            this.gold = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.credit = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.energy = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.recipe_id = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);
            this.compound_count = BitConverter.ToInt32(data, pos);
            pos += Tools.GetLength(ValueType.INT);

            this.item_count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // Records are appended to item_list, so earlier contents remain. Each record is six
            // INT widths in the order position, id, count, type, unsigned cooldown, unsigned
            // expire. A negative count adds nothing.
            for (int i = 0; i < this.item_count; ++i)
            {
                ItemData itemdata = new ItemData();
                itemdata.itemPos = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemdata.itemId = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemdata.itemCount = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemdata.itemType = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemdata.cd_time = BitConverter.ToUInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                itemdata.itemExpireTime = BitConverter.ToUInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                this.item_list.Add(itemdata);
            }


            this.material_count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            // The same clamp as in the single response: a negative count yields an empty array
            // instead of an allocation error.
            this.arr_material_info = new material_info[Mathf.Max(this.material_count, 0)];
            for (int i = 0; i < material_count; ++i)
            {
                material_info m;
                m.item_postion = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_id = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_count = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                this.arr_material_info[i] = m;
            }

            this.daoju_count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            this.arr_daoju_info = new material_info[Mathf.Max(this.daoju_count, 0)];
            for (int i = 0; i < daoju_count; ++i)
            {
                material_info m;
                m.item_postion = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_id = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                m.item_count = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                this.arr_daoju_info[i] = m;
            }
        }
    }

    #endregion

    //2 # 客户完成请求玩家某recipe当前时间信息
    #region pNetMsgGetUserRecipeRequest(get user recipe)
    public class pNetMsgGetUserRecipeRequest : pNetMessage
    {
        /// <summary>
        /// The body is empty; only msgId marks the request.
        /// </summary>
        public pNetMsgGetUserRecipeRequest()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_C_2_S_RECIPE_TIME;
        }
    }

    public class pNetMsgGetUserRecipeRespone : pNetMessage
    {
        public short recipe_count;
        public RecipeData[] arr_RecipeData = new RecipeData[0];

        public pNetMsgGetUserRecipeRespone()
        {
            this.msgId = (short)PMessage.PNET_CSPROTO_MS_2_C_RECIPE_TIME;
        }

        /// <summary>
        /// Layout: a SHORT count followed by pairs of INT recipe id and INT compound times. Records
        /// are gathered in a local list and then swapped in as a new array, so arr_RecipeData holds
        /// only this parse. A zero or negative count leaves it empty.
        /// </summary>
        public override void FromBytes(byte[] data, int startIndex)
        {
            int pos = startIndex;
            this.recipe_count = BitConverter.ToInt16(data, pos);
            pos += Tools.GetLength(ValueType.SHORT);
            List<RecipeData> lstrecipedata = new List<RecipeData>(); 
            for (int i = 0; i < recipe_count; ++i)
            {
                RecipeData rdata = new RecipeData();

                rdata.recipe_id = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);

                rdata.compound_times = BitConverter.ToInt32(data, pos);
                pos += Tools.GetLength(ValueType.INT);
                lstrecipedata.Add(rdata);
            }
            this.arr_RecipeData = lstrecipedata.ToArray();
        }
    }
    #endregion
}

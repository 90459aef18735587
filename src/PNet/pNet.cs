/*
 * Turns server replies about star stone purchases, damage and level rewards, map and instance
 * farming and URLs into changes on m_curLocalPlayer, and builds outgoing login, reconnect, room,
 * seat, state and chat requests. Each handler casts the packet's message, updates the local player
 * and then wraps data in a pNetAction passed to Callback. The purchase and reward handlers change
 * the player only when result is 0, but they report PNET_S_OK to Callback either way, so listeners
 * must read the outcome from the action data. The farm and instance handlers treat server counts
 * as new totals and report only the gain over the old value. Send methods fill a message from
 * stored session fields and pass it to m_netPeer for the gate, game or chat server, some only in a
 * given pNetState or for the host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Security.Cryptography;


namespace PNet
{
    public partial class pNet : IPNet
    {
        /// <summary>
        /// Applies a star stone purchase. On success it updates the inventory slot named by pos, or
        /// fills an empty slot with a new star stone, and sets the credit total. Callback is
        /// notified whether or not the purchase succeeded.
        /// </summary>
        private void OnBuyStarStoneRespone(Packet pack)
        {
            // packed
            pNetMsgBuyStarStoneRespone gameMsg = (pNetMsgBuyStarStoneRespone)Packet.GetMessage(pack);

            // A result of 0 means success; any other value leaves the player untouched, and the
            // message still reaches Callback below.
            if (0 == gameMsg.result)
            {
                ItemData investStone = m_curLocalPlayer.GetUserItemByPosition(gameMsg.pos);
                // An itemId of 0 marks the slot as empty. A nonzero id means stones already sit
                // there, so only the count is replaced with the server's total.
                if (0 != investStone.itemId)
                {
                    // stone_count is the new total, not an increment. For example, a slot holding
                    // 4 with stone_count 5 ends at 5.
                    investStone.itemCount = gameMsg.stone_count;
                }
                else
                {
                    // The empty slot is built into a full star stone record: the id comes from the
                    // player, the expiry is 0 and the item type is 1.
                    investStone.itemId = m_curLocalPlayer.GetStarStoneId();
                    investStone.itemCount = gameMsg.stone_count;
                    investStone.itemPos = gameMsg.pos;
                    investStone.itemExpireTime = 0;
                    investStone.itemType = 1;
                }
                // Writes the slot back even when only the count changed, so the player's item
                // store sees the new value.
                m_curLocalPlayer.ModifyItemData(investStone);
                // credit_value replaces the credit balance outright; it is not subtracted from the
                // old balance here.
                m_curLocalPlayer.SetCredits(gameMsg.credit_value, false);
            }

            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_BYG_STAR_STONE;
            // The whole message is passed on, so listeners can check result and the stone fields
            // themselves.
            actionResult.ActionData = gameMsg;

            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Applies the rewards for dealt damage on success. Each entry's obj_type decides which
        /// player field or collection it feeds, and afterwards the limit entry in the message is
        /// updated.
        /// </summary>
        private void OnGetDamageRewardRespone(Packet pack)
        {
            // packed
            pNetMsgGetDamageRewardRespone gameMsg = (pNetMsgGetDamageRewardRespone)Packet.GetMessage(pack);

            if (0 == gameMsg.result)
            {
                // Every entry is applied in order. Money values replace the current totals rather
                // than adding to them.
                foreach (Reward_info item in gameMsg.reward_list)
                {
                    switch (item.obj_type)
                    {
                        case PRODUCT_TYPE.MONEY_GOLD:
                            m_curLocalPlayer.SetGolds(item.obj_value, false);
                            break;
                        case PRODUCT_TYPE.MONEY_DIAMOND:
                            m_curLocalPlayer.SetCredits(item.obj_value, false);
                            break;
                        case PRODUCT_TYPE.MONEY_STRENGTH:
                            m_curLocalPlayer.SetStrength(item.obj_value, false);
                            break;
                        // Entries with item type 3 become level 1 equipment that no soldier wears
                        // (user_soldier_id 0). All other item entries are written as item data
                        // with the server's count and expiry.
                        case PRODUCT_TYPE.OBJECT_ITEM:
                            if (item.Item_type == 3)
                            {
                                UserEquipmentInfo equipment = new UserEquipmentInfo();
                                equipment.equip_id = item.Obj_id;
                                equipment.equip_level = 1;
                                equipment.pos = item.Position;
                                equipment.user_soldier_id = 0;
                                m_curLocalPlayer.AddUserEquipment(equipment);
                            }
                            else
                            {
                                ItemData newItem = new ItemData();
                                newItem.itemId = item.Obj_id;
                                newItem.itemPos = item.Position;
                                newItem.itemType = item.Item_type;
                                newItem.itemCount = item.obj_value;
                                newItem.itemExpireTime = item.Expire_time;
                                m_curLocalPlayer.ModifyItemData(newItem);
                            }
                            break;
                        // A soldier entry reuses the reward fields. obj_value becomes the user
                        // soldier id, Expire_time becomes skill1_lv and Item_type becomes
                        // skill2_lv, and the soldier starts idle at level 1 with no training
                        // position.
                        case PRODUCT_TYPE.OBJECT_SOLDIER:
                            HLog.LogError("get soldier id = " + item.Obj_id);
                            SoldierBaseInfo soldier = new SoldierBaseInfo();
                            soldier.user_soldier_id = item.obj_value;//since this message is send for virtual player, it's tag
                            soldier.soldier_id = item.Obj_id;
                            soldier.skill1_lv = (int)item.Expire_time;
                            soldier.skill2_lv = item.Item_type;
                            soldier.SoldierLevel = 1;
                            soldier.train_position = 0;
                            soldier.soldier_state = SOLDIER_STATE.SOLDIER_IDLE;
                            m_curLocalPlayer.AddNewSoldier(soldier,true);
                            break;
                        // Reward types without a case are skipped.
                        default:
                            break;
                    }
                }
                // Runs once after all entries, and only on success, so a failed reply leaves the
                // limit counter as it was.
                m_curLocalPlayer.ModifyPlayerLimitInfo(gameMsg.limit_info.limit_type, gameMsg.limit_info.limit_id, gameMsg.limit_info.cur_limit_value);
            }
            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_GET_DAMAGE_REWARDS;
            actionResult.ActionData = gameMsg;

            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Logs every URL entry, then passes only the first URL string to Callback.
        /// </summary>
        private void OnGetUrlRespones(Packet pack)
        {
            // packed
            pNetMsgURLRespones gameMsg = (pNetMsgURLRespones)Packet.GetMessage(pack);
            for (int i = 0; i < gameMsg.count; ++i)
            {
                HLog.LogError("type = " + gameMsg.Urls[i].type + "   url = " + gameMsg.Urls[i].url);
            }
            // With a count of 0 or less no action is raised at all, so a listener waiting for
            // PNET_ACTION_GET_URL gets no notice.
            if (gameMsg.count <=0)
            {
                return;
            }
            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_GET_URL;
            // ActionData is the URL string of entry 0, not the message; any later entries are only
            // logged.
            actionResult.ActionData = gameMsg.Urls[0].url;

            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Adds the level reward list to the player without checking a result field. The action
        /// carries no ActionData, so listeners must read the list from the player.
        /// </summary>
        private void OnLevelRewardInfoRespones(Packet pack)
        {
            pNetMsgLevelRewardInfoRespones gameMsg = (pNetMsgLevelRewardInfoRespones)Packet.GetMessage(pack);
            m_curLocalPlayer.AddLevelRewardList(gameMsg.level_reward_list);
            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_LEVEL_REWARD_INFO;
            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Applies level rewards on success and reports the numeric result as ActionData. Rewards
        /// go through an if/else chain on reward_type, and types without a branch are skipped.
        /// </summary>
        private void OnLevelRewardRespones(Packet pack)
        {
            // packed
            pNetMsgLevelRewardRespones gameMsg = (pNetMsgLevelRewardRespones)Packet.GetMessage(pack);
            if (0 == gameMsg.result)
            {
                foreach (GameRewardInfo item in gameMsg.reward_list)
                {
                    // Money rewards replace the player's totals with reward_count rather than
                    // adding to them.
                    if (item.reward_type == PRODUCT_TYPE.MONEY_GOLD)
                    {
                        m_curLocalPlayer.SetGolds(item.reward_count, false);
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_DIAMOND)
                    {
                        m_curLocalPlayer.SetCredits(item.reward_count, false);
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_STRENGTH)
                    {
                        m_curLocalPlayer.SetStrength(item.reward_count, false);
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_POWER)
                    {
                        // SetPower takes no second argument, unlike the other setters used here.
                        m_curLocalPlayer.SetPower(item.reward_count);
                    }
                    else if (item.reward_type == PRODUCT_TYPE.OBJECT_ITEM)
                    {
                        // Item type 3 becomes a level 1 unequipped piece of equipment; other types
                        // are written as item data with the given count and expiry.
                        if (item.item_type == 3)
                        {
                            UserEquipmentInfo equipment = new UserEquipmentInfo();
                            equipment.equip_id = item.reward_id;
                            equipment.equip_level = 1;
                            equipment.pos = item.item_pos;
                            equipment.user_soldier_id = 0;
                            m_curLocalPlayer.AddUserEquipment(equipment);
                        }
                        else
                        {
                            ItemData newItem = new ItemData();
                            newItem.itemId = item.reward_id;
                            newItem.itemPos = item.item_pos;
                            newItem.itemType = item.item_type;
                            newItem.itemCount = item.reward_count;
                            newItem.itemExpireTime = item.item_expire_time;
                            m_curLocalPlayer.ModifyItemData(newItem);
                        }
                    }
                    else if (item.reward_type == PRODUCT_TYPE.OBJECT_SOLDIER)
                    {
                        HLog.LogError("get soldier id = " + item.reward_id);
                        SoldierBaseInfo soldier = new SoldierBaseInfo();
                        // As in the damage reward handler, reward_count carries the user soldier
                        // id and item_expire_time and item_type carry the two skill levels.
                        soldier.user_soldier_id = item.reward_count;//since this message is send for virtual player, it's tag
                        soldier.soldier_id = item.reward_id;
                        soldier.skill1_lv = (int)item.item_expire_time;
                        soldier.skill2_lv = item.item_type;
                        soldier.SoldierLevel = 1;
                        soldier.train_position = 0;
                        soldier.soldier_state = SOLDIER_STATE.SOLDIER_IDLE;
                        m_curLocalPlayer.AddNewSoldier(soldier, true);
                    }
                }
                // The limit entry is updated only after the whole reward list has been applied and
                // only on success.
                m_curLocalPlayer.ModifyPlayerLimitInfo(gameMsg.limit_info.limit_type, gameMsg.limit_info.limit_id, gameMsg.limit_info.cur_limit_value);

            }

            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_LEVEL_REWARD;
            // Only the numeric result is handed on; the reward list is already in the player's
            // state.
            actionResult.ActionData = (int)gameMsg.result;

            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Passes the farm info message to Callback unchanged; the player's data is not touched.
        /// </summary>
        private void OnMapFramInfoRespones(Packet pack)
        {
            // packed
            pNetMsgMapFramInfoRespone gameMsg = (pNetMsgMapFramInfoRespone)Packet.GetMessage(pack);
            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_MAP_FARM_INFO;
            actionResult.ActionData = gameMsg;
            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Applies a map farming result. For each reward it stores the server's new total and
        /// records how much was gained, and it collects the entries with a positive gain into
        /// rewardList for display.
        /// </summary>
        private void OnMapFramResultRespones(Packet pack)
        {
            // packed
            pNetMsgMapFramResultRespone gameMsg = (pNetMsgMapFramResultRespone)Packet.GetMessage(pack);
            // Built even on failure, in which case listeners get an empty list.
            List<GameRewardInfo> rewardList = new List<GameRewardInfo>();
            if (0 == gameMsg.result)
            {
                GameRewardInfo reward_info = new GameRewardInfo();
                foreach (GameRewardInfo item in gameMsg.reward_list)
                {
                    // reward_info starts as the incoming entry, and its reward_count is then
                    // replaced by the gain where a gain is worked out.
                    reward_info = item;
                    if (item.reward_type == PRODUCT_TYPE.MONEY_GOLD)
                    {
                        // The old value is read before the setter runs, because the setter
                        // replaces it. For example, with 1200 gold and a reported total of 1500,
                        // the gain is 300 and the total becomes 1500.
                        int oldValue = m_curLocalPlayer.GetGolds();
                        // Math.Max keeps the gain at 0 or more. A total of 1000 against 1200 held
                        // gives 0, so the entry is left out of the list below.
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetGolds(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_DIAMOND)
                    {
                        int oldValue = m_curLocalPlayer.GetCredits();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetCredits(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_STRENGTH)
                    {
                        int oldValue = m_curLocalPlayer.GetStrength();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetStrength(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_EXP)
                    {
                        int oldValue = m_curLocalPlayer.GetExp();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetExp(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_POWER)
                    {
                        int oldValue = m_curLocalPlayer.GetPower();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetPower(item.reward_count);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.OBJECT_ITEM)
                    {
                            // Equipment rewards (item type 3) get no gain calculation, so their
                            // entry keeps the server's reward_count and is listed whenever that
                            // count is above 0.
                            if (item.item_type == 3)
                            {
                                UserEquipmentInfo equipment = new UserEquipmentInfo();
                                equipment.equip_id = item.reward_id;
                                equipment.equip_level = 1;
                                equipment.pos = item.item_pos;
                                equipment.user_soldier_id = 0;
                                m_curLocalPlayer.AddUserEquipment(equipment);
                            }
                            else
                            {
                                // The current count comes from the item with this id. It is read
                                // before ModifyItemData overwrites it, so the gain compares the
                                // old count with the new one.
                                int oldValue = m_curLocalPlayer.GetUserItemById(item.reward_id).itemCount;
                                int delta = Math.Max(0, item.reward_count - oldValue);
                                ItemData newItem = new ItemData();
                                newItem.itemId = item.reward_id;
                                newItem.itemPos = item.item_pos;
                                newItem.itemType = item.item_type;
                                newItem.itemCount = item.reward_count;
                                newItem.itemExpireTime = item.item_expire_time;
                                m_curLocalPlayer.ModifyItemData(newItem);
                                reward_info.reward_count = delta;
                            }
                    }
                    else if (item.reward_type == PRODUCT_TYPE.OBJECT_SOLDIER)
                    {
                        HLog.LogError("get soldier id = " + item.reward_id);
                        SoldierBaseInfo soldier = new SoldierBaseInfo();
                        soldier.user_soldier_id = item.reward_count;//since this message is send for virtual player, it's tag
                        soldier.soldier_id = item.reward_id;
                        soldier.skill1_lv = (int)item.item_expire_time;
                        soldier.skill2_lv = item.item_type;
                        soldier.SoldierLevel = 1;
                        soldier.train_position = 0;
                        soldier.soldier_state = SOLDIER_STATE.SOLDIER_IDLE;
                        m_curLocalPlayer.AddNewSoldier(soldier, true);
                    }
                    // Only entries with a positive value reach the list. A currency whose total
                    // did not rise is dropped.
                    if (reward_info.reward_count> 0)
                    {
                        rewardList.Add(reward_info);
                    }
                }
            }

            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_MAP_FARM_RESULT;
            // ActionData holds the result as an int; AppendData, AppendData2 and AppendData3 carry
            // the PvE list, the gain list and next_credit.
            actionResult.ActionData = (int)gameMsg.result;
            actionResult.AppendData = gameMsg.pve_list;
            actionResult.AppendData2 = rewardList;
            actionResult.AppendData3 = gameMsg.next_credit;

            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Claims map farming rewards. It first sets credits to cur_credit, then applies each
        /// reward as a new total and lists the positive gains, just as the farm result handler
        /// does.
        /// </summary>
        private void OnMapFramGetRewardRespones(Packet pack)
        {
            // packed
            pNetMsgMapFramGetRewardRespone gameMsg = (pNetMsgMapFramGetRewardRespone)Packet.GetMessage(pack);
            List<GameRewardInfo> rewardList = new List<GameRewardInfo>();
            if (0 == gameMsg.result)
            {
                // Runs before the loop, so a diamond entry later in the list measures its gain
                // from cur_credit. For example, cur_credit 50 and a diamond total of 80 give a
                // listed gain of 30 and a final balance of 80.
                m_curLocalPlayer.SetCredits(gameMsg.cur_credit,false);
                GameRewardInfo reward_info = new GameRewardInfo();
                // Each branch reads the old value before setting the new total, so the gain is new
                // minus old, floored at 0.
                foreach (GameRewardInfo item in gameMsg.reward_list)
                {
                    reward_info = item;
                    if (item.reward_type == PRODUCT_TYPE.MONEY_GOLD)
                    {
                        int oldValue = m_curLocalPlayer.GetGolds();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetGolds(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_DIAMOND)
                    {
                        int oldValue = m_curLocalPlayer.GetCredits();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetCredits(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_STRENGTH)
                    {
                        int oldValue = m_curLocalPlayer.GetStrength();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetStrength(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_EXP)
                    {
                        int oldValue = m_curLocalPlayer.GetExp();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetExp(item.reward_count, false);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.MONEY_POWER)
                    {
                        int oldValue = m_curLocalPlayer.GetPower();
                        int delta = Math.Max(0, item.reward_count - oldValue);
                        m_curLocalPlayer.SetPower(item.reward_count);
                        reward_info.reward_count = delta;
                    }
                    else if (item.reward_type == PRODUCT_TYPE.OBJECT_ITEM)
                    {
                        // Item type 3 becomes equipment, and its entry is listed with the raw
                        // server count; other items get the gain over the stored count of that
                        // item id.
                        if (item.item_type == 3)
                        {
                            UserEquipmentInfo equipment = new UserEquipmentInfo();
                            equipment.equip_id = item.reward_id;
                            equipment.equip_level = 1;
                            equipment.pos = item.item_pos;
                            equipment.user_soldier_id = 0;
                            m_curLocalPlayer.AddUserEquipment(equipment);
                        }
                        else
                        {
                            int oldValue = m_curLocalPlayer.GetUserItemById(item.reward_id).itemCount;
                            int delta = Math.Max(0, item.reward_count - oldValue);
                            ItemData newItem = new ItemData();
                            newItem.itemId = item.reward_id;
                            newItem.itemPos = item.item_pos;
                            newItem.itemType = item.item_type;
                            newItem.itemCount = item.reward_count;
                            newItem.itemExpireTime = item.item_expire_time;
                            m_curLocalPlayer.ModifyItemData(newItem);
                            reward_info.reward_count = delta;
                        }
                    }
                    else if (item.reward_type == PRODUCT_TYPE.OBJECT_SOLDIER)
                    {
                        HLog.LogError("get soldier id = " + item.reward_id);
                        SoldierBaseInfo soldier = new SoldierBaseInfo();
                        soldier.user_soldier_id = item.reward_count;//since this message is send for virtual player, it's tag
                        soldier.soldier_id = item.reward_id;
                        soldier.skill1_lv = (int)item.item_expire_time;
                        soldier.skill2_lv = item.item_type;
                        soldier.SoldierLevel = 1;
                        soldier.train_position = 0;
                        soldier.soldier_state = SOLDIER_STATE.SOLDIER_IDLE;
                        m_curLocalPlayer.AddNewSoldier(soldier, true);
                    }
                    // Entries whose value is 0 or less are left out, including currencies that did
                    // not increase.
                    if (reward_info.reward_count > 0)
                    {
                        rewardList.Add(reward_info);
                    }
                }
            }

            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_MAP_FARM_GET_REWARD;
            actionResult.ActionData = (int)gameMsg.result;
            // AppendData is not set here, unlike in the farm result handler; listeners get the
            // gains in AppendData2 and the next cost in AppendData3.
            actionResult.AppendData2 = rewardList;
            actionResult.AppendData3 = gameMsg.next_credit;
            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Reports the cost of farming an instance without touching the player.
        /// </summary>
        private void OnInstanceFramInfoRespones(Packet pack)
        {
            // packed
            pNetMsgInstanceFramInfoRespone gameMsg = (pNetMsgInstanceFramInfoRespone)Packet.GetMessage(pack);

            // Instance Farm Info Action
            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_INSTANCE_FARM_INFO;
            actionResult.ActionData = (int)gameMsg.result;
            // The two costs are packed into a Vector2 as floats: x is strength and y is credit.
            actionResult.AppendData = new Vector2(gameMsg.cost_strength, gameMsg.cost_credit);
            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Applies an instance farming result. On success it stores the returned instance info and
        /// limit, then turns each absolute reward into a gain and collects the positive ones into
        /// tmpRewardList.
        /// </summary>
        private void OnInstanceFramResultRespones(Packet pack)
        {
            // packed
            pNetMsgInstanceFramResultRespone gameMsg = (pNetMsgInstanceFramResultRespone)Packet.GetMessage(pack);

            List<Reward_info> tmpRewardList = new List<Reward_info>();

            if (0 == gameMsg.result)
            {
                // The instance info is stored before the limit and rewards, and AppendData2 below
                // passes the same user_info object to listeners.
                m_curLocalPlayer.ModifyUserInstanceInfo(gameMsg.user_info);
                // The limit is keyed by the fixed type 6 and the instance id from user_info, and
                // its value is the reported times_limit.
                m_curLocalPlayer.ModifyPlayerLimitInfo(6, gameMsg.user_info.id, gameMsg.times_limit);
                Reward_info rInfo = new Reward_info();
                foreach (Reward_info item in gameMsg.reward_list)
                {
                    // rInfo takes each incoming entry, and its obj_value is then replaced by the
                    // gain where a gain is worked out.
                    rInfo = item;
                    if (item.obj_type == PRODUCT_TYPE.MONEY_GOLD)
                    {
                        // The old gold total is read before SetGolds overwrites it. For example,
                        // 200 held and 260 reported gives a gain of 60.
                        int oldValue = m_curLocalPlayer.GetGolds();
                        int delta = Math.Max(0, item.obj_value - oldValue);
                        m_curLocalPlayer.SetGolds(item.obj_value, false);
                        rInfo.obj_value = delta;
                    }
                    else if (item.obj_type == PRODUCT_TYPE.MONEY_DIAMOND)
                    {
                        int oldValue = m_curLocalPlayer.GetCredits();
                        int delta = Math.Max(0, item.obj_value - oldValue);
                        m_curLocalPlayer.SetCredits(item.obj_value, false);
                        rInfo.obj_value = delta;
                    }
                    else if (item.obj_type == PRODUCT_TYPE.MONEY_STRENGTH)
                    {
                        int oldValue = m_curLocalPlayer.GetStrength();
                        int delta = Math.Max(0, item.obj_value - oldValue);
                        m_curLocalPlayer.SetStrength(item.obj_value, false);
                        rInfo.obj_value = delta;
                    }                    
                    else if (item.obj_type == PRODUCT_TYPE.MONEY_EXP)
                    {
                        int oldValue = m_curLocalPlayer.GetExp();
                        int delta = Math.Max(0, item.obj_value - oldValue);
                        m_curLocalPlayer.SetExp(item.obj_value, false);
                        rInfo.obj_value = delta;
                    }
                    else if (item.obj_type == PRODUCT_TYPE.MONEY_POWER)
                    {
                        int oldValue = m_curLocalPlayer.GetPower();
                        int delta = Math.Max(0, item.obj_value - oldValue);
                        m_curLocalPlayer.SetPower(item.obj_value);
                        rInfo.obj_value = delta;
                    }
                    else if (item.obj_type == PRODUCT_TYPE.OBJECT_ITEM)
                    {
                        // Item type 3 becomes a level 1 unequipped piece of equipment, and its
                        // entry keeps the raw obj_value for the list check below.
                        if (item.Item_type == 3)
                        {
                            UserEquipmentInfo equipment = new UserEquipmentInfo();
                            equipment.equip_id = item.Obj_id;
                            equipment.equip_level = 1;
                            equipment.pos = item.Position;
                            equipment.user_soldier_id = 0;
                            m_curLocalPlayer.AddUserEquipment(equipment);

                        }
                        else
                        {
                            // The stored count for this item id is read first, because
                            // ModifyItemData below replaces it with obj_value.
                            int oldValue = m_curLocalPlayer.GetUserItemById(item.Obj_id).itemCount;
                            HLog.LogError("  old " + oldValue);
                            int delta = Math.Max(0, item.obj_value - oldValue);
                            ItemData newItem = new ItemData();
                            newItem.itemId = item.Obj_id;
                            newItem.itemPos = item.Position;
                            newItem.itemType = item.Item_type;
                            newItem.itemCount = item.obj_value;
                            newItem.itemExpireTime = item.Expire_time;
                            m_curLocalPlayer.ModifyItemData(newItem);
                            rInfo.obj_value = delta;
                        }
                    }
                    else if (item.obj_type == PRODUCT_TYPE.OBJECT_SOLDIER)
                    {
                        HLog.LogError("get soldier id = " + item.Obj_id);
                        SoldierBaseInfo soldier = new SoldierBaseInfo();
                        // The soldier is built from the reward fields: obj_value gives the user
                        // soldier id, Expire_time gives skill1_lv and Item_type gives skill2_lv.
                        soldier.user_soldier_id = item.obj_value;//since this message is send for virtual player, it's tag
                        soldier.soldier_id = item.Obj_id;
                        soldier.skill1_lv = (int)item.Expire_time;
                        soldier.skill2_lv = item.Item_type;
                        soldier.SoldierLevel = 1;
                        soldier.train_position = 0;
                        soldier.soldier_state = SOLDIER_STATE.SOLDIER_IDLE;
                        m_curLocalPlayer.AddNewSoldier(soldier,true);
                    }
                    // Only entries with a positive value are listed. For a soldier that value is
                    // the user soldier id, for equipment the raw count.
                    if (rInfo.obj_value > 0)
                    {
                        tmpRewardList.Add(rInfo);
                    }
                }
            }


            pNetAction actionResult = new pNetAction();
            actionResult.Type = pNetActionType.PNET_ACTION_INSTANCE_FARM_RESULT;
            actionResult.ActionData = (int)gameMsg.result;
            // AppendData is the list of gains and AppendData2 is the instance info from the
            // message.
            actionResult.AppendData = tmpRewardList;
            actionResult.AppendData2 = gameMsg.user_info;
            if (Callback != null) Callback.NotifyActionResult(actionResult, pNetResult.PNET_S_OK);
        }

        /// <summary>
        /// Builds the gateway login from stored credentials, session, platform and device data,
        /// creates a fresh random user key, stores that key on the player and sends the message to
        /// the gate server.
        /// </summary>
        void SendLoginMsg()
        {
            pNetMsgGateWayLogin gameMsg = new pNetMsgGateWayLogin();
            gameMsg.user_id = m_curLocalPlayer.GetPlayerId();
            gameMsg.userName = m_strUserName;
            gameMsg.userPasswd = m_strUserPasswd;
            gameMsg.from_id = m_login_from_id;
            gameMsg.session = m_session_login;
            gameMsg.user_from = m_user_from;
            gameMsg.system = m_system_from;
            gameMsg.system_number = "0";

            // An empty version, game name or session key is sent as the string "0", so these
            // fields are never empty.
            gameMsg.game_version = m_game_version.Length > 0 ? m_game_version : "0";
            gameMsg.game = m_game_name.Length > 0 ? m_game_name : "0";
            gameMsg.session_key = m_session_key.Length > 0 ? m_session_key : "0";
            HLog.LogError("[Milo] user_from = " + m_user_from + " system : " + m_system_from + " game_version : " + m_game_version);
            // The session and session key are masked as *** in the logs, while the game name is
            // printed.
            HLog.LogError("[Milo] login session = *** m_game_name : " + m_game_name + " m_session_key : ***");

            gameMsg.mac_local = m_curLocalPlayer.GetMacAddressLocal();
            gameMsg.mac_wifi = m_curLocalPlayer.GetMacAddressWifi();
            gameMsg.phoneType = PHONE_TYPE.DEVICE_OTHER;

            HLog.LogError("iphone generation = " + iPhone.generation);
            // Maps the iOS device generation onto the server's phone types. The default case
            // catches every generation not listed, so phoneType is always set by this switch.
            switch (iPhone.generation)
            {
                case iPhoneGeneration.iPhone4:
                    gameMsg.phoneType = PHONE_TYPE.IPHONE4;
                    break;
                case iPhoneGeneration.iPhone4S:
                    gameMsg.phoneType = PHONE_TYPE.IPHONE4S;
                    break;
                case iPhoneGeneration.iPhone5:
                    gameMsg.phoneType = PHONE_TYPE.IPHONE5;
                    break;
                case iPhoneGeneration.iPad2Gen:
                    gameMsg.phoneType = PHONE_TYPE.IPAD2;
                    break;
                case iPhoneGeneration.iPad3Gen:
                    gameMsg.phoneType = PHONE_TYPE.IPAD3;
                    break;
                case iPhoneGeneration.iPad4Gen:
                    gameMsg.phoneType = PHONE_TYPE.IPAD4;
                    break;
                case iPhoneGeneration.iPadMini1Gen:
                    gameMsg.phoneType = PHONE_TYPE.IPAD_MINI;
                    break;
                case iPhoneGeneration.iPodTouch5Gen:
                    gameMsg.phoneType = PHONE_TYPE.ITOUCH5;
                    break;
                case iPhoneGeneration.iPhone5C:
                    gameMsg.phoneType = PHONE_TYPE.iPhone5C;
                    break;
                case iPhoneGeneration.iPhone5S:
                    gameMsg.phoneType = PHONE_TYPE.iPhone5S;
                    break;
                case iPhoneGeneration.iPhoneUnknown:
                    gameMsg.phoneType = PHONE_TYPE.iPhoneUnknown;
                    break;
                case iPhoneGeneration.iPadUnknown:
                    gameMsg.phoneType = PHONE_TYPE.iPadUnknown;
                    break;
                case iPhoneGeneration.iPodTouchUnknown:
                    gameMsg.phoneType = PHONE_TYPE.iPodTouchUnknown;
                    break;
                default:
                    gameMsg.phoneType = PHONE_TYPE.iOSUnknow;
                    break;
            }

            #region ctx
            HLog.LogError("[CTX]--------- SendLoginMsg"
				+ "  GameId: " + PriroNorWrapper.GetGameId()
				+ "  OpenId: " + PriroNorWrapper.GetOpenId()
				+ "  SessionId: ***"
                + "  ChannelId: " + PriroNorWrapper.GetChannelId());

            // Joins the game id, open id, session id and channel id from PriroNorWrapper with '#'
            // into one content string; the session id is masked only in the log above.
            gameMsg.content = PriroNorWrapper.GetGameId() + "#"
                + PriroNorWrapper.GetOpenId() + "#"
                + PriroNorWrapper.GetSessionId() + "#"
                + PriroNorWrapper.GetChannelId();
            #endregion

            // KEY_LENGTH random bytes come from the system's cryptographic random generator, so
            // every login attempt gets a new key.
            byte[] userKey = new byte[pNetMsgGateWayLogin.KEY_LENGTH];
            RandomNumberGenerator.Create().GetBytes(userKey);
            gameMsg.userKey = userKey;

            // The player keeps the same key bytes that are sent, so both sides hold the key once
            // the gate accepts the login.
            m_curLocalPlayer.SecurityKey = gameMsg.userKey;
            m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gateServerAddress);
        }

        /// <summary>
        /// Asks the gate server to restore the socket for the current player, using the session
        /// kept for the other server rather than the login session.
        /// </summary>
        public void SendReconnectMsg()
        {
            pNetMsgReconnectSocketRequest gameMsg = new pNetMsgReconnectSocketRequest();
            gameMsg.user_id = m_curLocalPlayer.GetPlayerId();
            gameMsg.session = m_session_other_server;
            HLog.Log("[Milo] reconnect session = ***");
            m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gateServerAddress);
        }

        /// <summary>
        /// Sends the game server login only while the state is PNET_STATE_LOBBY_STARTING; in any
        /// other state the call only logs.
        /// </summary>
        public void SendGameServerLoginMsg()
        {
            HLog.Log("pNet SendGameServerLoginMsg, current state " + m_curState + ", session ***");

            if (m_curState == pNetState.PNET_STATE_LOBBY_STARTING)
            {
                pNetMsgGameServerLoginRequest gameMsg = new pNetMsgGameServerLoginRequest();
                gameMsg.playerId = m_curLocalPlayer.GetPlayerId();
                gameMsg.session = m_session_login;
                m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
            }
        }

        /// <summary>
        /// Logs in with a user id and session. The key from SecurityLayer is derived from the id
        /// text and the session and stored on the player, the message goes out through SendRSA, and
        /// a 15 second timeout starts.
        /// </summary>
        public void SendUnityLogin(int userId, string session)
        {
            pNetMsgUnityLogin gameMsg = new pNetMsgUnityLogin();
            gameMsg.userId = userId;
            gameMsg.userSession = session;
            gameMsg.userKey = SecurityLayer.Instance.GetDESKey(userId.ToString(), session);
            m_curLocalPlayer.SecurityKey = gameMsg.userKey;
            m_netPeer.SendRSA(gameMsg.ToBytes(), gameMsg.Length(), m_gateServerAddress);

            // Cleared before the timeout starts, so an error flag left over from an earlier
            // attempt cannot suppress the no-response notice.
            m_bGetErrorCode = false;
            StartCoroutine(WaitUnityLoginRespone());
        }

        /// <summary>
        /// Waits 15 seconds after SendUnityLogin. If neither the user login info flag nor the error
        /// code flag is set by then, it reports PNET_E_GS_NORESPONE for the gate address.
        /// </summary>
        IEnumerator WaitUnityLoginRespone()
        {
            yield return new myDelaySeconds(15.0f);

            if (!m_bGetUserLogininfo&&!m_bGetErrorCode)
            {
                NotifyConnectionChanged(m_gateServerAddress, m_curState, pNetResult.PNET_E_GS_NORESPONE);
            }

            yield break;
        }

        /// <summary>
        /// Creates a room, but only in PNET_STATE_LOBBY; in other states nothing is sent. The
        /// room's custom data, if any, is serialized into the message.
        /// </summary>
        public void SendCreateRoomRequest(string roomName, int maxPlayerCount, int levelThresold, string roomPasswd)
        {
            if (m_curState == pNetState.PNET_STATE_LOBBY)
            {
                pNetMsgCreateRoomRequest gameMsg = new pNetMsgCreateRoomRequest();
                gameMsg.roomName = roomName;
                // Capacity and level threshold are cast to byte, so values above 255 wrap; for
                // example 300 becomes 44.
                gameMsg.roomCapacity = (byte)maxPlayerCount;
                gameMsg.levelThreshold = (byte)levelThresold;
                gameMsg.passwd = roomPasswd;
                HLog.Log("Create room with password = ***");
                gameMsg.customLength = 0;
                // Custom data is optional. Without it customLength stays 0 and customData is not
                // filled.
                if (m_curLocalPlayer.gameRoom.GetCustomDataValue() != null)
                {
                    IPNetSerialize serializable = (IPNetSerialize)m_curLocalPlayer.gameRoom.GetCustomDataValue();
                    // The stream is taken from a shared pool and is reset before use so earlier
                    // content does not end up in the message.
                    pNetStream stream = pNetStreamPool.Instance.AllocateStream();

                    stream.Reset();
                    serializable.Serialize(stream);
                    gameMsg.customData = new byte[stream.Length];
                    gameMsg.customLength = (short)stream.Length;
                    // The serialized bytes are copied into the message before the stream goes back
                    // to the pool, because the pooled buffer can be reused afterwards.
                    Array.Copy(stream.GetBuffer(), 0, gameMsg.customData, 0, stream.Length);
                    pNetStreamPool.Instance.ReleaseStream(stream);
                    stream = null;
                }
                m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
            }
        }

        /// <summary>
        /// Enters a room, but only in PNET_STATE_LOBBY. An empty password sends the plain request;
        /// any other value, null included, sends the password request.
        /// </summary>
        public void SendEnterRoomRequest(int roomId, string password)
        {
            if (m_curState == pNetState.PNET_STATE_LOBBY)
            {
                if (password == string.Empty)
                {
                    pNetMsgEnterRoomRequest gameMsg = new pNetMsgEnterRoomRequest();
                    // The room id is cast to short, so ids outside the short range wrap.
                    gameMsg.roomId = (short)roomId;
                    m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
                }
                else
                {
                    pNetMsgEnterRoomWithPasswordRequest gameMsg = new pNetMsgEnterRoomWithPasswordRequest();
                    gameMsg.roomId = (short)roomId;
                    gameMsg.password = password;
                    HLog.Log("send password = ***");
                    m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
                }
            }
        }

        /// <summary>
        /// Asks for the next page of rooms or players. roomOrPlayer true is sent as 1 and false as
        /// 0, and curPage becomes the starting index.
        /// </summary>
        public void SendSearchingRequest(int curPage, int downOrUp, bool roomOrPlayer)
        {
            pNetMsgMoreinfoRequest gameMsg = new pNetMsgMoreinfoRequest();
            gameMsg.roomOrPlayer = (byte)(true == roomOrPlayer ? 1 : 0);
            gameMsg.fromIndex = (short)curPage;
            m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
        }

        public void SendPlayerReadyStatus(bool bReady)
        {
            pNetMsgPlayerSendState gameMsg = new pNetMsgPlayerSendState();
            // Ready is sent as state 1 and not ready as state 2.
            gameMsg.playerState = (short)(bReady == true ? 1 : 2);
            m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
        }

        /// <summary>
        /// Only the host sends the start state (3); for other players the call does nothing.
        /// </summary>
        public void SendGameStart()
        {
            if (IsHost())
            {
                pNetMsgPlayerSendState gameMsg = new pNetMsgPlayerSendState();
                gameMsg.playerState = 3;
                m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
            }
        }

        /// <summary>
        /// The target seat is cast to byte before sending.
        /// </summary>
        public void SendChangeSeatRequest(int targetSeat)
        {
            pNetMsgChangeSeatRequest gameMsg = new pNetMsgChangeSeatRequest();
            gameMsg.targetSeat = (byte)targetSeat;
            m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
        }

        public void SendExitGameRoomRequest()
        {
            pNetMsgExitRoomRequest gameMsg = new pNetMsgExitRoomRequest();
            m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
        }

        /// <summary>
        /// Only the host sends the end state (7); for other players the call does nothing.
        /// </summary>
        public void SendGameEnd()
        {
            if (IsHost())
            {
                pNetMsgPlayerSendState gameMsg = new pNetMsgPlayerSendState();
                gameMsg.playerState = 7;
                m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
            }
        }

        /// <summary>
        /// Sends the chat login only while ChatServerLogined is false.
        /// </summary>
        public void SendChatServerLogin()
        {
            if (!ChatServerLogined)
            {
                pNetMsgChatServerLogin gameMsg = new pNetMsgChatServerLogin();
                gameMsg.userId = m_curLocalPlayer.GetPlayerId();
                m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_chatServerAddress);
            }
        }

        /// <summary>
        /// Looks up the player in the given seat of the current room and sends a kick request for
        /// that player id. An empty seat sends nothing.
        /// </summary>
        public void SendKickingRequest(int iSeat)
        {
            pNetMsgKickingRequest gameMsg = new pNetMsgKickingRequest();

            IPNetPlayer tmpPlayer = m_curLocalPlayer.gameRoom.GetPlayerBySeat(iSeat);
            if (tmpPlayer != null)
            {
                gameMsg.userId = tmpPlayer.GetPlayerId();
                m_netPeer.Send(gameMsg.ToBytes(), gameMsg.Length(), m_gameServerAddress);
            }
        }
    }
}

using System;
using System.Collections.Generic;

namespace PNet
{
    public interface IPNetPlayer
    {
        int GetPlayerId();
    }

    public class pNetPlayer : IPNetPlayer
    {
        protected int m_playerId;

        public pNetPlayer(int playerId)
        {
            m_playerId = playerId;
        }

        public int GetPlayerId()
        {
            return m_playerId;
        }
    }

    /// <summary>
    /// The room the local player is in: the custom data it is created with, a player per seat and
    /// the host's id.
    /// </summary>
    public class pNetGameRoom
    {
        object m_customData;
        Dictionary<int, IPNetPlayer> m_seats = new Dictionary<int, IPNetPlayer>();
        public int hostId;

        public object GetCustomDataValue() { return m_customData; }
        public void SetCustomDataValue(object value) { m_customData = value; }

        /// <summary>
        /// The player at a seat; null for an empty seat.
        /// </summary>
        public IPNetPlayer GetPlayerBySeat(int seat)
        {
            IPNetPlayer player;
            m_seats.TryGetValue(seat, out player);
            return player;
        }

        public void SetPlayerBySeat(int seat, IPNetPlayer player) { m_seats[seat] = player; }
    }

    /// <summary>
    /// The player on this device: currencies, bag, equipment, soldiers and the other stores the
    /// replies fill.
    /// </summary>
    public class pNetLocalPlayer : pNetPlayer
    {
        public byte[] SecurityKey;
        public pNetGameRoom gameRoom = new pNetGameRoom();

        int m_golds;
        int m_credits;
        int m_strength;
        int m_exp;
        int m_power;
        int m_starStoneId;
        List<ItemData> m_items = new List<ItemData>();
        List<UserEquipmentInfo> m_equipments = new List<UserEquipmentInfo>();
        List<SoldierBaseInfo> m_soldiers = new List<SoldierBaseInfo>();
        Dictionary<KeyValuePair<int, int>, int> m_limits = new Dictionary<KeyValuePair<int, int>, int>();
        List<int> m_levelRewards = new List<int>();
        Dictionary<int, UserInstanceInfo> m_instances = new Dictionary<int, UserInstanceInfo>();

        public pNetLocalPlayer() : base(0) { }

        public void SetPlayerId(int playerId) { m_playerId = playerId; }

        public string GetMacAddressLocal() { return IOSHelper.GetDeviceMacAddress(IOSHelper.MAC_TYPE.LOCAL); }
        public string GetMacAddressWifi() { return IOSHelper.GetDeviceMacAddress(IOSHelper.MAC_TYPE.WIFI); }

        // With bAdd false the amount replaces the held one; with true it is added.
        public int GetGolds() { return m_golds; }
        public void SetGolds(int value, bool bAdd) { m_golds = bAdd ? m_golds + value : value; }
        public int GetCredits() { return m_credits; }
        public void SetCredits(int value, bool bAdd) { m_credits = bAdd ? m_credits + value : value; }
        public int GetStrength() { return m_strength; }
        public void SetStrength(int value, bool bAdd) { m_strength = bAdd ? m_strength + value : value; }
        public int GetExp() { return m_exp; }
        public void SetExp(int value, bool bAdd) { m_exp = bAdd ? m_exp + value : value; }
        public int GetPower() { return m_power; }
        public void SetPower(int value) { m_power = value; }

        public int GetStarStoneId() { return m_starStoneId; }
        public void SetStarStoneId(int itemId) { m_starStoneId = itemId; }

        /// <summary>
        /// The item in a bag slot; an empty ItemData (itemId 0) for an empty slot.
        /// </summary>
        public ItemData GetUserItemByPosition(int pos)
        {
            return m_items.Find(item => item.itemPos == pos) ?? new ItemData();
        }

        /// <summary>
        /// The item with an id; an empty ItemData (itemId 0, count 0) when none is held.
        /// </summary>
        public ItemData GetUserItemById(int itemId)
        {
            return m_items.Find(item => item.itemId == itemId) ?? new ItemData();
        }

        /// <summary>
        /// Puts the item into its bag slot, replacing what the slot held.
        /// </summary>
        public void ModifyItemData(ItemData item)
        {
            m_items.RemoveAll(held => held.itemPos == item.itemPos);
            m_items.Add(item);
        }

        public List<UserEquipmentInfo> GetUserEquipments() { return m_equipments; }
        public void AddUserEquipment(UserEquipmentInfo equipment) { m_equipments.Add(equipment); }

        public List<SoldierBaseInfo> GetSoldiers() { return m_soldiers; }
        public void AddNewSoldier(SoldierBaseInfo soldier, bool bNew) { m_soldiers.Add(soldier); }

        public int GetPlayerLimitInfo(int limitType, int limitId)
        {
            int value;
            m_limits.TryGetValue(new KeyValuePair<int, int>(limitType, limitId), out value);
            return value;
        }

        public void ModifyPlayerLimitInfo(int limitType, int limitId, int curValue)
        {
            m_limits[new KeyValuePair<int, int>(limitType, limitId)] = curValue;
        }

        public List<int> GetLevelRewardList() { return m_levelRewards; }
        public void AddLevelRewardList(List<int> levelRewards) { m_levelRewards.AddRange(levelRewards); }

        public UserInstanceInfo GetUserInstanceInfo(int id)
        {
            UserInstanceInfo info;
            m_instances.TryGetValue(id, out info);
            return info;
        }

        public void ModifyUserInstanceInfo(UserInstanceInfo info) { m_instances[info.id] = info; }
    }
}

/*
 * Turns a received datagram into a typed reply. The constructor keeps the raw bytes and reads the
 * leading short as the message id. GetMessage then asks CreateRespone for an empty reply object of
 * that id and has it parse the bytes after the header. An id with no case yields null, so callers
 * must check the result before using it.
 */
using System;

namespace PNet
{
    /// <summary>
    /// A datagram received from a server: the message id header and the whole data.
    /// </summary>
    public class Packet
    {
        public short msgId;
        public byte[] data;

        public Packet(byte[] data)
        {
            this.data = data;
            // Reads the first two bytes in machine byte order. An array shorter than two bytes
            // makes BitConverter throw, so the constructor fails.
            this.msgId = BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// The reply object for the packet's msgId, filled from the bytes past the header; null
        /// for an id that is no reply.
        /// </summary>
        public static pNetMessage GetMessage(Packet pack)
        {
            pNetMessage msg = CreateRespone(pack.msgId);
            if (msg != null)
            {
                // The start index skips the two-byte id. data is passed whole, so every FromBytes
                // reads at absolute offsets counted from index 2.
                msg.FromBytes(pack.data, Tools.GetLength(ValueType.SHORT));
            }
            return msg;
        }

        /// <summary>
        /// Maps each reply id to a new, empty message object. A new reply type needs a case here,
        /// or its packets come back as null.
        /// </summary>
        static pNetMessage CreateRespone(short msgId)
        {
            switch (msgId)
            {
                case (short)PMessage.PNET_CSPROTO_MS_2_C_USER_LOGIN_INFO: return new pNetMsgUserLoginInfoRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_ERROR_CODE: return new pNetMsgErrorCodeRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_GAMESERVER_LOGIN: return new pNetMsgGameServerLoginRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_CHATSERVER_LOGIN: return new pNetMsgChatServerLoginRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_BUY_STAR_STONE: return new pNetMsgBuyStarStoneRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_DAMAGE_REWARD: return new pNetMsgGetDamageRewardRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_URL: return new pNetMsgURLRespones();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD_INFO: return new pNetMsgLevelRewardInfoRespones();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_LEVEL_REWARD: return new pNetMsgLevelRewardRespones();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_INFO: return new pNetMsgMapFramInfoRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_RESULT: return new pNetMsgMapFramResultRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_MAP_FARM_GET_REWARD: return new pNetMsgMapFramGetRewardRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_INFO: return new pNetMsgInstanceFramInfoRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_INSTANCE_FARM_RESULT: return new pNetMsgInstanceFramResultRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_GROW_BAG: return new pNetMsgUpgradeBagsRespone();
                // The only case matched by a literal rather than a PMessage constant. It must not
                // equal any other case label, or the switch will not compile.
                case 10067: return new pNetMsgGetUserBonusInfoRespone();
                case (short)PMessage.PNET_CSPROTO_Ms_2_C_USEITEM: return new pNetMsgUseItemRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_USE_SKILL_ITEM: return new pNetMsgUseScrollRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_BOX_OPERATE: return new pNetMsgUseBoxRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_SELLITEM: return new pNetMsgSellItemRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_QUICKBUY_ZENGZHI: return new pNetMsgQuickbuyZengZhiRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_HERO_INFO: return new pNetMsgHeroinfoRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_COMPOUND_CD: return new pNetMsgUpdateCompoundCDRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_SUBMIT_RECIPE: return new pNetMsgSubmitRecipeRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_COMPOUND: return new pNetMsgStartCompoundRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_MULTY_COMPOUND: return new pNetMsgStartMultyCompoundRespone();
                case (short)PMessage.PNET_CSPROTO_MS_2_C_RECIPE_TIME: return new pNetMsgGetUserRecipeRespone();
                // Unknown ids, including the ids of requests, fall through to here.
                default: return null;
            }
        }
    }
}

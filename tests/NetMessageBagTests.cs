/*
 * xUnit checks of the wire layouts of the bag, item, shop and hero messages. Request tests compare
 * ToBytes with the expected field sequence. Reply tests give the fields that follow the message id
 * and read each one back, so each argument list spells out one reply's wire order.
 */
using System;
using PNet;
using Xunit;

public class NetMessageBagTests
{
	[Fact]
	public void RequestsWriteTheirFieldsInWireOrder()
	{
		// Requests with no fields are just their two-byte id.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_GROW_BAG), new pNetMsgUpgradeBagsRequest().ToBytes());
		// The bonus info request uses id 10066 and its reply uses 10067, numbers that PMessage
		// does not name.
		Assert.Equal(Wire.Of((short)10066), new pNetMsgGetUserBonusInfoRequest().ToBytes());
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_HERO_INFO), new pNetMsgHeroinfoRequest().ToBytes());

		pNetMsgUseItemRequest use = new pNetMsgUseItemRequest { itemId = 7, itemPos = 3, itemQuantity = 2 };
		// The item id as an int, then position and quantity as shorts: 2 + 4 + 2 + 2 = 10 bytes.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_USEITEM, 7, (short)3, (short)2), use.ToBytes());
		pNetMsgUseScrollRequest scroll = new pNetMsgUseScrollRequest { itemId = 8, itemPos = 4, itemQuantity = 1 };
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_USE_SKILL_ITEM, 8, (short)4, (short)1), scroll.ToBytes());
		pNetMsgUseBoxRequest box = new pNetMsgUseBoxRequest { itemId = 9, itemPos = 5 };
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_BOX_OPERATE, 9, (short)5), box.ToBytes());
		// the count goes before the position
		pNetMsgSellItemRequest sell = new pNetMsgSellItemRequest { itemId = 10, itemPos = 6, itemDeltaCount = 4 };
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_SELLITEM, 10, 4, (short)6), sell.ToBytes());
		pNetMsgQuickbuyZengZhiRequest buy = new pNetMsgQuickbuyZengZhiRequest { shopId = 11, moneyType = 200 };
		// The money type goes out as a single byte after the int shop id.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_QUICKBUY_ZENGZHI, 11, (byte)200), buy.ToBytes());
	}

	[Fact]
	public void SortRequestSendsBagCurCountEntriesOnly()
	{
		// bagCurCount, not the array length, sets how many entries go out. The second entry is
		// left off, giving 2 + 2 + 4 × 4 = 20 bytes, and Length() must agree.
		pNetMsgSortBagsRequest sort = new pNetMsgSortBagsRequest { bagCurCount = 1 };
		sort.bagInfo = new ItemData[]
		{
			new ItemData { itemId = 5, itemCount = 6, itemPos = 7, itemExpireTime = 8 },
			new ItemData { itemId = 99 },
		};
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_ORGANIZE_BAG, (short)1, 5, 6, 7, 8u), sort.ToBytes());
		Assert.Equal(sort.ToBytes().Length, sort.Length());
	}

	[Fact]
	public void RepliesReadTheirFields()
	{
		// Capacity as an int, credit type as a byte, credits as an int and position as a short.
		pNetMsgUpgradeBagsRespone grow = Wire.Parse<pNetMsgUpgradeBagsRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_GROW_BAG, 40, (byte)2, 150, (short)12);
		Assert.Equal((40, 2, 150, 12), (grow.bagCapacity, (int)grow.creditType, grow.credits, (int)grow.postion));

		// After the id, position and quantity comes a short count of 1 and one effect entry made
		// of two shorts and two ints.
		pNetMsgUseItemRespone use = Wire.Parse<pNetMsgUseItemRespone>(
			PMessage.PNET_CSPROTO_Ms_2_C_USEITEM, 7, (short)3, (short)2, (short)1, (short)4, (short)5, 60, 70);
		Assert.Equal((7, 3, 2, 1), (use.itemId, (int)use.itemPos, (int)use.itemQuantity, use.itemData.Length));
		Assert.Equal((4, 5, 60, 70), ((int)use.itemData[0].main_type, (int)use.itemData[0].sub_type, use.itemData[0].values, use.itemData[0].values_ex));

		pNetMsgGetUserBonusInfoRespone bonus = Wire.Parse<pNetMsgGetUserBonusInfoRespone>(
			(short)10067, (short)1, (short)1, (short)2, 3, 4);
		Assert.Equal((1, 2, 3, 4), ((int)bonus.itemData[0].main_type, (int)bonus.itemData[0].sub_type, bonus.itemData[0].values, bonus.itemData[0].values_ex));

		// effect count from a short; an effect type byte reads 0-255
		pNetMsgUseScrollRespone scroll = Wire.Parse<pNetMsgUseScrollRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_USE_SKILL_ITEM, 8, (short)4, (short)1, (short)2, (byte)200, -5, (byte)1, 6);
		// Each effect is a type byte followed by an int value.
		Assert.Equal(new[] { 200, 1 }, scroll.effectType);
		Assert.Equal(new[] { -5, 6 }, scroll.effectValue);

		// A count of 2, then each item as id, count, position short, expire uint and type byte, 15
		// bytes apiece.
		pNetMsgUseBoxRespone box = Wire.Parse<pNetMsgUseBoxRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_BOX_OPERATE, 9, (short)5, (short)2,
			21, 1, (short)3, 100u, (byte)4, 22, 2, (short)6, 0u, (byte)250);
		Assert.Equal(2, box.itemData.Count);
		Assert.Equal((21, 1, 3, 100u, 4), (box.itemData[0].itemId, box.itemData[0].itemCount, box.itemData[0].itemPos, box.itemData[0].itemExpireTime, box.itemData[0].itemType));
		Assert.Equal((22, 6, 250), (box.itemData[1].itemId, box.itemData[1].itemPos, box.itemData[1].itemType));

		// Reply order: item id, quantity, position short, then gold delta as an int.
		pNetMsgSellItemRespone sell = Wire.Parse<pNetMsgSellItemRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_SELLITEM, 10, 4, (short)6, 300);
		Assert.Equal((10, 4, 6, 300), (sell.itemId, sell.itemQuantity, (int)sell.itemPos, sell.goldsDelta));

		pNetMsgQuickbuyZengZhiRespone quick = Wire.Parse<pNetMsgQuickbuyZengZhiRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_QUICKBUY_ZENGZHI, (byte)1, -50, (short)1, (short)2, (short)3, 4, 5);
		Assert.Equal((1, -50, 1, 4), ((int)quick.moneyType, quick.moneyDetla, quick.itemData.Length, quick.itemData[0].values));
	}

	[Fact]
	public void NegativeCountsThrowWhereNothingClampsThem()
	{
		// A negative count makes these replies raise OverflowException, as creating an array with
		// a negative length does; -1 and -2 both do.
		Assert.Throws<OverflowException>(() => Wire.Parse<pNetMsgGetUserBonusInfoRespone>((short)10067, (short)-1));
		Assert.Throws<OverflowException>(() => Wire.Parse<pNetMsgUseItemRespone>(
			PMessage.PNET_CSPROTO_Ms_2_C_USEITEM, 7, (short)3, (short)2, (short)-1));
		Assert.Throws<OverflowException>(() => Wire.Parse<pNetMsgQuickbuyZengZhiRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_QUICKBUY_ZENGZHI, (byte)1, 0, (short)-2));
	}

	[Fact]
	public void HeroInfoSpreadsFlagBitsHighestFirstAndReadsTheFixedWidthName()
	{
		int name = (int)Tools.NameLength.NAME_LENGTH;
		// The flag bytes spread highest bit first: 0b10000001 gives 1,0,0,0,0,0,0,1 and 0b01100000
		// gives 0,1,1,0,0,0,0,0. The name fills a 32-byte field. Three skill ids and three item
		// ids follow it, matching the two MY_BATTLE_CONF_LENGTH values of 3.
		pNetMsgHeroinfoRespone hero = Wire.Parse<pNetMsgHeroinfoRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_HERO_INFO, 1, 2, 3, 4, 500, 600, (byte)0b10000001, (byte)0b01100000,
			7, 8, 9, 10, ("conf", name), 31, 32, 33, 41, 42, 43);
		Assert.Equal((1, 2, 3, 4, 500, 600), (hero.slotAvatar, hero.slotJewelry, hero.slotTank, hero.slotFabao, hero.score_s, hero.score_m));
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 1 }, hero.last_won_s);
		Assert.Equal(new[] { 0, 1, 1, 0, 0, 0, 0, 0 }, hero.last_won_m);
		Assert.Equal((7, 8, 9, 10), (hero.won_s, hero.won_m, hero.lose_s, hero.lost_m));
		Assert.Equal("conf", hero.battleConfName);
		Assert.Equal(new[] { 31, 32, 33 }, hero.battleJinengIds);
		Assert.Equal(new[] { 41, 42, 43 }, hero.battleItemIds);
	}
}

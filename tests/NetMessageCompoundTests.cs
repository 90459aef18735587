/*
 * xUnit checks of the wire layouts of the recipe and compound messages. They cover how requests
 * count and order their lists, how replies read items, totals and counted lists, and that negative
 * counts in these replies give empty lists.
 */
using System.Collections.Generic;
using PNet;
using Xunit;

public class NetMessageCompoundTests
{
	/// <summary>
	/// Builds a material entry from position, id and count, the order the wire carries them in.
	/// </summary>
	static material_info M(int pos, int id, int count)
	{
		return new material_info { item_postion = pos, item_id = id, item_count = count };
	}

	[Fact]
	public void SubmitRecipesSendsThePairsOfTheShorterList()
	{
		pNetMsgSubmitRecipeRequest submit = new pNetMsgSubmitRecipeRequest();
		submit.lstRecipe_id.AddRange(new[] { 1, 2, 3 });
		submit.lstItem_id.AddRange(new[] { 11, 12 });
		// Three recipe ids and two item ids send a count of 2 and the pairs interleaved; recipe 3
		// has no partner and is left out.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_SUBMIT_RECIPES, (short)2, 1, 11, 2, 12), submit.ToBytes());
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_RECIPE_TIME), new pNetMsgGetUserRecipeRequest().ToBytes());
	}

	[Fact]
	public void CompoundRequestsCountTheListsAndSendBoughtPropsWithoutPosition()
	{
		pNetMsgStartCompoundRequest one = new pNetMsgStartCompoundRequest { result_item_id = 500 };
		one.lst_material_info.AddRange(new[] { M(1, 2, 3), M(4, 5, 6) });
		one.lst_exist_daoju_info.Add(M(7, 8, 9));
		one.lst_buy_daoju_info.Add(M(99, 10, 11));
		// The result id comes first, then each list with a short count in front. Materials and
		// held items go out as position, id and count; bought items go out as id and count only,
		// so position 99 never appears.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_COMPOUND, 500,
			(short)2, 1, 2, 3, 4, 5, 6, (short)1, 7, 8, 9, (short)1, 10, 11), one.ToBytes());
		// 4 for the result id, 2 + 24 for materials, 2 + 12 for held items and 2 + 8 for bought
		// items make 54 after the 2-byte header.
		Assert.Equal(2 + 54, one.Length());

		pNetMsgStartMultyCompoundRequest many = new pNetMsgStartMultyCompoundRequest { item_id = 600, item_count = 12 };
		many.lst_material_info.Add(M(1, 2, 3));
		many.lst_buy_daoju_info.AddRange(new[] { M(99, 4, 5), M(99, 6, 7) });
		// An empty held-item list still writes its count of 0.
		Assert.Equal(Wire.Of(PMessage.PNET_CSPROTO_C_2_S_MULTY_COMPOUND, 600, 12,
			(short)1, 1, 2, 3, (short)0, (short)2, 4, 5, 6, 7), many.ToBytes());
	}

	[Fact]
	public void RepliesReadItemsTotalsAndLists()
	{
		// After a leading byte, the item reads as position, id, count, type, cd time and expire
		// time, followed by delete position, deleted id and pending time.
		pNetMsgUpdateCompoundCDRespone cd = Wire.Parse<pNetMsgUpdateCompoundCDRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_COMPOUND_CD, (byte)0, 1, 2, 3, 4, 5u, 6u, 7, 8, 9u);
		Assert.Equal((1, 2, 3, 4, 5u, 6u), (cd.item_data.itemPos, cd.item_data.itemId, cd.item_data.itemCount, cd.item_data.itemType, cd.item_data.cd_time, cd.item_data.itemExpireTime));
		Assert.Equal((7, 8, 9u), (cd.delete_pos, cd.delete_item_id, cd.pending_time));

		// the result is not on the wire: the count comes first
		pNetMsgSubmitRecipeRespone submitted = Wire.Parse<pNetMsgSubmitRecipeRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_SUBMIT_RECIPE, (short)2, 41, 42);
		Assert.Equal(new List<int> { 41, 42 }, submitted.recipe_ids);

		// Result byte, item, gold, credit, energy, recipe id and compound count come first, then
		// the counted material and held lists. Reply entries keep their position, unlike bought
		// items in the request.
		pNetMsgStartCompoundRespone one = Wire.Parse<pNetMsgStartCompoundRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_COMPOUND, (byte)1, 1, 2, 3, 4, 5u, 6u, 100, 200, 300, 77, 2,
			(short)1, 7, 8, 9, (short)1, 10, 11, 12);
		Assert.Equal((1, 2, 100, 200, 300, 77, 2), ((int)one.result, one.item_data.itemId, one.gold, one.credit, one.energy, one.recipe_id, one.compound_count));
		Assert.Equal(M(7, 8, 9), one.arr_material_info[0]);
		Assert.Equal(M(10, 11, 12), one.arr_daoju_info[0]);

		// The item list is counted too, with one ItemData per entry, and a count of 0 gives an
		// empty held list.
		pNetMsgStartMultyCompoundRespone many = Wire.Parse<pNetMsgStartMultyCompoundRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_MULTY_COMPOUND, (byte)0, 100, 200, 300, 77, 3,
			(short)1, 1, 2, 3, 4, 5u, 6u, (short)1, 7, 8, 9, (short)0);
		Assert.Equal((300, 3), (many.energy, many.compound_count));
		Assert.Equal((1, 2, 3, 4, 5u, 6u), (many.item_list[0].itemPos, many.item_list[0].itemId, many.item_list[0].itemCount, many.item_list[0].itemType, many.item_list[0].cd_time, many.item_list[0].itemExpireTime));
		Assert.Equal(new[] { M(7, 8, 9) }, many.arr_material_info);
		Assert.Empty(many.arr_daoju_info);

		// A count of 2, then recipe id and compound times for each entry.
		pNetMsgGetUserRecipeRespone recipes = Wire.Parse<pNetMsgGetUserRecipeRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_RECIPE_TIME, (short)2, 41, 3, 42, 4);
		Assert.Equal((42, 4), (recipes.arr_RecipeData[1].recipe_id, recipes.arr_RecipeData[1].compound_times));
	}

	[Fact]
	public void NegativeListCountsGiveEmptyLists()
	{
		// Unlike the bag replies, negative counts here, -1 and -3, give empty lists instead of an
		// exception.
		pNetMsgStartCompoundRespone one = Wire.Parse<pNetMsgStartCompoundRespone>(
			PMessage.PNET_CSPROTO_MS_2_C_COMPOUND, (byte)0, 0, 0, 0, 0, 0u, 0u, 0, 0, 0, 0, 0, (short)-1, (short)-3);
		Assert.Empty(one.arr_material_info);
		Assert.Empty(one.arr_daoju_info);
		Assert.Empty(Wire.Parse<pNetMsgGetUserRecipeRespone>(PMessage.PNET_CSPROTO_MS_2_C_RECIPE_TIME, (short)-1).arr_RecipeData);
		Assert.Empty(Wire.Parse<pNetMsgSubmitRecipeRespone>(PMessage.PNET_CSPROTO_MS_2_C_SUBMIT_RECIPE, (short)-1).recipe_ids);
	}
}

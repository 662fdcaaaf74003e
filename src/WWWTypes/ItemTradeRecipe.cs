/*
 * Data-only trade recipe with destination, alternative and two source triples of type, ID and
 * amount, plus a DateTime period, a limit and total and monthly counters.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// アイテム交換レシピ
	/// </summary>
	public class ItemTradeRecipe
	{
		public int id;
		public int limitedFlag;
		public int dstType;
		public int dstId;
		public int dstAmount;
		public int altType;
		public int altId;
		public int altAmount;
		public int srcType1;
		public int srcId1;
		public int srcAmount1;
		public int srcType2;
		public int srcId2;
		public int srcAmount2;
		public DateTime startAt;
		public DateTime endAt;
		public int limitCount;
		public int resetFlag;
		public int totalTradeCount;
		public int monthlyTradeCount;
	}
}

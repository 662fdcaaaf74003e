/*
 * Records one enemy's drops as item-ID and count pairs plus the treasure-box look; BattleUtility
 * fills it before battle and BattleResult collects it.
 */
using System.Collections.Generic;

namespace Star
{
	// 敵1体が落とすアイテム.
	[System.Serializable]
	public class BattleDropItem
	{
		[System.Serializable]
		public class DropData
		{
			public int ID;
			public int Num;

			public DropData(int id, int num)
			{
				ID = id;
				Num = num;
			}
		}

		public List<DropData> Datas = new List<DropData>();
		// 宝箱の見た目(0..2). 落とすアイテムの最大レア度で決まる.
		public int BoxIdx;

		public bool IsDrop()
		{
			return Datas != null && Datas.Count > 0;
		}

		public int GetDropDataNum()
		{
			return Datas != null ? Datas.Count : 0;
		}

		public DropData GetDropDataAt(int index)
		{
			// There is no bounds check, so the index must stay below GetDropDataNum().
			return Datas[index];
		}

		public int GetTreasureBoxIndex()
		{
			return BoxIdx;
		}
	}
}

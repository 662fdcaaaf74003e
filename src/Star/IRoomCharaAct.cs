/*
 * Default character action: update returns false, cancel returns true, and a move cost is reported
 * when the path grid's cost at the character's block is not 1.
 */
using UnityEngine;

namespace Star
{
	public class IRoomCharaAct
	{
		public IRoomCharaAct()
		{
		}

		public virtual bool UpdateMode(RoomObjectCtrlChara hbase)
		{
			return false;
		}
		public virtual bool IsMoveCost(RoomObjectCtrlChara hbase)
		{
			bool	ret = false;
			if(hbase.GetAStar().GetCost(hbase.BlockData.Pos) != 1)
			{
				ret = true;
			}

			return ret;
		}
		public virtual bool	CancelMode(RoomObjectCtrlChara pbase, bool fover = false)
		{
			return true;
		}
	}
}

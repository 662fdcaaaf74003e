/*
 * Handle action telling a town object to move to a position, along with a manage ID and a layer
 * ID.
 */
using UnityEngine;

namespace Star
{
	public class TownHandleActionMovePos : ITownHandleAction
	{
		public Vector3 m_MovePos;
		public long m_ManageID;
		public int m_LayerID;

		public TownHandleActionMovePos(Vector3 fpos, long fmanageid, int flayerid)
		{
			m_Type = eTownEventAct.MovePos;
			m_MovePos = fpos;
			m_ManageID = fmanageid;
			m_LayerID = flayerid;
		}
	}
}

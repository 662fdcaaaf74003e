/*
 * Two components for room scene objects: RoomHitObject stores the grid cell and category ID of a
 * hit object, set together through SetGridInfo, and RoomHitConnect holds a link to a room object
 * controller.
 */
using UnityEngine;

namespace Star{
	//=============================================================================
	/**
	 * ヒットチェック用オブジェクト(コリジョン)
	 */
	//=============================================================================
	public class RoomHitObject : MonoBehaviour
	{
		//-------------------------------------------------------------
		//	マップ情報
		public int				m_GridX;
		public int				m_GridY;
		public int				m_CategoryID;			//	登録してあるCategory ID

		//-------------------------------------------------------------
		//	Gridの保存
		public void SetGridInfo(int fpointx, int fpointy, int fcategoryid)
		{
			// All three values are overwritten together on each call.
			m_GridX = fpointx;
			m_GridY = fpointy;
			m_CategoryID = fcategoryid;
		}
	}

	//=============================================================================
	/**
	 * ヒットの上層コピーを赤扱い
	 */
	//=============================================================================
	public class RoomHitConnect : MonoBehaviour
	{
		public	IRoomObjectControll		m_Link;
	}
}

/*
 * One build point node in the town's build tree, holding its scene object, its package, its point
 * ID and the building linked to it.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 建物を置けるポイント一つ(ビルドツリーの節)
	/// </summary>
	public class TownBuildLinkPoint
	{
		public GameObject m_Object;
		public TownBuildPakage m_Pakage;
		/// <summary>
		/// Build point ID; TownBuildTree finds nodes by comparing against this value.
		/// </summary>
		public int m_AccessID;
		/// <summary>
		/// Manage ID of the building on this point; -1 means there is none, and searches by manage
		/// ID never match -1.
		/// </summary>
		public long m_AccessMngID = -1;
		private eBuildPointCategory m_Category;
		private bool m_Building;

		public TownBuildLinkPoint(eBuildPointCategory fcategory)
		{
			m_Category = fcategory;
		}

		public eBuildPointCategory GetCategory()
		{
			return m_Category;
		}

		public int GetAccessID()
		{
			return m_AccessID;
		}

		public void ChangeManageID(long fmanageid)
		{
			m_AccessMngID = fmanageid;
		}

		public void SetBuilding(bool fbuild)
		{
			m_Building = fbuild;
		}

		public bool IsBuilding()
		{
			return m_Building;
		}
	}
}

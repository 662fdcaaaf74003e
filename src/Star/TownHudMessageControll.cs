/*
 * Keeps only the newest HUD bubble running. Taking a new object from the resource cache cancels
 * the previous bubble's voice and wait. Releasing the tracked object clears the reference before
 * the object goes back to the cache.
 */
using UnityEngine;

namespace Star
{
	public class TownHudMessageControll
	{
		GameObject m_PriFirstHud;

		public TownHudMessageControll()
		{
		}

		public GameObject GetHudObject(TownResourceObjectData pobjmng, int fobjid)
		{
			GameObject zhudobj = pobjmng.GetNextObjectInCache(fobjid);
			if (m_PriFirstHud != null)
			{
				TownCharaHud zhud = m_PriFirstHud.GetComponentInChildren<TownCharaHud>();
				if (zhud != null)
				{
					zhud.CancelPlay();
				}
			}
			m_PriFirstHud = zhudobj;
			return zhudobj;
		}

		public void ReleaseHudObject(TownResourceObjectData pobjmng, GameObject pobj)
		{
			if (m_PriFirstHud == pobj)
			{
				m_PriFirstHud = null;
			}

			pobjmng.FreeObjectInCache(pobj);
		}
	}
}

/*
 * Owns the list of character handlers walking in the town, one per manage ID. Characters are added
 * at most once, removed on request and rebound to their buildings on refresh. CallbackCharaState
 * maps build-up notifications onto add and delete. Every handler object is parented under the
 * builder's transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 町に出ているキャラ(TownObjHandleChara)の管理
	/// </summary>
	public class TownCharaManager
	{
		private TownBuilder m_Builder;
		private List<TownObjHandleChara> m_CharaList = new List<TownObjHandleChara>();

		public TownCharaManager(TownBuilder pbuilder)
		{
			m_Builder = pbuilder;
		}

		/// <summary>キャラを町に出す. 居場所の建物へは準備(PrepareMain)で向かう</summary>
		public void AddCharacter(long fmanageid, bool fbind, bool fdebug)
		{
			// A manage ID that is already listed is ignored, so repeated Add notifications create
			// only one character.
			if (GetChara(fmanageid) != null)
			{
				return;
			}
			GameObject pobj = new GameObject("TownChara_" + fmanageid);
			pobj.transform.SetParent(m_Builder.transform, false);
			// The handler created for the Chara category is cast to TownObjHandleChara before it
			// is set up.
			TownObjHandleChara phandle = (TownObjHandleChara)ITownObjectHandler.CreateHandler(pobj, TownUtility.eResCategory.Chara, m_Builder);
			phandle.SetUpChara(fmanageid);
			m_CharaList.Add(phandle);
		}

		public void DeleteCharacter(long fmanageid)
		{
			TownObjHandleChara phandle = GetChara(fmanageid);
			if (phandle != null)
			{
				// The handler is removed from the list before DestroyRequest, so later lookups no
				// longer find it.
				m_CharaList.Remove(phandle);
				phandle.DestroyRequest();
			}
		}

		private TownObjHandleChara GetChara(long fmanageid)
		{
			for (int i = 0; i < m_CharaList.Count; i++)
			{
				// Null entries, such as destroyed Unity objects, are skipped.
				if (m_CharaList[i] != null && m_CharaList[i].GetManageID() == fmanageid)
				{
					return m_CharaList[i];
				}
			}
			return null;
		}

		public void CallbackCharaState(eCharaBuildUp ftype, long fmanageid, int froomid)
		{
			switch (ftype)
			{
			case eCharaBuildUp.Add:
				AddCharacter(fmanageid, true, false);
				break;
			case eCharaBuildUp.Del:
				DeleteCharacter(fmanageid);
				break;
			case eCharaBuildUp.ChangeRoom:
				// A room change needs no action here.
				break;
			}
		}

		/// <summary>キャラを今の居場所の建物に並べ直す</summary>
		public void RefreshBindPos()
		{
			// Null entries are dropped first so that BindBuildPoint is never called on destroyed
			// handlers.
			m_CharaList.RemoveAll(c => c == null);
			for (int i = 0; i < m_CharaList.Count; i++)
			{
				m_CharaList[i].BindBuildPoint();
			}
		}

		public void Release()
		{
			for (int i = 0; i < m_CharaList.Count; i++)
			{
				if (m_CharaList[i] != null)
				{
					// Release destroys each handler at once with Destroy, unlike DeleteCharacter,
					// which only requests destruction.
					m_CharaList[i].Destroy();
				}
			}
			m_CharaList.Clear();
			m_Builder = null;
		}
	}
}

/*
 * Keeps the characters bound to one building and lays them out in a centered row above it.
 * Binding, unbinding and SetLinkBindKey all rerun CalcCharaPopIconPos, which sends each character
 * a move event. BackLinkCut hands everyone over to a return event under a sync key and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 建物一つに居るキャラの並び. 建物の上に横一列に並べる
	/// </summary>
	public class BindTownCharaMap
	{
		private const float CHARA_SPACE = 0.5f;

		public long m_ManageID;
		private TownBuilder m_Builder;
		private List<ITownObjectHandler> m_CharaList = new List<ITownObjectHandler>();
		private Transform m_LinkTrs;
		private int m_LayerID;
		private float m_MakerPos;
		private bool m_ViewActive = true;

		public BindTownCharaMap(long fmanageid, TownBuilder pbuilder)
		{
			m_ManageID = fmanageid;
			m_Builder = pbuilder;
		}

		public void ChangeManageID(long fmanageid)
		{
			m_ManageID = fmanageid;
		}

		public void SetLinkBindKey(Transform plink, int flayerid, float fmakerpos)
		{
			m_LinkTrs = plink;
			m_LayerID = flayerid;
			m_MakerPos = fmakerpos;
			CalcCharaPopIconPos(m_ManageID, flayerid, fmakerpos);
		}

		public void BindGameObject(ITownObjectHandler pchara)
		{
			// A character that is already bound is not added twice, but its visibility and layout
			// are still refreshed.
			if (!m_CharaList.Contains(pchara))
			{
				m_CharaList.Add(pchara);
			}
			pchara.SetEnableRender(m_ViewActive);
			CalcCharaPopIconPos(m_ManageID, m_LayerID, m_MakerPos);
		}

		public void ReBindGameObject(ITownObjectHandler pchara)
		{
			m_CharaList.Remove(pchara);
			CalcCharaPopIconPos(m_ManageID, m_LayerID, m_MakerPos);
		}

		/// <summary>キャラを建物の上に並べ直す</summary>
		public void CalcCharaPopIconPos(long fmanageid, int flayerid, float fmakerpos)
		{
			m_LayerID = flayerid;
			m_MakerPos = fmakerpos;
			// Until SetLinkBindKey supplies a transform nothing is placed; characters bound
			// earlier are placed once it is set.
			if (m_LinkTrs == null)
			{
				return;
			}
			int num = m_CharaList.Count;
			for (int i = 0; i < num; i++)
			{
				Vector3 pos = m_LinkTrs.position;
				// Centers the row: with 3 characters, the offsets are -0.5, 0 and +0.5.
				pos.x += (i - (num - 1) * 0.5f) * CHARA_SPACE;
				pos.y += fmakerpos;
				m_CharaList[i].RecvEvent(new TownHandleActionMovePos(pos, fmanageid, flayerid));
			}
		}

		/// <summary>後から並ぶキャラにも同じ表示を (町のモードは街に入った時に一度だけ届く)</summary>
		public void SetViewActive(bool factive)
		{
			m_ViewActive = factive;
			for (int i = 0; i < m_CharaList.Count; i++)
			{
				m_CharaList[i].SetEnableRender(factive);
			}
		}

		/// <summary>
		/// 建物からキャラを切り離す. 同期キーが立つとキャラは戻る(TownEventActBackCharaBind). 誰も居なければ待たない
		/// </summary>
		public int BackLinkCut(TownBuilder pbuilder, long fmanageid, int flayerid, int fsynckey = -1)
		{
			if (m_CharaList.Count == 0)
			{
				// With no one to move, the incoming key is returned unchanged and no event is
				// queued.
				return fsynckey;
			}
			int synckey = pbuilder.CreateSyncKey(fsynckey);
			TownEventActBackCharaBind pevent = new TownEventActBackCharaBind(fmanageid, synckey);
			for (int i = 0; i < m_CharaList.Count; i++)
			{
				m_CharaList[i].RecvEvent(new TownHandleActionLinkCut(flayerid));
				pevent.AddChara(m_CharaList[i]);
			}
			// The list is cleared after the event has taken every character.
			m_CharaList.Clear();
			pbuilder.EventRequest(pevent);
			return synckey;
		}
	}
}

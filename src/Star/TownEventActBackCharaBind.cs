/*
 * Event command that waits for its sync key on the builder and then sends a Rebind action to each
 * collected character handler. CalcRequest returns true while it is still waiting. Once the key is
 * active, it deletes the key, passes one shared action object to all handlers, and clears m_Enable
 * so the queue's Flush drops it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	public class TownEventActBackCharaBind : ITownEventCommand
	{	//キャラ一覧で開いたときのバインド関係の同期を取る
		
		public long m_LinkManageID;
		public List<ITownObjectHandler> m_LinkChara;
		public int m_SyncUID;

		public TownEventActBackCharaBind(long fmanageid, int fsyncuid)
		{
			m_Type = eTownRequest.BackCharaBind;
			m_LinkManageID = fmanageid;
			m_SyncUID = fsyncuid;
			m_Enable = true;
			m_LinkChara = new List<ITownObjectHandler>();
		}

		public void AddChara(ITownObjectHandler pchara)
		{
			m_LinkChara.Add(pchara);
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			if (pbuilder.IsActiveSyncKey(m_SyncUID))
			{
				pbuilder.DelSyncKey(m_SyncUID);
				int zi;
				ITownHandleAction zfunc = ITownHandleAction.CreateAction(eTownEventAct.Rebind);
				for (zi = 0; zi < m_LinkChara.Count; zi++)
				{
					m_LinkChara[zi].RecvEvent(zfunc);
				}
				m_Enable = false;
			}
			return m_Enable;
		}
	}
}

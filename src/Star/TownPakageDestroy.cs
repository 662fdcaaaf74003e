/*
 * Event command that waits until the link point's package component is disabled, then destroys
 * that component and ends itself. A null node ends it at once.
 */
using UnityEngine;

namespace Star
{
	public class TownPakageDestroy : ITownEventCommand
	{
		TownBuildLinkPoint m_Node; //パーツを収められている場所

		public TownPakageDestroy(TownBuildLinkPoint pnode)
		{
			m_Node = pnode;
			m_Enable = true;
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			if (m_Node != null)
			{
				//パーツの処理が終了したらオブジェクトを破壊
				if (!m_Node.m_Pakage.enabled)
				{
					Object.Destroy(m_Node.m_Pakage);
					m_Enable = false;
					m_Node = null;
				}
			}
			else
			{
				m_Enable = false;
			}

			return m_Enable;
		}
	}
}

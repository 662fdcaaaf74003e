/*
 * PartsUpdate only returns m_Active unchanged and does no other work.
 */
using UnityEngine;

namespace Star
{
	//------------------------------------------------------
	// プレファブのロード終了まで待機
	//------------------------------------------------------
	public class TownPartsPreModelLoad : ITownPartsAction
	{
		/// <summary>
		/// 更新
		/// </summary>
		public override bool PartsUpdate()
		{
			return m_Active;
		}
	}
}

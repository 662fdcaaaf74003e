using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 拠点施設アイコン 外枠付き
	/// </summary>
	public class TownObjectIconWithFrame : MonoBehaviour
	{
		[SerializeField]	
		private TownObjectIcon m_Icon; // 拠点施設アイコン

		/// <summary>
		/// 施設IDにより情報を書き換える
		/// </summary>
		public void Apply(int townObjectID, int lv = 1)
		{
			// Both values are forwarded; the level defaults are decided by TownObjectIcon.
			m_Icon.Apply(townObjectID, lv);
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public void Destroy()
		{
			// Guards against an unassigned serialized icon.
			if (m_Icon != null)
			{
				m_Icon.Destroy();
			}
		}
	}
}

using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// マスターオーブアイコン 外枠付き
	/// </summary>
	public class OrbIconWithFrame : MonoBehaviour
	{
		[SerializeField]	
		private OrbIcon m_Icon; // マスタオーブアイコン

		/// <summary>
		/// 指定オーブIDにより情報を書き換える
		/// </summary>
		public void Apply(int orbID)
		{
			// Forwards unchanged, so -1 clears the framed icon too.
			m_Icon.Apply(orbID);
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

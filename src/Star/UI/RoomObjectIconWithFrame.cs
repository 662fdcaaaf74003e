using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 家具アイコン 外枠付き
	/// </summary>
	public class RoomObjectIconWithFrame : MonoBehaviour
	{
		[SerializeField]	
		private RoomObjectIcon m_Icon;

		/// <summary>
		/// 家具IDにより情報を書き換える
		/// </summary>
		public void Apply(eRoomObjectCategory category, int roomObjectID)
		{
			// Category and ID are passed straight through; -1 as the ID clears the icon.
			m_Icon.Apply(category, roomObjectID);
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

/*
 * Shows the friendship level as a number and passes level, experience and exp table ID on to the
 * gauge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	/// <summary>
	/// 親密度のレベルとゲージ.
	/// </summary>
	public class SelectedCharaInfoFriendship : MonoBehaviour
	{
		[SerializeField]
		private Text m_FriendshipLv;

		[SerializeField]
		private FriendshipGauge m_Gauge;

		public void Setup()
		{
		}

		public void Destroy()
		{
		}

		public void SetFriendship(int friendship, long exp, sbyte expTableID)
		{
			m_FriendshipLv.text = friendship.ToString();
			m_Gauge.Apply(friendship, exp, expTableID);
		}

		public void SetFriendship(EquipWeaponCharacterDataController cdc)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// The exp table ID comes from the named-list database, looked up by the character's
			// named type, not from the character controller.
			SetFriendship(cdc.GetFriendship(), cdc.GetFriendshipExp(), dbMng.NamedListDB.GetParam(cdc.GetCharaNamedType()).m_FriendshipTableID);
		}
	}
}

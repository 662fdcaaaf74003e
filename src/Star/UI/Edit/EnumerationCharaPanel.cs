/*
 * Holds the logic of one character panel in an enumeration panel, kept apart from its
 * MonoBehaviour. The owner hands in a shared instance once. Each Apply then stores the given party
 * member there and, when an info panel is present, marks it fully dirty and redraws it for that
 * member.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 列挙パネル内のキャラパネル1枚の処理部.
	/// </summary>
	public class EnumerationCharaPanel
	{
		/// <summary>
		/// パネル本体と共有するパラメータ.
		/// </summary>
		public class SharedInstance
		{
			public MonoBehaviour parent;
			public EditAdditiveSceneCharacterInformationPanel m_CharaInfo;
			public EquipWeaponPartyMemberController partyMemberController;
		}

		protected SharedInstance m_SharedIntance;

		public void SetSharedIntance(SharedInstance arg)
		{
			m_SharedIntance = arg;
		}

		public void Apply(EquipWeaponPartyMemberController partyMemberController)
		{
			ApplyProcess(partyMemberController);
		}

		protected virtual void ApplyProcess(EquipWeaponPartyMemberController partyMemberController)
		{
			// SetSharedIntance must have been called first, because the shared instance is null
			// until then.
			m_SharedIntance.partyMemberController = partyMemberController;

			EditAdditiveSceneCharacterInformationPanel info = m_SharedIntance.m_CharaInfo;
			if (info != null)
			{
				info.OnDirtyResource();
				info.OnDirtyParameter();
				info.Apply(partyMemberController);
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// 行動順フレーム(キャラ).
	public class BattleOrderFrame : BattleOrderFrameBase
	{
		[SerializeField]
		private OrderIcon m_OrderIcon = null;
		// 敵の参加位置(A,B,C).
		[SerializeField]
		private Text m_TypeText = null;
		[SerializeField]
		private GameObject m_TargetCursor = null;
		[SerializeField]
		private GameObject m_StunIcon = null;
		// 状態異常アイコンの表示先.
		[SerializeField]
		private BuffIcon m_AbnormalIcon = null;

		public CharacterHandler CharaHandler { get; set; }

		public override bool IsChara() { return true; }

		public void Setup(StateIconOwner stateIconOwner)
		{
			base.Setup();
			m_AbnormalIcon.SetStateIconOwner(stateIconOwner);
			m_AbnormalIcon.Setup();
			SetTargetCursor(false);
			SetStunIcon(false);
		}

		public void ApplyPL(int charaID)
		{
			m_OrderIcon.ApplyPL(charaID);
			m_IsPlayer = true;
			SetCurrent(false);
		}

		public void ApplyEN(int resourceID)
		{
			m_OrderIcon.ApplyEN(resourceID);
			m_IsPlayer = false;
			SetCurrent(false);
		}

		public void SetType(BattleDefine.eJoinMember join)
		{
			if (join == BattleDefine.eJoinMember.None)
			{
				m_TypeText.text = string.Empty;
				return;
			}
			m_TypeText.text = ((char)('A' + (int)join)).ToString();
		}

		public void SetTargetCursor(bool flg)
		{
			m_TargetCursor.SetActive(flg);
		}

		public void SetStunIcon(bool flg)
		{
			m_StunIcon.SetActive(flg);
		}

		// eStateAbnormal 順のフラグ.
		public void SetAbnormal(bool[] flags)
		{
			for (int i = 0; i < flags.Length; i++)
			{
				m_AbnormalIcon.SetIcon(eStateIconType.Confusion + i, flags[i]);
			}
		}
	}
}

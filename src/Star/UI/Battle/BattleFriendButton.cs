/*
 * Friend summon button. Setup shows it with the friend's icon or hides it, and a button press
 * raises OnClick for its subscribers.
 */
using System;
using UnityEngine;

namespace Star.UI.Battle
{
	// フレンド呼び出しボタン. フレンドのアイコンを出し、押されたら OnClick を呼ぶ.
	public class BattleFriendButton : MonoBehaviour
	{
		[SerializeField]
		private CustomButton m_Button = null;
		[SerializeField]
		private CharaIcon m_CharaIcon = null;

		public event Action OnClick;

		// friendCharaID が -1 ならフレンドなしで隠す.
		public void Setup(int friendCharaID)
		{
			gameObject.SetActive(friendCharaID != -1);
			if (friendCharaID != -1)
			{
				m_CharaIcon.Apply(friendCharaID);
			}
		}

		public void Destroy()
		{
			// Clears every subscriber, so the button keeps no references to them after teardown.
			OnClick = null;
		}

		public void SetEnableInput(bool flg)
		{
			// Only input is switched; the button and icon stay visible.
			m_Button.Interactable = flg;
		}

		public void OnClickButtonCallBack()
		{
			OnClick.Call();
		}
	}
}

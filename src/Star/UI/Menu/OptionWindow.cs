/*
 * Shows three volume sliders and two skip toggles, filling them from the local save data each time
 * the window opens. Open reads each title from the common text database and each value from the
 * save before it calls the base Open, so the items are set before the window shows. The close
 * button writes every item back to the save data, saves it, passes the new volumes to the sound
 * manager and then closes.
 */
using UnityEngine;

namespace Star.UI.Menu
{
	/// <summary>
	/// オプション画面のウインドウ. 開く時に保存データの設定を項目に出し, 閉じるボタンで保存して閉じる.
	/// 閉じ終わるとOnEndが呼ばれる.
	/// </summary>
	public class OptionWindow : UIGroup
	{
		[SerializeField]
		private CustomButton m_CloseButton;

		[SerializeField]
		private OptionMenuItem m_BgmItem;

		[SerializeField]
		private OptionMenuItem m_SeItem;

		[SerializeField]
		private OptionMenuItem m_VoiceItem;

		[SerializeField]
		private OptionMenuItem m_SkipTogetherAttackInputItem;

		[SerializeField]
		private OptionMenuItem m_SkipGreetItem;

		protected override void Start()
		{
			base.Start();
			m_CloseButton.AddListerner(OnClickCloseButton);
		}

		public override void Open()
		{
			DatabaseManager dbMng = GameSystem.Inst.DbMng;
			LocalSaveData save = LocalSaveData.Inst;
			SetupSlider(m_BgmItem, dbMng.GetTextCommon(eText_CommonDB.MenuOptionWindowSoundBGM), save.BgmVolume);
			SetupSlider(m_SeItem, dbMng.GetTextCommon(eText_CommonDB.MenuOptionWindowSoundSE), save.SeVolume);
			SetupSlider(m_VoiceItem, dbMng.GetTextCommon(eText_CommonDB.MenuOptionWindowSoundVoice), save.VoiceVolume);
			SetupToggle(m_SkipTogetherAttackInputItem, dbMng.GetTextCommon(eText_CommonDB.MenuOptionWindowBattleSkipTogetherAttackInput), save.BattleSkipTogetherAttackInput);
			SetupToggle(m_SkipGreetItem, dbMng.GetTextCommon(eText_CommonDB.MenuOptionWindowSkipGreet), save.TownSkipGreet);
			base.Open();
		}

		private void SetupSlider(OptionMenuItem item, string title, float value)
		{
			item.SetTitleText(title);
			// The slider default is full scale (1) and its starting value is the saved one;
			// toggles likewise default to off.
			item.RegisterSliderDefaultNormalizedValue(1f);
			item.RegisterSliderStartingNormalizedValue(value);
		}

		private void SetupToggle(OptionMenuItem item, string title, bool value)
		{
			item.SetTitleText(title);
			item.RegisterToggleDefaultValue(false);
			item.RegisterToggleStartingValue(value);
		}

		/// <summary>
		/// 項目の値を保存データに書いて保存し, 音量を反映してから閉じる.
		/// </summary>
		private void OnClickCloseButton()
		{
			// Clicks are ignored unless the group reports idle, so saving and closing run only
			// from that state.
			if (!IsIdle())
			{
				return;
			}
			LocalSaveData save = LocalSaveData.Inst;
			save.BgmVolume = m_BgmItem.GetSliderNormalizedValue();
			save.SeVolume = m_SeItem.GetSliderNormalizedValue();
			save.VoiceVolume = m_VoiceItem.GetSliderNormalizedValue();
			save.BattleSkipTogetherAttackInput = m_SkipTogetherAttackInputItem.GetToggleValue();
			save.TownSkipGreet = m_SkipGreetItem.GetToggleValue();
			// The save is written before the sound manager reads it, so the applied volumes match
			// what was stored.
			save.Save();
			GameSystem.Inst.SoundMng.ApplySaveData(save);
			Close();
		}
	}
}

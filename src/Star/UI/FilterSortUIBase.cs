/*
 * Shared frame for the filter and sort screens. Setup wires the decide and cancel buttons and lets
 * the subclass build its items. PlayIn opens the main group, and Update moves from In to Idle and
 * from Out to End as the group's animations finish. Decide applies the items, saves local data,
 * runs the caller's action and closes; cancel just closes.
 */
using System;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 絞り込み画面と並び替え画面の共通部. 決定で呼び出し元の処理を実行して閉じる.
	/// </summary>
	public abstract class FilterSortUIBase<UsingType> : MenuUIBase
	{
		private enum eStep
		{
			Hide,
			In,
			Idle,
			Out,
			End,
		}

		[SerializeField]
		private UIGroup m_MainGroup;

		[SerializeField]
		private CustomButton m_DecideButton;

		[SerializeField]
		private CustomButton m_CancelButton;

		private Action m_OnExecute;
		private eStep m_Step = eStep.Hide;

		/// <summary>閉じ始めた時.</summary>
		public event Action OnStartOut;

		public void Setup(UsingType usingType, Action onExecute)
		{
			m_GameObject = gameObject;
			m_OnExecute = onExecute;
			m_DecideButton.AddListerner(OnClickDecideButton);
			m_CancelButton.AddListerner(PlayOut);
			SetupItems(usingType);
		}

		/// <summary>
		/// 項目を作り, 今の設定を選んでおく.
		/// </summary>
		protected abstract void SetupItems(UsingType usingType);

		/// <summary>
		/// 選ばれた項目を設定に書いて保存する. 決定で呼び出し元の処理より前に呼ぶ.
		/// </summary>
		protected abstract void ApplyItems();

		private void Update()
		{
			switch (m_Step)
			{
				case eStep.In:
					if (m_MainGroup.IsDonePlayIn)
					{
						m_Step = eStep.Idle;
						// Input turns on only after opening finishes, so decide cannot be pressed
						// mid-animation.
						SetEnableInput(true);
					}
					break;
				case eStep.Out:
					if (m_MainGroup.IsDonePlayOut)
					{
						m_Step = eStep.End;
					}
					break;
			}
		}

		public override void PlayIn()
		{
			m_Step = eStep.In;
			SetEnableInput(false);
			m_MainGroup.Open();
		}

		/// <summary>
		/// 閉じ始めていれば何もしない.
		/// </summary>
		public override void PlayOut()
		{
			// Stops a second close, for example cancel after decide has started closing, so
			// OnStartOut fires only once.
			if (m_Step == eStep.Out || m_Step == eStep.End)
			{
				return;
			}
			m_Step = eStep.Out;
			SetEnableInput(false);
			m_MainGroup.Close();
			if (OnStartOut != null)
			{
				OnStartOut();
			}
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		private void OnClickDecideButton()
		{
			// Ignores taps outside Idle, so settings are not applied and saved twice.
			if (m_Step != eStep.Idle)
			{
				return;
			}
			ApplyItems();
			// Order matters: items are written, then saved, then the caller's action runs against
			// the updated settings, and only then does closing start.
			LocalSaveData.Inst.Save();
			if (m_OnExecute != null)
			{
				m_OnExecute();
			}
			PlayOut();
		}
	}
}

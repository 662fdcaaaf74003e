using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// パーティ編成画面UIの基底. パーティのスクロールと名前変更ウィンドウを持つ.
	/// </summary>
	public abstract class PartyEditUIBase : MenuUIBase
	{
		/// <summary>
		/// PartyEditMainGroupBase.eMode と同じ並び.
		/// </summary>
		public enum eMode
		{
			Edit,
			Quest,
			QuestStart,
			View,
			PartyDetail,
		}

		public enum eButton
		{
			None = -1,
			Back,
			Chara,
			Decide,
		}

		private enum eStep
		{
			Hide,
			In,
			Idle,
			Out,
			End,
		}

		[SerializeField]
		protected PartyEditPartyNameChangeGroup m_NameChangeGroup;

		private eStep m_Step = eStep.Hide;

		protected eMode m_Mode = eMode.Edit;

		protected eButton m_SelectButton = eButton.None;

		public eButton SelectButton
		{
			get { return m_SelectButton; }
			set { m_SelectButton = value; }
		}

		/// <summary>
		/// キャラ枠のうち武器を押して抜けたならtrue. SelectButtonはChara.
		/// </summary>
		public bool IsSelectWeapon { get { return m_IsSelectWeapon; } }

		private bool m_IsSelectWeapon;

		public int SelectPartyIndex { get { return GetMainGroup().SelectPartyIndex; } }
		public int SelectCharaIndex { get { return GetMainGroup().SelectCharaIndex; } }
		public long SelectCharaMngID { get { return GetMainGroup().SelectCharaMngID; } }

		/// <summary>
		/// 名前変更ウィンドウで決定したとき. 引数は入力された名前.
		/// </summary>
		public event System.Action<string> OnDecideNameChange;

		/// <summary>
		/// 画面を抜けるボタンが押されたとき. 押されたボタンは SelectButton.
		/// </summary>
		public event System.Action OnClickButton;

		protected abstract PartyEditMainGroupBase GetMainGroup();

		/// <summary>
		/// ステートからの既定のセットアップ. 前回選んでいたパーティから始める.
		/// </summary>
		public void Setup(eMode mode)
		{
			Setup(mode, -1, null);
		}

		public virtual void Setup(eMode mode, int startPartyIndex, EquipWeaponPartiesController parties)
		{
			m_Mode = mode;
			m_SelectButton = eButton.None;
			GetMainGroup().Setup(this, (PartyEditMainGroupBase.eMode)mode, startPartyIndex, parties);
		}

		private void Update()
		{
			switch (m_Step)
			{
				case eStep.In:
					if (GetMainGroup().IsDonePlayIn)
					{
						ChangeStep(eStep.Idle);
					}
					break;
				case eStep.Out:
					if (GetMainGroup().IsDonePlayOut)
					{
						ChangeStep(eStep.End);
					}
					break;
			}
		}

		private void ChangeStep(eStep step)
		{
			m_Step = step;
			gameObject.SetActive(true);
			SetEnableInput(m_Step == eStep.Idle);
		}

		public override void PlayIn()
		{
			ChangeStep(eStep.In);
			GetMainGroup().Open();
		}

		public override void PlayOut()
		{
			ChangeStep(eStep.Out);
			GetMainGroup().Close();
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		protected void ExecuteOnClickButton()
		{
			OnClickButton.Call();
		}

		/// <summary>
		/// 選んだ枠からメンバーを外す.
		/// </summary>
		protected abstract void RemoveMember(int partyIndex, int memberIndex);

		public abstract void OpenCharaDetailPlayer();

		/// <summary>
		/// ユーザーデータ上のパーティ名.
		/// </summary>
		public abstract string GetGlobalParamPartyName(long partyMngId);

		/// <summary>
		/// キャラ枠を押したとき. キャラ一覧へ進む.
		/// </summary>
		public virtual void OnClickCharaCallBack()
		{
			m_IsSelectWeapon = false;
			m_SelectButton = eButton.Chara;
			ExecuteOnClickButton();
		}

		/// <summary>
		/// キャラ枠の長押し. キャラ詳細を開く.
		/// </summary>
		public void OnHoldCharaCallBack()
		{
			if (GetMainGroup().SelectPartyChara == null || !GetMainGroup().SelectPartyChara.IsExistCharacter())
			{
				return;
			}
			OpenCharaDetailPlayer();
		}

		/// <summary>
		/// 武器枠を押したとき. 武器一覧へ進む.
		/// </summary>
		public void OnClickWeaponCallBack()
		{
			OnClickCharaCallBack();
			m_IsSelectWeapon = true;
		}

		/// <summary>
		/// 選択中の枠を空ける.
		/// </summary>
		public void OnClickRemoveButtonCallBack()
		{
			RemoveMember(SelectPartyIndex, SelectCharaIndex);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsDirtyPartyEdit = true;
			GetMainGroup().Resetup();
		}

		public virtual void OnChangePage()
		{
		}

		/// <summary>
		/// 名前の変更が確定したとき. ユーザーデータの名前を表示に戻す.
		/// </summary>
		public void CloseNameChangeWindow()
		{
			GetMainGroup().SetPartyName(GetGlobalParamPartyName(GetMainGroup().SelectPartyMngID));
			m_NameChangeGroup.Close();
		}
	}
}

/*
 * Shows one character's detail screen with status, profile and voice tabs, and drives it through a
 * step machine that Update advances every frame. A Setup overload picks a behaviour mode and
 * passes a character data controller to Apply, which locks tabs by mode, hands the character to
 * the info panel and marks the tab content dirty. PlayIn opens a shared background, then the panel
 * animations and groups play in until Idle enables input; PlayOut runs the reverse until End,
 * which IsMenuEnd reports. From Idle, callbacks branch into a status detail window or a
 * full-screen illustration that fades, turns 90 degrees on a tap, and returns to Idle.
 */
using UnityEngine;
using Star;
using Star.UI.BackGround;

namespace Star.UI.Edit
{
	/// <summary>
	/// キャラ詳細UI.
	/// </summary>
	public class CharaDetailUI : MenuUIBase
	{
		/// <summary>
		/// Values double as tab and info object indices (Status 0, Profile 1, Voice 2), which is
		/// why Apply locks tab indices 1 and 2 or 0 and 2 and OnClickCategoryButton casts SelectIdx
		/// directly.
		/// </summary>
		private enum eCategory
		{
			Status,
			Profile,
			Voice,
			Max,
		}

		/// <summary>
		/// Auto is only an input to the three-argument Setup, which resolves it to StateOnly or
		/// Normal before storing m_Mode.
		/// </summary>
		public enum eMode
		{
			Auto,
			Normal,
			StateOnly,
			ProfileOnly,
			GachaResult,
		}

		/// <summary>
		/// Hide through End is the open and close path; StateDetail and the IllustView steps are
		/// side branches entered from Idle, and each one leads back to Idle. ChangeStep runs a
		/// step's one-time entry work, and Update polls the step's exit condition every frame.
		/// </summary>
		public enum eStep
		{
			Hide,
			BGIn,
			In,
			Idle,
			Out,
			End,

			StateDetail,		// ステータス詳細中.

			IllustViewIn,		// 全体絵イン.
			IllustView,			// 全体絵メイン.
			IllustViewRotateFadeOut,
			IllustViewRotateFadeIn,
			IllustViewVertical,	// 横回転絵メイン.
			IllustViewOut,		// 全体絵アウト.
		}

		private eStep m_Step = eStep.Hide;

		/// <summary>
		/// 非推奨.
		/// </summary>
		[SerializeField]
		[Tooltip("非推奨.")]
		private AnimUIPlayer[] m_AnimUIPlayerArray;

		/// <summary>
		/// メインウィンドウグループ.
		/// </summary>
		[SerializeField]
		[Tooltip("メインウィンドウグループ.")]
		private UIGroup[] m_MainGroups;

		/// <summary>
		/// メインウィンドウウィンドウボディ.
		/// </summary>
		[SerializeField]
		[Tooltip("メインウィンドウウィンドウボディ.")]
		private ScrollField m_MainGroupWindowBody;
		// ステータス詳細ウィンドウグループ.
		[SerializeField]
		[Tooltip("ステータス詳細ウィンドウグループ.")]
		private CharaDetailStateDetailGroup m_StateDetailGroup;
		// イラスト表示グループ.
		[SerializeField]
		[Tooltip("イラスト表示時グループ.")]
		private UIGroup m_IllustViewGroup;
		// キャラ絵全画面表示中は消すオブジェクト
		[SerializeField]
		[Tooltip("キャラ絵全画面表示中は消すオブジェクト")]
		private GameObject m_MenuObject;
		// イラスト部分.
		[SerializeField]
		[Tooltip("イラスト表示時グループ内イラスト表示部.")]
		private CharaIllust m_ViewIllust;

		/// <summary>
		/// キャラクタ情報表示パネル.
		/// </summary>
		[SerializeField]
		[Tooltip("キャラクタ情報表示パネル.")]
		protected EditAdditiveSceneCharacterInformationPanel m_CharaInfoPanel;

		// 表示カテゴリ.
		private const float ILLUST_VIEW_FADETIME = 0.1f;

		/// <summary>
		/// Index of the visible info object; changed only by OnClickCategoryButton from the tab
		/// group's selection.
		/// </summary>
		private eCategory m_Category = eCategory.Status;

		// タブ.
		[SerializeField]
		[Tooltip("表示カテゴリを選択するタブグループ.")]
		private TabGroup m_TabGroup = null;
		/// <summary>
		/// Switches the character view between illustration and SD model; its accepted selection is
		/// kept in m_PreViewTabIndex so it can be restored while a load is running.
		/// </summary>
		[SerializeField]
		private TabGroup m_ViewTab = null;

		// 大枠ウィンドウが設定されているオブジェクト.
		// タブウィンドウの子コンテンツ.
		[SerializeField]
		[Tooltip("タブウィンドウの子コンテンツ")]
		private GameObject[] m_InfoObject = null;

		// ステータスコンテントのレイアウトグループ.
		[SerializeField]
		[Tooltip("ステータスコンテントのレイアウトグループ.リサイズが正常に行われない場合がある.")]
		private RectTransform m_StateContentLayoutGroup = null;

		// 表示キャラ.
		private EquipWeaponCharacterDataController m_CharacterDataController = null;

		/// <summary>
		/// Set by Apply so that UpdateCategoryInfo runs on the next Update rather than during
		/// setup.
		/// </summary>
		private bool m_IsDirty = false;

		// 挙動設定.
		private eMode m_Mode = eMode.Normal;

		[SerializeField]
		[Tooltip("最初に開くタブ.主にここで指定するのはデバッグ用")]
		private int m_RequestTabIndex = 0;

		/// <summary>
		/// Last view tab index whose load was requested; put back when the view tab is pressed
		/// while the character view is busy.
		/// </summary>
		private int m_PreViewTabIndex = 0;

		/// <summary>
		/// Frames left in which Update forces a layout rebuild of the status content;
		/// UpdateCategoryInfo sets it to 30.
		/// </summary>
		private int m_Frames = 0;

		/// <summary>
		/// Raised when the full-screen illustration starts (OnClickIllustCallBack) and when it ends
		/// (the IllustViewOut step), so owners can react to the menu being hidden and restored.
		/// </summary>
		public System.Action		OnStartViewIllust;
		public System.Action		OnEndViewIllust;

		/// <summary>
		/// Profileのみ見るセットアップ
		/// </summary>
		/// <param name="charaId"></param>
		public void SetupProfileOnly(int charaId)
		{
			if(GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}

			// The tab groups and the info panel are set up before Apply selects or locks tabs on
			// them.
			this.SetupCommonProcessing();

			// Mode is assigned before Apply because Apply reads it to lock the status and voice
			// tabs and select tab 1.
			m_Mode = eMode.ProfileOnly;

			// Builds a support-party controller from a UserSupportData holding only the character
			// id, so no owned character record is looked up.
			this.Apply(new EquipWeaponUnmanagedSupportPartyMemberController().Setup(new UserSupportData{ CharaID = charaId }));
		}

		public void Setup(long charaMngID)
		{
			if(GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}

			this.SetupCommonProcessing();

			m_Mode = eMode.Normal;

			// Looks up the owned character by its management id; Normal mode leaves the tabs as
			// SetupCommonProcessing left them.
			this.Apply(new EquipWeaponUnmanagedUserCharacterDataController().Setup(GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID)));
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup(EquipWeaponCharacterDataController partyMember, eMode mode = eMode.Auto)
		{
			if(GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}

			this.SetupCommonProcessing();

			// 挙動モードを決める.
			if(mode == eMode.Auto)
			{
				// Support-party members resolve to StateOnly, which limits the screen to the
				// status tab; every other controller type gets Normal.
				if(partyMember.GetCharacterDataControllerType() == eCharacterDataControllerType.UnmanagedSupportParty)
				{
					m_Mode = eMode.StateOnly;
				}
				else
				{
					m_Mode = eMode.Normal;
				}
			}
			else
			{
				m_Mode = mode;
			}

			this.Apply(partyMember);
		}

		protected void SetupCommonProcessing()
		{
			//*	文字列を設定.
			DatabaseManager db = GameSystem.Inst.DbMng;

			m_TabGroup.Setup();
			
			// チュートリアル中は装備タブを無効化
			if (!GameSystem.Inst.TutorialMng.IsFinishedTutorialSeq())
			{
				m_TabGroup.SetButtonActive(false, 2);
			}

			// Two labels, illustration first and SD second; OnClickViewTabButton compares the
			// selected index to eButtonType.CharacterIllust to pick which one to load.
			m_ViewTab.Setup( new string[] { db.GetTextCommon(eText_CommonDB.ProfileViewRadioButtonIllustButton), db.GetTextCommon(eText_CommonDB.ProfileViewRadioButtonSDButton) }, 210);

			m_CharaInfoPanel.Setup();

		}

		//================================================================
		// UnityのMonoBehaviourのイベント関数.
		//================================================================

		// Update is called once per frame
		void Update()
		{
			// Deferred from Apply so the category content switches once, on the frame after setup.
			if(m_IsDirty)
			{
				this.UpdateCategoryInfo();

				m_IsDirty = false;
			}

			// Repeats the rebuild for up to 30 frames after a category switch, because the status
			// layout may not resize correctly after a single pass.
			if(0 < m_Frames)
			{
				m_Frames--;
				RectTransform rt = null;
				rt = m_StateContentLayoutGroup;
				UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(rt);
			}
			
			if (m_ViewTab != null)
			{
				// Re-enables every view tab button once the character view is back at Idle;
				// OnClickViewTabButton disabled them when it requested a load.
				if (m_ViewTab != null && m_CharaInfoPanel.GetCharacterViewState() == SelectedCharaInfoCharacterViewBase.eState.Idle)
				{
					for (int button = 0; button < m_ViewTab.GetButtonNum(); ++button)
					{
						m_ViewTab.SetIntaractable(true, button);
					}
				}
			}
				
			switch(m_Step)
			{
				case eStep.Hide:
				{
				}
				break;

				case eStep.BGIn:
				{
					// The UI waits for the background opened in PlayIn to finish loading before it
					// plays in.
					if(!GameSystem.Inst.BackGroundManager.IsLoadingAny())
					{
						this.PlayInUI();
					}
				}
				break;

				case eStep.In:
				{
					bool is_end = true;
					// In ends only when no AnimUIPlayer is still in its in state and every main
					// group reports its in animation done.
					for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
					{
						if(m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
						{
							is_end = false;
							break;
						}
					}
					for(int i = 0; i < m_MainGroups.Length; ++i)
					{
						if(!m_MainGroups[i].IsDonePlayIn)
						{
							is_end = false;
						}
					}

					if(is_end)
					{
						this.ChangeStep(eStep.Idle);
					}
				}
				break;

				case eStep.Idle:
				{
				}
				break;

				case eStep.Out:
				{
					bool is_end = true;
					// Same check as In, using the out state and IsDonePlayOut.
					for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
					{
						if(m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
						{
							is_end = false;
							break;
						}
					}
					for(int i = 0; i < m_MainGroups.Length; ++i)
					{
						if(!m_MainGroups[i].IsDonePlayOut)
						{
							is_end = false;
						}
					}

					if(is_end)
					{
						this.ChangeStep(eStep.End);
					}
				}
				break;

				case eStep.End:
				{
				}
				break;

				case eStep.StateDetail:
				{
					// Polls the detail window, so however it gets closed the screen returns to
					// Idle.
					if(!m_StateDetailGroup.IsOpen())
					{
						this.ChangeStep(eStep.Idle);
					}
				}
				break;

				case eStep.IllustViewIn:
				{
					// Waits for the white fade-out started on entry, then hides the menu while the
					// screen is white before fading back in.
					if(SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
					{
						m_MenuObject.SetActive(false);
						GameSystem.Inst.FadeMng.FadeIn(Color.white, -1, null);
						// 全体絵表示中へ.
						this.ChangeStep(eStep.IllustView);
					}
				}
				break;
				case eStep.IllustView:
				{
					Vector2 pos;
					// A single tap on the upright illustration starts the rotation sequence.
					if(InputTouch.Inst.DetectTriggerOfSingleTouch(out pos))
					{
						this.ChangeStep(eStep.IllustViewRotateFadeOut);
					}
				}
				break;
				case eStep.IllustViewRotateFadeOut:
				{
					// Once the screen is fully white, the next step rotates the illustration while
					// it is hidden.
					if(SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
					{
						this.ChangeStep(eStep.IllustViewRotateFadeIn);
					}
				}
				break;
				case eStep.IllustViewRotateFadeIn:
				{
					if(SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
					{
						// 横全体絵表示中へ.
						this.ChangeStep(eStep.IllustViewVertical);
					}
				}
				break;
				case eStep.IllustViewVertical:
				{
					Vector2 pos;
					// A tap on the rotated illustration leaves the view.
					if(InputTouch.Inst.DetectTriggerOfSingleTouch(out pos))
					{
						this.ChangeStep(eStep.IllustViewOut);
					}
				}
				break;
				case eStep.IllustViewOut:
				{
					// The illustration is destroyed and the menu restored only once the screen is
					// fully white, so the swap is not seen.
					if(SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
					{
						OnEndViewIllust.Call();
						m_ViewIllust.Destroy();

						m_MenuObject.SetActive(true);

						GameSystem.Inst.FadeMng.FadeIn(Color.white, ILLUST_VIEW_FADETIME, null);
						this.ChangeStep(eStep.Idle);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Sets the step, then runs its entry actions; steps without a case here (BGIn,
		/// IllustViewVertical) only change m_Step.
		/// </summary>
		private void ChangeStep(eStep step)
		{
			m_Step = step;
			switch(m_Step)
			{
				case eStep.Hide:
				{
					this.SetEnableInput(false);
					gameObject.SetActive(false);
				}
				break;

				case eStep.In:
				{
					gameObject.SetActive(true);
					this.SetEnableInput(false);
				}
				break;

				case eStep.Idle:
				{
					for(int i = 0; i < m_MainGroups.Length; i++)
					{
						m_MainGroups[i].SetEnableInput(true);
					}

					gameObject.SetActive(true);
					this.SetEnableInput(true);
				}
				break;

				case eStep.Out:
				{
					gameObject.SetActive(true);
					this.SetEnableInput(false);
				}
				break;

				case eStep.End:
				{
					this.SetEnableInput(false);
					m_CharaInfoPanel.Destroy();
				}
				break;

				case eStep.StateDetail:
				{
					// The current character is handed over on each open, so the detail window
					// reflects the latest Apply.
					m_StateDetailGroup.SetCharacter(m_CharacterDataController);
					m_StateDetailGroup.Open();
				}
				break;

				case eStep.IllustViewIn:
				{
					// Fades to white over ILLUST_VIEW_FADETIME (0.1 s); Update moves on once the
					// fade completes.
					GameSystem.Inst.FadeMng.FadeOut(Color.white, ILLUST_VIEW_FADETIME, null);
				}
				break;
				case eStep.IllustView:
				{
					if(m_CharacterDataController != null)
					{
						// Five-star characters use the Full illustration type; all others use
						// Chara.
						if(CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, m_CharacterDataController.GetCharaId()).m_Rare == (int)eRare.Star5)
						{
							m_ViewIllust.Apply(m_CharacterDataController.GetCharaId(), CharaIllust.eCharaIllustType.Full);
						}
						else
						{
							m_ViewIllust.Apply(m_CharacterDataController.GetCharaId(), CharaIllust.eCharaIllustType.Chara);
						}
					}
					m_IllustViewGroup.Open();

					// Resets the rotation and sizes the illustration to this screen's rect, which
					// the rotated step then uses as its starting size.
					RectTransform rt_self = m_ViewIllust.GetComponent<RectTransform>();
					rt_self.transform.eulerAngles = new Vector3(0f, 0f, 0f);
					rt_self.sizeDelta = GetComponent<RectTransform>().sizeDelta;
				}
				break;
				case eStep.IllustViewRotateFadeOut:
				{
					GameSystem.Inst.FadeMng.FadeOut(Color.white, ILLUST_VIEW_FADETIME, null);
				}
				break;
				case eStep.IllustViewRotateFadeIn:
				{
					GameSystem.Inst.FadeMng.FadeIn(Color.white, ILLUST_VIEW_FADETIME, null);

					RectTransform rt_self = m_ViewIllust.GetComponent<RectTransform>();
					rt_self.transform.eulerAngles = new Vector3(0f, 0f, 90f);
					RectTransform rt_base = GetComponent<RectTransform>();
					// Width becomes the screen height and height keeps the illustration's aspect
					// ratio, so after the 90 degree turn it spans the screen vertically. Example:
					// for a 1280x720 screen and a 1280x720 illustration, the new size is 720 by
					// 720*720/1280 = 405.
					rt_self.sizeDelta = new Vector2(rt_base.sizeDelta.y, rt_base.sizeDelta.y * rt_self.sizeDelta.y / rt_self.sizeDelta.x);
				}
				break;
				case eStep.IllustViewOut:
				{
					// 全体絵終了.
					m_IllustViewGroup.Close();

					GameSystem.Inst.FadeMng.FadeOut(Color.white, ILLUST_VIEW_FADETIME, null);
				}
				break;
			}
		}

		//================================================================
		// UIMenuBase継承.
		//================================================================
		public override void PlayIn()
		{
			// The background is requested before entering BGIn, since Update leaves BGIn only once
			// no background is loading.
			GameSystem.Inst.BackGroundManager.Open( UIBackGroundManager.eBackGroundOrderID.OverlayUI1, UIBackGroundManager.eBackGroundID.Common, true);
			this.ChangeStep(eStep.BGIn);
		}

		public override void PlayOut()
		{
			// The step changes first so input is off before the out animations start; the
			// background is closed along with the groups.
			this.ChangeStep(eStep.Out);

			for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}
			m_CharaInfoPanel.SetEnableRenderCharacterView(false);
			for(int i = 0; i < m_MainGroups.Length; ++i)
			{
				m_MainGroups[i].Close();
			}

			GameSystem.Inst.BackGroundManager.Close(UIBackGroundManager.eBackGroundOrderID.OverlayUI1);
		}

		private void PlayInUI()
		{
			this.ChangeStep(eStep.In);

			for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayIn();
			}
			for(int i = 0; i < m_MainGroups.Length; ++i)
			{
				m_MainGroups[i].Open();
			}
		}
		/// <summary>
		/// リフレッシュ.
		/// </summary>
		public void Refresh()
		{
			// Reapplies the current character, which reruns the mode tab locks and marks the
			// content dirty again; does nothing before any Setup.
			if(m_CharacterDataController != null)
			{
				this.Apply(m_CharacterDataController);
			}
		}

		/// <summary>
		/// 収録タブの選択を更新.
		/// </summary>
		private void UpdateCategoryInfo()
		{
			// Only the info object at the category index stays active.
			for(int i = 0; i < m_InfoObject.Length; i++)
			{
				if(i == (int)m_Category)
				{
					m_InfoObject[i].SetActive(true);

					RectTransform rt = null;
					// Profile passes null to FitTarget, while other categories fit the scroll body
					// to their own content rect.
					if(i != (int)eCategory.Profile)
					{
						rt = m_InfoObject[i].GetComponent<RectTransform>();
					}
					m_MainGroupWindowBody.FitTarget(rt);
					m_Frames = 30;
				}
				else
				{
					m_InfoObject[i].SetActive(false);
				}
			}
		}

		private void Apply(long charaMngID)
		{
			// Builds the controller from an owned character id and, unlike the controller
			// overload, applies no mode-based tab locks.
			EquipWeaponUnmanagedUserCharacterDataController cdc = new EquipWeaponUnmanagedUserCharacterDataController().Setup(GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID));

			m_CharacterDataController = cdc;

			m_CharaInfoPanel.ApplyCharaDetail(cdc);

			{
				m_PreViewTabIndex = 0;
				m_ViewIllust.gameObject.SetActive(true);
			}
			m_IsDirty = true;
		}

		private void Apply( EquipWeaponCharacterDataController partyMember)
		{
			// StateOnly allows only tab 0 (status) and ProfileOnly only tab 1 (profile);
			// GachaResult selects status but leaves the tabs enabled, and Normal changes no tabs.
			if(m_Mode == eMode.StateOnly)
			{
				this.SetTabButtonIntaractable(1, false);
				this.SetTabButtonIntaractable(2, false);
				SetSelectTab(0);
			}
			else if(m_Mode == eMode.ProfileOnly)
			{
				this.SetTabButtonIntaractable(0, false);
				this.SetTabButtonIntaractable(2, false);
				SetSelectTab(1);
			}
			else if(m_Mode == eMode.GachaResult)
			{
				SetSelectTab(0);
			}

			m_CharacterDataController = partyMember;

			m_CharaInfoPanel.ApplyCharaDetail(partyMember);

			{
				// Resets the remembered view tab to 0 and makes the illustration visible for the
				// new character.
				m_PreViewTabIndex = 0;
				m_ViewIllust.gameObject.SetActive(true);
			}
			m_IsDirty = true;
		}

		/// <summary>
		/// 現在の選択状態をセットする.
		/// </summary>
		public void SetSelectTab(int index)
		{
			m_TabGroup.SelectIdx = index;
		}

		public void SetTabButtonIntaractable(int index, bool flag)
		{
			m_TabGroup.SetIntaractable(flag, index);
		}

		//================================================================
		// UIMenuBase継承.
		//================================================================

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		public eStep GetStep() { return m_Step; }

		//================================================================
		// GUIのイベント.
		//================================================================

		// タブ選択のコールバック.
		public void OnClickCategoryButton()
		{
			// The tab index is cast straight to eCategory, so the tab order must match Status,
			// Profile, Voice.
			m_Category = (eCategory)m_TabGroup.SelectIdx;
			this.UpdateCategoryInfo();
		}
		public void OnClickViewTabButton()
		{
			if (m_ViewTab != null)
			{
				// 画面が表示中なのにタブを押した時はいったん動いていたものを消しておく
				if( m_CharaInfoPanel.GetCharacterViewState() == SelectedCharaInfoCharacterViewBase.eState.Wait
					|| m_CharaInfoPanel.GetCharacterViewState() == SelectedCharaInfoCharacterViewBase.eState.Idle)
				{
					// The CharacterIllust index loads only the illustration; any other index loads
					// only the model.
					if (m_ViewTab.SelectIdx == (int)SelectedCharaInfoCharacterViewBase.eButtonType.CharacterIllust)
					{
						if (m_CharacterDataController != null)
						{
							m_CharaInfoPanel.RequestLoadCharacterViewCharacterIllustOnly(m_CharacterDataController);
						}
					}
					else
					{
						if (m_CharacterDataController != null)
						{
							m_CharaInfoPanel.RequestLoadCharacterViewModelOnly(m_CharacterDataController);
						}
					}
					m_PreViewTabIndex = m_ViewTab.SelectIdx;

					// ロード中はいったん無効にする
					for (int button = 0; button < m_ViewTab.GetButtonNum(); ++button)
					{
						m_ViewTab.SetIntaractable(false, button);
					}
				}
				else
				{
					// ロード中はもとの選択状態に戻す
					m_ViewTab.SelectIdx = m_PreViewTabIndex;
				}
			}
		}

		/// <summary>
		/// ステータス詳細を開く.
		/// </summary>
		public void OnClickOpenStateDetailCallback()
		{
			// Entering StateDetail passes in the current character and opens the window; Update
			// returns to Idle once it closes.
			this.ChangeStep(eStep.StateDetail);
		}

		/// <summary>
		/// ステータス詳細を閉じる.
		/// </summary>
		public void OnClickCloseStateDetailCallback()
		{
			// Only closes the window; the step goes back to Idle in Update.
			m_StateDetailGroup.Close();
		}

		/// <summary>
		/// キャラ絵をクリックした時.
		/// </summary>
		public void OnClickIllustCallBack()
		{
			// The fade starts before listeners are told the view is starting.
			this.ChangeStep(eStep.IllustViewIn);
			OnStartViewIllust.Call();
		}
	}
}

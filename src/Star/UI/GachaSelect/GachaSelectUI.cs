/*
 * Runs the gacha selection menu. Setup turns each normal gacha and then each step gacha into a
 * UIGachaData with three cost slots and a banner item, adding them to the lists and the scroll in
 * the same order. The scroll's selected index then picks the matching UIGachaData. Update moves
 * through Prepare, where banner sprites are matched by name once the bundle loads, then In, Idle
 * and Out. In Idle a countdown reopens the per-gacha panel and applies the selected slots to the
 * three GachaButtons, whose presses are raised as decide events with the gacha ID and play type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.GachaSelect
{
	public class GachaSelectUI : MenuUIBase
	{
		//=================================================================
		// 定数
		//=================================================================
		private const float BUTTON_APPEAR_WAIT = 0.00f;
		public const string BANNER_PATH = "texture/gachabanner.muast";
		/// <summary>
		/// These prefixes are joined to a banner ID to form the sprite names searched for in the
		/// loaded bundle, e.g. ID "12" gives "GachaBanner_12" or "GachaBannerFirst_12".
		/// </summary>
		public const string BANNER_NAME_BASE = "GachaBanner_";
		public const string BANNER_NAME_BASE_FIRST = "GachaBannerFirst_";
		/// <summary>
		/// Cost slots in button order Day, Single, Multi. Their int values index UIGachaButtonData
		/// arrays, and Num (3) is the slot count used to size those arrays.
		/// </summary>
		public enum eCostPattern
		{
			None = -1,
			Day = 0,
			Single,
			Multi,
			Num,
		}
		/// <summary>
		/// A snapshot of one gacha for this screen. The values are copied once in the constructor,
		/// and nothing in this class updates them afterward.
		/// </summary>
		public class UIGachaData
		{
			public enum eExCondition
			{
				None = 0,
				First10
			}
			public class UIGachaButtonData
			{
				public bool m_Exist = false;
				public GachaDefine.ePlayType m_PlayType = GachaDefine.ePlayType.Gem1;
				public bool m_Interactable = false;
				public int m_ItemID = -1;
				public int m_CostNum = 0;
				public eExCondition m_ExCondition = eExCondition.None;
			}

			public bool m_IsStep = false;
			public int m_GachaID = -1;
			public string m_GachaBannerID;
			public UIGachaButtonData[] m_ButtonDatas = new UIGachaButtonData[(int)eCostPattern.Num];
			public string m_Url;
			public int m_CurrentStep;
			public int m_MaxStep;
			public DateTime m_StartAt;
			public DateTime m_EndAt;
			public bool m_IsFirstBanner = false;

			/// <summary>
			/// For a normal gacha the displayed step is the play count plus one, so a gacha played
			/// twice shows 3. The maximum is the won limit.
			/// </summary>
			public UIGachaData(Gacha.GachaData gachaData)
			{
				m_GachaID = gachaData.m_ID;
				m_GachaBannerID = gachaData.m_BannerID;

				m_Url = gachaData.m_WebViewUrl;
				m_CurrentStep = GachaUtility.GetPlayNum(gachaData) + 1;
				m_MaxStep = gachaData.m_WonLimit;
				m_StartAt = gachaData.m_StartAt;
				m_EndAt = gachaData.m_EndAt;

				m_IsFirstBanner = GachaUtility.IsEnablePlayFirst10(gachaData);
				for (int i = 0; i < m_ButtonDatas.Length; i++)
				{
					m_ButtonDatas[i] = new UIGachaButtonData();
				}
				if (!GachaUtility.IsExistPlayUnlimitedGem(gachaData))
				{
					// 日替わりがなければ日替わりボタン非表示(宝石)
					m_ButtonDatas[(int)eCostPattern.Day].m_Exist = false;
				}
				else
				{ 
					// 日替わり有れば
					m_ButtonDatas[(int)eCostPattern.Day].m_PlayType = GachaDefine.ePlayType.Unlimited;
					m_ButtonDatas[(int)eCostPattern.Day].m_Exist = true;
					m_ButtonDatas[(int)eCostPattern.Day].m_CostNum = gachaData.m_Cost_UnlimitedGem1;
					if (GachaUtility.IsEnablePlayUnlimitedGem(gachaData))
					{
						// 購入可能なら、ボタン有効
						m_ButtonDatas[(int)eCostPattern.Day].m_Interactable = true;
					}
					else
					{
						// 購入不可能なら、ボタン無効
						m_ButtonDatas[(int)eCostPattern.Day].m_Interactable = false;
					}
				}

				// The Single slot starts as a one-gem pull only when that play is enabled; the
				// item check below can still replace it.
				if (!GachaUtility.IsEnablePlayGem1(gachaData))
				{
					m_ButtonDatas[(int)eCostPattern.Single].m_Exist = false;
				}
				else
				{
					m_ButtonDatas[(int)eCostPattern.Single].m_PlayType = GachaDefine.ePlayType.Gem1;
					m_ButtonDatas[(int)eCostPattern.Single].m_Exist = true;
					m_ButtonDatas[(int)eCostPattern.Single].m_CostNum = gachaData.m_Cost_Gem1;
					m_ButtonDatas[(int)eCostPattern.Single].m_Interactable = true;
				}

				if (!GachaUtility.IsEnablePlayGem10(gachaData))
				{
					m_ButtonDatas[(int)eCostPattern.Multi].m_Exist = false;
				}
				else
				{
					// The first ten-pull uses its own cost and sets the First10 condition, which
					// GachaButton turns into separate art.
					if (GachaUtility.IsEnablePlayFirst10(gachaData))
					{
						// 初回10連
						m_ButtonDatas[(int)eCostPattern.Multi].m_PlayType = GachaDefine.ePlayType.Gem10;
						m_ButtonDatas[(int)eCostPattern.Multi].m_Exist = true;
						m_ButtonDatas[(int)eCostPattern.Multi].m_CostNum = gachaData.m_Cost_First10;
						m_ButtonDatas[(int)eCostPattern.Multi].m_Interactable = true;
						m_ButtonDatas[(int)eCostPattern.Multi].m_ExCondition = eExCondition.First10;
					}
					else
					{
						// 通常10連
						m_ButtonDatas[(int)eCostPattern.Multi].m_PlayType = GachaDefine.ePlayType.Gem10;
						m_ButtonDatas[(int)eCostPattern.Multi].m_Exist = true;
						m_ButtonDatas[(int)eCostPattern.Multi].m_CostNum = gachaData.m_Cost_Gem10;
						m_ButtonDatas[(int)eCostPattern.Multi].m_Interactable = true;
					}
				}

				// アイテム所有数による上書きチェック
				if (GachaUtility.IsExistPlayItem(gachaData))
				{
					// If the ticket cannot be used but a gem single pull exists, neither branch
					// runs, and the gem button is kept.
					if (GachaUtility.IsEnablePlayItem(gachaData))
					{// 利用可能なら無条件で上書き
						m_ButtonDatas[(int)eCostPattern.Single].m_PlayType = GachaDefine.ePlayType.Item;
						m_ButtonDatas[(int)eCostPattern.Single].m_Exist = true;
						m_ButtonDatas[(int)eCostPattern.Single].m_ItemID = gachaData.m_Cost_ItemID;
						m_ButtonDatas[(int)eCostPattern.Single].m_CostNum = gachaData.m_Cost_ItemAmount;
						m_ButtonDatas[(int)eCostPattern.Single].m_Interactable = true;
					}
					else if (!m_ButtonDatas[(int)eCostPattern.Single].m_Exist)
					{// 石でガチャが引けない時はチケットガチャが押せるように
						m_ButtonDatas[(int)eCostPattern.Single].m_PlayType = GachaDefine.ePlayType.Item;
						m_ButtonDatas[(int)eCostPattern.Single].m_Exist = true;
						m_ButtonDatas[(int)eCostPattern.Single].m_ItemID = gachaData.m_Cost_ItemID;
						m_ButtonDatas[(int)eCostPattern.Single].m_CostNum = gachaData.m_Cost_ItemAmount;
						m_ButtonDatas[(int)eCostPattern.Single].m_Interactable = false;
					}
				}
			}

			/// <summary>
			/// A step gacha uses only the Single slot, and Day and Multi stay hidden.
			/// GetCurrentStep is zero-based here because it indexes m_Steps: a return of 0 shows
			/// step 1 and charges m_Steps[0]'s cost. Unlimited gems are chosen when the step allows
			/// them, otherwise the limited-gem cost applies. Either way the button is enabled.
			/// </summary>
			public UIGachaData(Gacha.StepGachaData gachaData)
			{
				m_IsStep = true;
				m_GachaID = gachaData.m_ID;
				m_GachaBannerID = gachaData.m_BannerID;

				m_Url = gachaData.m_WebViewUrl;
				m_CurrentStep = GachaUtility.GetCurrentStep(gachaData) + 1;
				m_MaxStep = GachaUtility.GetMaxStep(gachaData);
				m_StartAt = gachaData.m_StartAt;
				m_EndAt = gachaData.m_EndAt;

				for (int i = 0; i < m_ButtonDatas.Length; i++)
				{
					m_ButtonDatas[i] = new UIGachaButtonData();
				}
				m_ButtonDatas[(int)eCostPattern.Day].m_Exist = false;
				m_ButtonDatas[(int)eCostPattern.Multi].m_Exist = false;

				m_ButtonDatas[(int)eCostPattern.Single].m_PlayType = GachaDefine.ePlayType.Gem1;
				if (GachaUtility.IsEnablePlayUnlimitedGemStep(gachaData))
				{
					// 日替わり宝石３枚払うか
					m_ButtonDatas[(int)eCostPattern.Single].m_PlayType = GachaDefine.ePlayType.Unlimited;
					m_ButtonDatas[(int)eCostPattern.Single].m_Exist = true;
					m_ButtonDatas[(int)eCostPattern.Single].m_CostNum = gachaData.m_Steps[GachaUtility.GetCurrentStep(gachaData)].m_Cost_UnlimitedGem;
				}
				else
				{
					// 宝石100円払うか
					m_ButtonDatas[(int)eCostPattern.Single].m_PlayType = GachaDefine.ePlayType.Gem1;
					m_ButtonDatas[(int)eCostPattern.Single].m_Exist = true;
					m_ButtonDatas[(int)eCostPattern.Single].m_CostNum = gachaData.m_Steps[GachaUtility.GetCurrentStep(gachaData)].m_Cost_LimitedGem;
				}
				m_ButtonDatas[(int)eCostPattern.Single].m_Interactable = true;
			}
		}

		[SerializeField]
		private AnimUIPlayer[] m_AnimList;

		[SerializeField]
		private UIGroup m_MainGroup;

		[SerializeField]
		private GachaDetailGroup m_GachaDetailGroup;

		[SerializeField]
		private WebViewGroup m_WebviewGroup;

		[SerializeField]
		private InfiniteScrollEx m_GachaScroll;
		[SerializeField]
		private AnimUIPlayer m_GachaDataAnim;
		[SerializeField]
		private GachaButton m_DayButton;
		[SerializeField]
		private GachaButton m_SingleButton;
		[SerializeField]
		private GachaButton m_MultiButton;
		[SerializeField]
		private Text m_UnlimitedGemNumText;
		[SerializeField]
		private Text m_LimitedGemNumText;
		[SerializeField]
		private GameObject m_TicketNumObj;
		[SerializeField]
		private Text m_TicketHaveNumText;
		[SerializeField]
		private VariableIcon m_TicketHaveNumIcon;
		[SerializeField]
		private Text m_PeriodText;

		/// <summary>
		/// Countdown in seconds before the per-gacha panel and buttons reappear in Idle. It runs
		/// down only while that panel is hidden, and each drag resets it to BUTTON_APPEAR_WAIT.
		/// </summary>
		private float m_ButtonAppearWait;

		private eStep m_Step;

		private ABResourceLoader m_Loader;
		private ABResourceObjectHandler m_Hndl;
		/// <summary>
		/// This flag is set once the banner sprites have been assigned, so Prepare does that work
		/// only once per load. LoadBanner clears it again.
		/// </summary>
		private bool m_IsDonePrepare = false;

		/// <summary>
		/// Parallel to m_GachaDataList and to the scroll items: entry i in each refers to the same
		/// gacha.
		/// </summary>
		private System.Collections.Generic.List<GachaBannerItemData> m_GachaBannerDataList = new System.Collections.Generic.List<GachaBannerItemData>();
		private Gacha m_Gacha;

		private System.Collections.Generic.List<UIGachaData> m_GachaDataList; 

		//=================================================================
		// プロパティ、アクション
		//=================================================================
		public event System.Action<int, GachaDefine.ePlayType> OnClickDecideButton;
		public event System.Action<int, GachaDefine.ePlayType> OnClickDecideStepButton;
		//=================================================================
		// Unity関数
		//=================================================================
		private void Start()
		{

		}

		/// <summary>
		/// Setup must run before PlayIn, because ChangeStep uses the m_GameObject set here. Normal
		/// gachas are added before step gachas.
		/// </summary>
		public void Setup(Gacha gacha)
		{
			m_Gacha = gacha;

			m_GameObject = gameObject;

			m_GachaScroll.Setup();
			m_GachaDetailGroup.Setup();

			m_GachaDataList = new System.Collections.Generic.List<UIGachaData>();
			m_GachaDataList.Clear();

			System.Collections.Generic.List<Gacha.GachaData> gachaDataList = gacha.GetGachaList();

			for (int i = 0; i < gachaDataList.Count; i++)
			{
				// バナーのデータ作成
				UIGachaData gachaData = new UIGachaData(gachaDataList[i]);
				GachaBannerItemData addData = new GachaBannerItemData(gachaData.m_GachaBannerID, gachaData.m_CurrentStep, gachaData.m_MaxStep, gachaData.m_IsFirstBanner);
				// バナーのデータ保持
				m_GachaBannerDataList.Add(addData);
				// バナー追加
				m_GachaScroll.AddItem(addData);
				m_GachaDataList.Add(gachaData);
			}

			System.Collections.Generic.List<Gacha.StepGachaData> gachaStepDataList = gacha.GetStepGachaList();

			for (int i = 0; i < gachaStepDataList.Count; i++)
			{
				// バナーのデータ作成
				UIGachaData gachaData = new UIGachaData(gachaStepDataList[i]);
				GachaBannerItemData addData = new GachaBannerItemData(gachaData.m_GachaBannerID, gachaData.m_CurrentStep, gachaData.m_MaxStep, gachaData.m_IsFirstBanner);
				// バナーのデータ保持
				m_GachaBannerDataList.Add(addData);
				// バナー追加
				m_GachaScroll.AddItem(addData);
				m_GachaDataList.Add(gachaData);
			}

			m_DayButton.OnClickGachaButton += OnClickButtonCallback;
			m_SingleButton.OnClickGachaButton += OnClickButtonCallback;
			m_MultiButton.OnClickGachaButton += OnClickButtonCallback;

			// スクロールを動く時はコールバックを登録
			if (m_GachaDataList.Count > 1)
			{ 
				// Drag handling is registered only when more than one gacha is listed.
				m_GachaScroll.OnDragAction += OnScrollCallBack;
			}
			// 可変UIを非表示にしておく
			m_GachaDataAnim.Hide();

			// チケットボタンを非表示にしておく
			m_TicketNumObj.SetActive(false);

			m_UnlimitedGemNumText.text = UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.UnlimitedGem, true);
			m_LimitedGemNumText.text = UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.LimitedGem, true);

			m_Loader = new ABResourceLoader(-1);
			LoadBanner();
		}

		public void Refresh()
		{
			m_UnlimitedGemNumText.text = UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.UnlimitedGem, true);
			m_LimitedGemNumText.text = UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.LimitedGem, true);
		}

		/// <summary>
		/// Unloads any earlier handle before starting a new load. It clears m_IsDonePrepare so that
		/// Prepare assigns the sprites again when the load finishes.
		/// </summary>
		private void LoadBanner()
		{
			if (m_Hndl != null)
			{
				m_Loader.Unload(m_Hndl);
			}
			m_Hndl = m_Loader.Load(BANNER_PATH);
			m_IsDonePrepare = false;
		}

		/// <summary>
		/// Clears the banner data, destroys the scroll and unloads the bundle handle. The log
		/// reports whether the loader still holds any loaded object.
		/// </summary>
		public override void Destroy()
		{
			m_GachaBannerDataList.Clear();
			m_GachaScroll.Destroy();

			if (m_Hndl != null)
			{
				m_Loader.Unload(m_Hndl);
				m_Hndl = null;
			}

			Debug.Log(("Loader Unload isExistLoaded " + m_Loader.IsExistLoadedObj()));
		}

		/// <summary>
		/// On a drag, this closes the per-gacha panel if it is opening or shown and restarts the
		/// countdown. Idle later reopens the panel with the button states of the newly selected
		/// gacha.
		/// </summary>
		public void OnScrollCallBack()
		{
			// アニメーション再生中ならクローズ
			if (m_GachaDataAnim.State == AnimUIPlayer.STATE_IN || m_GachaDataAnim.State == AnimUIPlayer.STATE_WAIT)
			{
				m_GachaDataAnim.PlayOut();
			}
			// アニメーション再生用カウンターリセット
			m_ButtonAppearWait = BUTTON_APPEAR_WAIT;
		}

		void Update()
		{
			switch (m_Step)
			{
				case eStep.Hide:
					// DO_NOTHING
					break;
				case eStep.Prepare:
					if (!m_IsDonePrepare)
					{
						// The loader is advanced by hand each frame until the handle reports done.
						m_Loader.Update();
						if (m_Hndl != null &&
							m_Hndl.IsDone())
						{
							// バナー画像を登録
							for (int i = 0; i < m_GachaBannerDataList.Count; i++)
							{
								string bannerName = null;
								Sprite foundSprite = null;
								// A first ten-pull banner tries the First-prefixed sprite first.
								// If that is missing, or the banner is not flagged, the plain
								// prefix is tried. If neither name is found, the data keeps a null
								// sprite.
								if (m_GachaBannerDataList[i].m_IsFirstBanner)
								{
									bannerName = BANNER_NAME_BASE_FIRST + m_GachaBannerDataList[i].m_GachaBannerID;
									foundSprite = null;
									for (int j = 0; j < m_Hndl.Objs.Length; j++)
									{
										if (m_Hndl.Objs[j] is Sprite && m_Hndl.Objs[j].name == bannerName)
										{
											foundSprite = m_Hndl.Objs[j] as Sprite;
											break;
										}
									}
								}
								if (foundSprite == null)
								{
									bannerName = BANNER_NAME_BASE + m_GachaBannerDataList[i].m_GachaBannerID;
									for (int j = 0; j < m_Hndl.Objs.Length; j++)
									{
										if (m_Hndl.Objs[j] is Sprite && m_Hndl.Objs[j].name == bannerName)
										{
											foundSprite = m_Hndl.Objs[j] as Sprite;
											break;
										}
									}
								}

								m_GachaBannerDataList[i].SetSprite(foundSprite);

							}
							m_GachaScroll.Refresh();

							ChangeStep(eStep.In);
							for (int i = 0; i < m_AnimList.Length; i++)
							{
								m_AnimList[i].PlayIn();
							}
							m_MainGroup.Open();

							m_IsDonePrepare = true;
						}
					}
					break;
				case eStep.In:
					// Leaves In only after every listed animation has ended and the main group is
					// no longer animating its open or close.
					bool isEndAllAnim = true;
					for (int i = 0; i < m_AnimList.Length; i++)
					{
						if (!m_AnimList[i].IsEnd)
						{
							isEndAllAnim = false;
							break;
						}
					}

					if (m_MainGroup.IsPlayingInOut)
					{
						isEndAllAnim = false;
					}

					// 再生終わってたらIdle
					if (isEndAllAnim)
					{
						// TutorialGuideTitle_1
						GameSystem gameSys = GameSystem.Inst;
						eTutorialSeq tutorialSeq = gameSys.TutorialMng.GetTutoarialSeq();
						// During the tutorial step just before the gacha pull, a guide message
						// opens as the screen becomes usable.
						if (tutorialSeq == eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay)
						{
							gameSys.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.TutorialGuideTitle_1, eText_MessageDB.TutorialGuideMessage_1, null);
						}
						ChangeStep(eStep.Idle);
					}
					break;
				case eStep.Idle:
					// 可変UIのアニメーション再生
					if (m_ButtonAppearWait < 0)
					{
						m_ButtonAppearWait = 0.0f;
						m_GachaDataAnim.PlayIn();
						UpdateButtonState();
					}

					// UIのアニメーションが再生されていなければ、タイマーを寝かせていく
					if (m_GachaDataAnim.State == AnimUIPlayer.STATE_HIDE)
					{
						m_ButtonAppearWait -= Time.deltaTime;
					}
					break;
				case eStep.Out:
					// アニメーション終わってたらEnd

					bool isEndAllAnim_out = true;
					for (int i = 0; i < m_AnimList.Length; i++)
					{
						if (!m_AnimList[i].IsEnd)
						{
							isEndAllAnim_out = false;
							break;
						}
					}
					if (m_MainGroup.IsPlayingInOut)
					{
						isEndAllAnim_out = false;
					}

					if (isEndAllAnim_out)
					{
						ChangeStep(eStep.End);
					}
					break;
				case eStep.End:
					break;
			}
		}

		//=================================================================
		// protected関数
		//=================================================================
		private enum eStep
		{
			Hide = 0,
			Prepare,	// 準備完了待ち
			In,			// 開く演出
			Idle,		// 開いてる間
			Out,		// 閉じる演出
			End,		// 完了
		}

		/// <summary>
		/// Input is enabled only in Idle. Hide deactivates the object, and End leaves its active
		/// state unchanged.
		/// </summary>
		private void ChangeStep(eStep step)
		{
			m_Step = step;

			switch (m_Step)
			{
				case eStep.Hide:
					SetEnableInput(false);
					m_GameObject.SetActive(false);
					break;
				case eStep.Prepare:
					m_GameObject.SetActive(true);
					SetEnableInput(false);
					break;
				case eStep.In:
					m_GameObject.SetActive(true);
					SetEnableInput(false);
					break;
				case eStep.Idle:
					m_GameObject.SetActive(true);
					SetEnableInput(true);
					break;
				case eStep.Out:
					m_GameObject.SetActive(true);
					SetEnableInput(false);
					break;
				case eStep.End:
					SetEnableInput(false);
					break;
			}
		}
		//=================================================================
		// public関数
		//=================================================================
		public override void PlayIn()
		{
			ChangeStep(eStep.Prepare);
		}

		/// <summary>
		/// The step is set to Out before the close animations start, so Update waits for them and
		/// then moves to End.
		/// </summary>
		public override void PlayOut()
		{
			ChangeStep(eStep.Out);
			for (int i = 0; i < m_AnimList.Length; i++)
			{
				m_AnimList[i].PlayOut();
			}
			m_MainGroup.Close();
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		/// <summary>
		/// Receives the slot stored by the pressed GachaButton; None and Num are ignored.
		/// </summary>
		public void OnClickButtonCallback(eCostPattern costPattern)
		{
			switch (costPattern)
			{
				case eCostPattern.Day:
					OnClickUnlimitedGemButtonCallBack();
					break;
				case eCostPattern.Single:
					OnClickSingleButtonCallBack();
					break;
				case eCostPattern.Multi:
					OnClickMultiButtonCallBack();
					break;
			}
		}

		/// <summary>
		/// Only the Single slot tells step gachas apart and raises OnClickDecideStepButton for
		/// them. Multi and Day always raise OnClickDecideButton, and step gachas keep those slots
		/// hidden.
		/// </summary>
		public void OnClickSingleButtonCallBack()
		{
			UIGachaData data = m_GachaDataList[m_GachaScroll.GetNowSelectDataIdx()];

			if (data.m_IsStep)
			{
				if (OnClickDecideStepButton != null) OnClickDecideStepButton(data.m_GachaID, data.m_ButtonDatas[(int)eCostPattern.Single].m_PlayType);
			}
			else
			{
				if (OnClickDecideButton != null) OnClickDecideButton(data.m_GachaID, data.m_ButtonDatas[(int)eCostPattern.Single].m_PlayType);
			}
		}

		public void OnClickMultiButtonCallBack()
		{
			UIGachaData data = m_GachaDataList[m_GachaScroll.GetNowSelectDataIdx()];
			if (OnClickDecideButton != null) OnClickDecideButton(data.m_GachaID, data.m_ButtonDatas[(int)eCostPattern.Multi].m_PlayType);
		}

		public void OnClickUnlimitedGemButtonCallBack()
		{
			UIGachaData data = m_GachaDataList[m_GachaScroll.GetNowSelectDataIdx()];
			if (OnClickDecideButton != null) OnClickDecideButton(data.m_GachaID, data.m_ButtonDatas[(int)eCostPattern.Day].m_PlayType);
		}

		/// <summary>
		/// Called from Idle when the panel reappears, using the gacha at the scroll's current
		/// selection.
		/// </summary>
		private void UpdateButtonState()
		{
			int selectIdx = m_GachaScroll.GetNowSelectDataIdx();

			UIGachaData gachaData = m_GachaDataList[selectIdx];

			if (gachaData == null)
			{
				return;
			}

			TimeSpan timeSpan = gachaData.m_EndAt - gachaData.m_StartAt;
			// A span of 365 days or more shows the no-period text. A shorter span shows start and
			// end month, day, weekday, hour and minute; e.g. 1 March to 15 March is 14 days, so
			// the dates are shown.
			if (timeSpan.TotalDays >= 365)
			{
				m_PeriodText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.GachaSelectPeriodNoExist);
			}
			else
			{
				m_PeriodText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.GachaSelectPeriod, gachaData.m_StartAt.Month, gachaData.m_StartAt.Day, UIUtility.GetDayOfWeek(gachaData.m_StartAt.DayOfWeek), gachaData.m_StartAt.Hour, gachaData.m_StartAt.Minute, gachaData.m_EndAt.Month, gachaData.m_EndAt.Day, UIUtility.GetDayOfWeek(gachaData.m_EndAt.DayOfWeek), gachaData.m_EndAt.Hour, gachaData.m_EndAt.Minute);
			}

			System.Collections.Generic.List<GachaButton> buttonList = new System.Collections.Generic.List<GachaButton>();
			buttonList.Add(m_DayButton);
			buttonList.Add(m_SingleButton);
			buttonList.Add(m_MultiButton);

			int buttonUseCount = 0;

			m_TicketNumObj.SetActive(false);

			// Slot i is applied to the i-th button in Day, Single, Multi order, so each button
			// reports its own slot when clicked. The loop after this hides any buttons beyond the
			// number of slots.
			for (int i = 0; i < gachaData.m_ButtonDatas.Length; i++)
			{
				if (buttonUseCount < buttonList.Count)
				{
					UIGachaData.UIGachaButtonData buttonData = gachaData.m_ButtonDatas[i];
					buttonList[buttonUseCount++].Apply((eCostPattern)i, buttonData);

					// The ticket counter is shown for each slot whose item the user holds. If
					// several slots qualify, the last one processed sets the icon and count.
					if (GameSystem.Inst.UserDataMng.GetItemNum(buttonData.m_ItemID) > 0)
					{
						m_TicketNumObj.SetActive(true);
						m_TicketHaveNumIcon.ApplyItem(buttonData.m_ItemID);
						m_TicketHaveNumText.text = UIUtility.ItemHaveNumToString(GameSystem.Inst.UserDataMng.GetItemNum(buttonData.m_ItemID), true) +
							GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonTicketNum);
					}
				}
			}
			for (; buttonUseCount < buttonList.Count; buttonUseCount++)
			{
				GachaButton button = buttonList[buttonUseCount];
				button.gameObject.SetActive(false);
			}
		}

		public void OnClickURLCallBack()
		{
			UIGachaData data = m_GachaDataList[m_GachaScroll.GetNowSelectDataIdx()];
			m_WebviewGroup.Open(data.m_Url);
		}

		/// <summary>
		/// Requests the box contents for the selected gacha. The response handler passes m_Gacha's
		/// pickup and full character ID lists to the detail group and opens it.
		/// </summary>
		public void OnClickOpenGachaDetailButton()
		{ 
			UIGachaData data = m_GachaDataList[m_GachaScroll.GetNowSelectDataIdx()];
			m_Gacha.Request_GachaBox(data.m_GachaID, OnResponseRequestGachaBox, true);
		}

		private void OnResponseRequestGachaBox()
		{
			UIGachaData data = m_GachaDataList[m_GachaScroll.GetNowSelectDataIdx()];

			m_GachaDetailGroup.SetLineUpCharacterIds(m_Gacha.GetBoxPickupCharaIDs(), m_Gacha.GetBoxCharaIDs());
			m_GachaDetailGroup.Open();
		}
	}
}

/*
 * Drives an information menu that shows a banner list and a web view in one of two modes. Top mode
 * shows a tab's page, and Details mode shows a single URL. Setup opens the menu through
 * OpenWindow, which picks the mode and URL and starts a step machine. Update then walks the steps
 * In, ChildWindowOpen, WebWindowClose, WebWindowOpen and Idle, moving on only once the animations,
 * banner load or UI groups that a step waits on are done, while ChangeStep runs each step's entry
 * action. PlayOut plays the exit animations and blocks input until Update reaches End, which
 * IsMenuEnd reports.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class InfoUI : MenuUIBase
	{
		/// <summary>
		/// Order must match m_TabButtons and m_SwapObjects, because a tab's int value is the array
		/// index compared in SetSelectTab, and Max sizes the button array.
		/// </summary>
		public enum eTabButton
		{
			Notice = 0,
			Mente,
			Update,//追加修正のお知らせ

			Max
		}

		//-------------------------
		enum eStep
		{
			/// <summary>
			/// Update has no case for Hide or End, so both are resting states, and Update makes at
			/// most one step change per frame.
			/// </summary>
			Hide = 0,
			In,
			ChildWindowOpen,  //WindowOpenから分離
			WebWindowClose,   //WindowOpenから分離
			WebWindowOpen,    //WindowOpenから分離
			Idle,
			Out,
			End,
		}

		enum eType
		{
			/// <summary>
			/// Top shows the banner list and a tab page that can call back into this menu; Details
			/// shows one URL in its own web view area with no callback.
			/// </summary>
			Top = 0,
			Details,

			Max
		}

		[SerializeField]
		private	AnimUIPlayer[]	m_AnimList	= null;
		[SerializeField]
		private UIGroup m_BGGroup = null;

		[SerializeField]
		private UIGroup m_TopUIGroup = null;
		[SerializeField]
		private UIGroup m_DetailUIGroup = null;

		[SerializeField]
		private ScrollViewBase		m_ScrollView	= null;

		[SerializeField]
		private CustomButton m_BackButton = null;

		[SerializeField]
		private CustomButton[] m_TabButtons = new CustomButton[(int)eTabButton.Max];

		// タブ選択時の色設定
		private SwapObj[] m_SwapObjects;

		private eStep		m_Step	= eStep.Hide;

		/// <summary>
		/// URL that the next WebWindowOpen step loads; SetSelectTab sets it in Top mode and
		/// OpenWindow sets it in Details mode.
		/// </summary>
		private string			m_ActiveURL = "";

		private eType	m_Type = eType.Top;
		/// <summary>
		/// Max means no tab has been chosen yet, in which case OpenWindow(null) falls back to the
		/// first tab.
		/// </summary>
		private eTabButton m_SelectTab = eTabButton.Max;

		private InfoBannerLoader		m_BannerLoader	= null;
		/// <summary>
		/// Set by the banner request callback; the In step waits for it before preparing banners.
		/// </summary>
		private bool		m_isDoneRequest = false;

		[SerializeField]
		private RectTransform m_WebViewTargetForTop = null;
		[SerializeField]
		private RectTransform m_WebViewTargetForDetails = null;

		[SerializeField]
		private WebViewGroup m_WebViewGroup = null;

		/// <summary>
		/// Needs m_SwapObjects, which Setup fills, so Setup must run before any tab is selected.
		/// Each tab maps to a fixed ID passed to WebDataListUtil, and a value outside the three
		/// cases, such as Max, leaves m_ActiveURL unchanged.
		/// </summary>
		private void SetSelectTab(eTabButton tab)
		{
			int idx = (int)tab;
			// Swap state 1 marks the selected button and 0 marks the rest; for Notice (0), only
			// button 0 gets 1.
			for (int i = 0; i < m_TabButtons.Length; i++)
			{
				// タブが選択されていたらその色を変える
				m_SwapObjects[i].Swap(idx == i ? 1 : 0);
			}

			m_SelectTab = tab;

			// Without a web view group the URL is not updated, though the highlight and
			// m_SelectTab still change.
			if (m_WebViewGroup != null)
			{
				switch (m_SelectTab)
				{
					case eTabButton.Notice:
						m_ActiveURL = WebDataListUtil.GetIDToAdress(1010);
						break;
					case eTabButton.Mente:
						m_ActiveURL = WebDataListUtil.GetIDToAdress(1011);
						break;
					case eTabButton.Update:
						m_ActiveURL = WebDataListUtil.GetIDToAdress(1012);
						break;
				}
			}
		}

		/// <summary>
		/// Messages from the web view are treated as URLs to open in Details mode, but only while
		/// Top is showing; in Details mode they are only logged.
		/// </summary>
		private void CallbackFromWebView(string msg)
		{
			Debug.Log("CallbackFromWebView : msg = " + msg);

			if (m_Type != eType.Top)
				return;

			OnClickBannerButton(msg);
		}

		/// <summary>
		/// Clears both fields after destroying them, so a second call does nothing.
		/// </summary>
		private void OnDestroy()
		{
			if(m_ScrollView != null)
			{
				m_ScrollView.Destroy();
				m_ScrollView = null;
			}
			if(m_BannerLoader != null)
			{
				m_BannerLoader.Destroy();
				m_BannerLoader = null;
			}
		}

		public void OnClickTabButton( int tabButtonIdx )
		{
			switch(tabButtonIdx)
			{
				case (int)eTabButton.Notice:
				{
					break;
				}
				case (int)eTabButton.Mente:
				{
					break;
				}
				case (int)eTabButton.Update:
				{
					break;
				}
			}

			// The index is cast as given; OpenWindow(null) then returns to Top mode and reloads
			// with the chosen tab's URL.
			SetSelectTab((eTabButton)tabButtonIdx);
			OpenWindow(null);
		}

		/// <summary>
		/// A null startUrl opens Top mode and any URL opens Details mode directly. The swap objects
		/// and banner loader are created only on the first call, so the banner request is sent once
		/// per instance.
		/// </summary>
		public void Setup(string startUrl)
		{
			//タブボタンの色変更用オブジェクトを参照
			if (m_SwapObjects == null)
			{
				m_SwapObjects = new SwapObj[m_TabButtons.Length];
				for (int i = 0; i < m_TabButtons.Length; i++)
				{
					m_SwapObjects[i] = m_TabButtons[i].GetComponent<SwapObj>();
				}
			}
			
			// Must follow the swap object lookup, since OpenWindow(null) selects a tab.
			OpenWindow(startUrl);

			if (m_BannerLoader == null)
			{
				m_BannerLoader = new InfoBannerLoader();
				// 横長用
				m_BannerLoader.Prepare(InfoBannerLoader.eBannerType.Large);
				m_BannerLoader.Request_InfoBanner(OnDoneRequest);
			}
		}

		/// <summary>
		/// During Idle, staying in the same mode only reopens the web view, while switching mode
		/// goes through ChildWindowOpen to swap the UI groups; from any other step the full In
		/// sequence starts. For example, tapping a banner while Idle in Top changes the mode to
		/// Details, so the detail group opens and the top group closes.
		/// </summary>
		private void OpenWindow(string url)
		{
			eType oldType = m_Type;

			if(url == null)
			{
				m_Type = eType.Top;
				m_WebViewGroup.targetRect = m_WebViewTargetForTop;

				SetSelectTab((m_SelectTab == eTabButton.Max) ? 0 : m_SelectTab);
			}
			else
			{
				m_Type = eType.Details;
				m_WebViewGroup.targetRect = m_WebViewTargetForDetails;
				m_ActiveURL = url;
			}

			if (m_Step == eStep.Idle)
			{
				if (oldType == m_Type)
				{
					//情報窓の内容は変わらないので、ウェブウィンドウだけを閉じる
					ChangeStep(eStep.WebWindowClose);
				}
				else
				{
					//情報窓の内容を変えるために当窓を閉じる
					ChangeStep(eStep.ChildWindowOpen);
				}
			}
			else
			{
				//初回の開閉処理
				ChangeStep(eStep.In);
			}
		}

		private void OnDoneRequest()
		{
			m_isDoneRequest = true;
		}

		/// <summary>
		/// Each frame this checks the wait condition of the current step and advances when it is
		/// met.
		/// </summary>
		private void Update()
		{
			switch (m_Step)
			{
				case eStep.In:
					{
						// In waits until no animation is still in STATE_IN, then until the banner
						// request and preparation finish.
						bool is_complete = true;
						for (int i = 0; i < m_AnimList.Length; i++)
						{
							// 全てのアニメが動き終わっているか
							if (m_AnimList[i].State == AnimUIPlayer.STATE_IN)
							{
								is_complete = false;
								break;
							}
						}
						if (!is_complete)
						{
							break;
						}
						if (m_isDoneRequest)
						{
							// Called every frame until IsDonePrepare reports done.
							m_BannerLoader.UpdatePrepare();

							if (!m_BannerLoader.IsDonePrepare())
							{
								break;
							}
							if (m_ScrollView != null)
							{
								m_ScrollView.Setup();
								for (int i = 0; i < m_BannerLoader.GetList().Count; i++)
								{
									// Only banners whose server time window contains now are
									// listed, and both ends count, so a banner whose end time
									// equals the server time still shows.
									if (m_BannerLoader.GetList()[i].m_StartTime <= SingletonMonoBehaviour<GameSystem>.Inst.ServerTime && m_BannerLoader.GetList()[i].m_EndTime >= SingletonMonoBehaviour<GameSystem>.Inst.ServerTime)
									{
										InfoUIScrollItemData _data = new InfoUIScrollItemData();
										{
											_data.m_ID = m_BannerLoader.GetList()[i].m_ID;
											_data.m_URL = m_BannerLoader.GetList()[i].m_Url;
											_data.m_Sprite = m_BannerLoader.GetSprite(m_BannerLoader.GetList()[i].m_ImgID);
											_data.m_startTime = m_BannerLoader.GetList()[i].m_StartTime;
											_data.m_endTime = m_BannerLoader.GetList()[i].m_EndTime;
											_data.m_InfoUI = this;
										}
										m_ScrollView.AddItem(_data);
									}
								}
							}

							// Reached even without a scroll view, in which case the menu opens
							// with no banner list.
							ChangeStep(eStep.ChildWindowOpen);
						}
					}
					break;
				// Waits until the target group is reported as open before moving on, so
				// the web view is reopened only after the group change has settled.
				case eStep.ChildWindowOpen:
					switch (m_Type)
					{
						case eType.Top:
							if (m_TopUIGroup.IsOpen())
							{
								ChangeStep(eStep.WebWindowClose);
							}
							break;
						case eType.Details:
							if (m_DetailUIGroup.IsOpen())
							{
								ChangeStep(eStep.WebWindowClose);
							}
							break;
					}
					break;
				// Waits for the web view to finish closing before reopening it with the current
				// URL.
				case eStep.WebWindowClose:
					if (!m_WebViewGroup.IsOpen())
					{
						ChangeStep(eStep.WebWindowOpen);
					}
					break;
				case eStep.WebWindowOpen:
					if (m_WebViewGroup.IsOpen())
					{
						ChangeStep(eStep.Idle);
					}
					break;
				// Idle is the only step that polls the Android back key, passing m_BackButton to
				// UIUtility.
				case eStep.Idle:
					UpdateAndroidBackKey();
					break;
				case eStep.Out:
					{
						// 全てのアニメが動き終わっているか
						bool is_complete = true;
						// Out waits until no animation is in STATE_OUT, then lifts the input block
						// that PlayOut set.
						for (int i = 0; i < m_AnimList.Length; i++)
						{
							if (m_AnimList[i].State == AnimUIPlayer.STATE_OUT)
							{
								is_complete = false;
								break;
							}
						}
						if (is_complete)
						{
							ChangeStep(eStep.End);
							SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(this.gameObject, false);
						}
					}
					break;
			}
		}
		/// <summary>
		/// Sets the step and runs its entry action once, while the waits for each step live in
		/// Update. Every step except Hide and End keeps the object active and input enabled.
		/// </summary>
		private void ChangeStep(eStep step)
		{
			m_Step = step;

			switch (m_Step)
			{
				case eStep.Hide:
					{
						SetEnableInput(false);
						this.gameObject.SetActive(false);
					}
					break;
				case eStep.In:
					{
						for (int i = 0; i < m_AnimList.Length; i++)
						{
							m_AnimList[i].PlayIn();
						}

						m_BGGroup.Open();

						this.gameObject.SetActive(true);
						SetEnableInput(true);
					}
					break;
				// The web view is closed first so it is not left open while the groups swap; then
				// the target group opens and the other closes if open.
				case eStep.ChildWindowOpen:
					//ウェブウィンドウは情報窓の子供（駆動）
					if (m_WebViewGroup.IsOpen())
					{
						m_WebViewGroup.Close();
					}
					switch (m_Type)
					{
						case eType.Top:
							m_TopUIGroup.Open();
							if (m_DetailUIGroup.IsOpen())
							{
								m_DetailUIGroup.Close();
							}
							break;
						case eType.Details:
							m_DetailUIGroup.Open();
							if (m_TopUIGroup.IsOpen())
							{
								m_TopUIGroup.Close();
							}
						break;
					}

					this.gameObject.SetActive(true);
					SetEnableInput(true);
					break;
				case eStep.WebWindowClose:
					if (m_WebViewGroup.IsOpen())
					{
						m_WebViewGroup.Close();
					}
					this.gameObject.SetActive(true);
					SetEnableInput(true);
					break;
				case eStep.WebWindowOpen:
					//基本的に当窓は表示中の前提。非表示だった場合は表示して開く(自動で拡張する)
					if (m_WebViewGroup.IsOpen())
					{
						m_WebViewGroup.Close();
					}

					// Only Top mode registers CallbackFromWebView, so messages from a Details page
					// are not routed back.
					switch (m_Type)
					{
						case eType.Top:
							m_WebViewGroup.Open(m_ActiveURL, CallbackFromWebView);
							break;
						case eType.Details:
							m_WebViewGroup.Open(m_ActiveURL);
							break;
					}

					//ウェブウィンドウは情報窓の子供（駆動）
					this.gameObject.SetActive(true);
					SetEnableInput(true);
					break;
				case eStep.Idle:
					this.gameObject.SetActive(true);
					SetEnableInput(true);
					break;
				case eStep.Out:
					{
						this.gameObject.SetActive(true);
						SetEnableInput(true);
					}
					break;
				case eStep.End:
					{
						SetEnableInput(false);
					}
					break;
			}
		}

		/// <summary>
		/// Restarts the In step without changing the mode or URL.
		/// </summary>
		public override void PlayIn()
		{
			ChangeStep(eStep.In);
		}

		/// <summary>
		/// Pairs with Update's Out step, which removes this input block once every exit animation
		/// has finished.
		/// </summary>
		public override void PlayOut()
		{
			m_BGGroup.Close();

			if(m_WebViewGroup.IsOpen())
			{
				m_WebViewGroup.Close();
			}

			ChangeStep(eStep.Out);

			for (int i=0; i< m_AnimList.Length; i++)
			{
				m_AnimList[i].PlayOut();
			}
			SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(this.gameObject, true);
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		public void OnBackButtonCallBack()
		{
			// In Top mode, back closes the whole menu; in Details mode it returns to Top and
			// reloads the selected tab's page.
			switch(m_Type)
			{
				case eType.Top:
					//Top の場合のみAndroidバックキー検知対象
					PlayOut();
					break;

				case eType.Details:
					//Web窓表示中
					OpenWindow(null);
					break;
			}
		}

		public void OnCloseButtonCallBack()
		{
			PlayOut();
		}

		public void OnClickBannerButton( string url )
		{
			OpenWindow(url);
		}

		// Androidにおけるバックキー検知処理
		void UpdateAndroidBackKey()
		{
			UIUtility.UpdateAndroidBackKey(m_BackButton, null);
		}
	}
}

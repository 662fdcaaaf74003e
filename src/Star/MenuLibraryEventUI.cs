/*
 * Runs the library's scenario-replay menu. A Hide/In/Idle/Out/End step machine plays the entry and
 * exit animations. Meanwhile a chain of sub-groups is opened one at a time, and m_CurrentGroup
 * records which one is showing; the chain runs through categories, libraries, scenarios, titles,
 * characters, single-or-cross choice, summon list and summon lines. Setup must run first: it wires
 * each group's click event back into this class and collects the child UIGroups. Picking a
 * scenario saves the current path into the global MenuLibADVParam and raises OnTransit, and PlayIn
 * reads that record to reopen the same list.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Star
{
	namespace UI
	{
		namespace Menu
		{
			/// <summary>
			/// MenuLibraryEventUIはライブラリのADV用のUIです
			/// </summary>
			public class MenuLibraryEventUI : MenuUIBase
			{
				//=====================================================================================
				//[SerializeField]以下には黄色い文字で警告が出ていますが、
				//Inspectorで設定できるようにするためのものなので無視しておいてください。
				//=====================================================================================
				[SerializeField]
				private AnimUIPlayer[] m_AnimList = null;               // アニメーションするものリスト
                /// <summary>
                /// Top level. PlayIn opens it only when no saved record exists, and ExecuteBack
                /// returns here from the ADVLib and Title levels.
                /// </summary>
                [SerializeField] private UIGroup m_MainGroup = null;    // 分類ボタン Group
				/// <summary>
				/// Setup disables the main and event buttons when no library of their category is
				/// available.
				/// </summary>
				[SerializeField] private CustomButton m_MainScenarioButton = null;
				[SerializeField] private CustomButton m_EventScenarioButton = null;
				[SerializeField] private CustomButton m_CharaScenarioButton = null;
                [SerializeField] private MenuLibraryADVLibGroup     m_ADVLibGroup = null;     // ADVLib選択 Group
                [SerializeField] private MenuLibraryADVListGroup    m_ADVListGroup = null;    // ADVリストGroup
                [SerializeField] private MenuLibraryADVTitleGroup   m_TitleGroup = null;   // タイトルリスト Group
                [SerializeField] private MenuLibraryADVCharaGroup   m_CharaGroup = null;  // キャラリスト Group
				[SerializeField] private MenuLibrarySingleOrCrossGroup	m_SingleOrCrossGroup = null;
				[SerializeField] private MenuLibrarySummonGroup			m_SummonGroup = null;
				/// <summary>
				/// Plays a character's summon lines; its OnEnd event brings the menu back to the
				/// summon list through OnCloseFlavor.
				/// </summary>
				[SerializeField] private GachaPlay.GachaCharaFlavor		m_Flavor = null;
				/// <summary>
				/// Shown only while the flavor view is playing.
				/// </summary>
				[SerializeField] private GameObject						m_FlavorSkipButtonObj = null;

                // 現在のUIGroup
                private UIGroup[] m_UIGroups   = null;
                // 現在の階層
                public enum eUIGroup {
                    Main,   // メイン階層
                    ADVLib, // ADVLib
                    ADV,    // ADVList
                    Title,  // タイトル
                    Chara,  // キャラ
					SingleOrCross,	// ADV欲望状態
					Summon,			// 召喚演出
					Flavor,			// 召喚台詞
                }
                /// <summary>
                /// ExecuteBack chooses its action from this value, so every handler that opens a
                /// group also sets it.
                /// </summary>
                private eUIGroup m_CurrentGroup = eUIGroup.Main;    // 現在のGroup
                // 選択ADV
                public int  SelectADVID { get; set; }
                //　次のステップに行くために呼ぶコールバック
                public event System.Action OnTransit;
				// タイプ(キャラシナリオ)
				private int m_SingleOrCross = 0;
				// NPC表示UI
				private NPCCharaDisplayUI m_NpcUI = null;
				// 選択中のADVライブラリID
				private int m_ADVLibID = -1;
				// 選択中のキャラ
				private eCharaNamedType m_NamedType = eCharaNamedType.None;

                /// <summary>
                /// セットアップ/最初に1回呼ぶ
                /// </summary>
				public void Setup(NPCCharaDisplayUI npcUI)
				{
					// Kept for summon playback: its NPC is played out when the flavor view opens
					// and brought back as the Training NPC when it closes.
					m_NpcUI = npcUI;

					// GameObject
					m_GameObject = gameObject;

					// Starts with the home icon; PlayIn switches to the back icon when it reopens
					// a saved scenario list.
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(Global.GlobalSceneInfoWindow.eBackButtonIconType.Home);

                    // Each group is set up before its event is subscribed. Every handler below
                    // closes the group that raised it and opens the next level.
                    m_ADVLibGroup.Setup();
                    m_ADVLibGroup.OnClickADVLib += OnClickADVLibCallBack;
                    m_ADVListGroup.Setup();
                    m_ADVListGroup.OnClickADV += OnClickADVCallBack;
                    m_TitleGroup.Setup();
                    m_TitleGroup.OnClickTitle += OnClickADVTitleCallBack;
                    m_CharaGroup.Setup();
                    m_CharaGroup.OnClickNamed += OnClickNamedCallBack;

					m_SummonGroup.Setup();
					m_SummonGroup.OnClickSummon += OnClickSummonCallBack;

					// The flavor view and its skip button start hidden; only OnClickSummonCallBack
					// shows them.
					m_Flavor.gameObject.SetActive(false);
					m_FlavorSkipButtonObj.SetActive(false);
					m_Flavor.OnEnd	+= OnCloseFlavor;

                    SelectADVID         = -1;

					// Passing true also collects groups under inactive children, so groups that
					// are closed now are still waited on and closed later.
					m_UIGroups  = GetComponentsInChildren<UIGroup>( true );

					// メインシナリオ、イベントシナリオは無効かどうか
					m_MainScenarioButton.Interactable	= MenuUtility.GetAvailableADVLibrary(eADVLibraryCategory.Story).Count > 0;
					m_EventScenarioButton.Interactable	= MenuUtility.GetAvailableADVLibrary(eADVLibraryCategory.Event).Count > 0;
                }

				/// <summary>
				/// Moves Hide to In on PlayIn, In to Idle when animations finish, Idle to Out on
				/// PlayOut, and Out to End when they finish; IsMenuEnd reports End.
				/// </summary>
				private enum eStep
				{
					Hide = 0,
					In,
					Idle,
					Out,
					End
				}
				private eStep	m_Step = eStep.Hide;

				/// <summary>
				/// 更新
				/// </summary>
				void Update()
				{
					// Polled every frame. Only the In and Out steps do work, and each advances
					// only when no animator and no child UIGroup is still playing.
					switch(m_Step) {
						case eStep.Hide:
							break;

						case eStep.In:
							{
								bool	is_end = true;
								// One unfinished animator is enough to wait, so the loop stops at
								// the first.
								for(int i=0; i<m_AnimList.Length; i++) {
									if(!m_AnimList[i].IsEnd) {
										is_end = false;
										break;
									}
								}
                                // A UIGroup still playing its open or close animation also holds
                                // the step.
                                for (int i = 0; i < m_UIGroups.Length; i++)
                                {
                                    if (m_UIGroups[i].IsPlayingInOut)
                                    {     // UIGroupのアニメーション
                                        is_end = false;
                                    }
                                }
								if(is_end) {
									ChangeStep(eStep.Idle);
								}
							}
							break;

						case eStep.Idle:
							break;

						case eStep.Out:
							{
								// Same test as the In step, but completion leads to End, which
								// lets the owner detect the end through IsMenuEnd.
								bool	is_end = true;
								for(int i=0; i<m_AnimList.Length; i++) {
									if(!m_AnimList[i].IsEnd) {
										is_end = false;
										break;
									}
								}
                                for (int i = 0; i < m_UIGroups.Length; i++)
                                {
                                    if (m_UIGroups[i].IsPlayingInOut)
                                    {     // UIGroupのアニメーション
                                        is_end = false;
                                    }
                                }
								if(is_end) {
									ChangeStep(eStep.End);
								}
							}
							break;

						case eStep.End:
							break;
					}
				}

				/// <summary>
				/// ステップ切り替え
				/// </summary>
				private void ChangeStep(eStep step)
				{
					// Input is enabled only in Idle, so clicks are ignored while animations play.
					// Only Hide deactivates the object; End leaves it as it is.
					m_Step = step;

					switch(m_Step) {
						case eStep.Hide:
							SetEnableInput(false);
							m_GameObject.SetActive(false);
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
				
				/// <summary>
				/// 演出開始
				/// </summary>
				public override void PlayIn()
				{
					// The step is set to In before the animations start, so Update begins waiting
					// on them from the next frame.
					ChangeStep(eStep.In);

					for(int i=0; i<m_AnimList.Length; i++) {
						m_AnimList[i].PlayIn();
					}
                    // Holds the route saved by the last OnClickADVCallBack; null means no scenario
                    // was picked before, so the menu opens at the top level.
                    GameGlobalParameter.MenuLibraryADVParam param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam;
                    if (param != null)
                    {
                        // Library route: the scenario list for the saved library reopens with the
                        // saved scenario ID in the place where other calls pass -1. The level is
                        // set to ADV so that back leads to the library list.
                        if (param.m_AdvLibID != -1)
                        {
                            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.LibraryADV);
                            m_CurrentGroup = eUIGroup.ADV;
                            m_ADVListGroup.Open(MenuUtility.GetAvailableADVList(param.m_AdvLibID), param.m_AdvId);
                            m_ADVLibID = param.m_AdvLibID;
                        }
                        else if (param.m_Named != eCharaNamedType.None)
                        {
                            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.LibraryADV);
                            m_CurrentGroup = eUIGroup.ADV;
							m_SingleOrCross = param.m_SingleorCross;
							if( param.m_SingleorCross == 0 )
							{
								m_ADVListGroup.Open(MenuUtility.GetAvailableSingleADVList(param.m_Named), param.m_AdvId);
							}
							else
							{
								m_ADVListGroup.Open(MenuUtility.GetAvailableCrossADVList(param.m_Named), param.m_AdvId);
							}
                            m_NamedType = param.m_Named;
                        }
                    }
                    else
                    {
                        m_CurrentGroup = eUIGroup.Main;
                        m_MainGroup.Open();
                    }
				}

				/// <summary>
				/// 演出終了
				/// </summary>
				public override void PlayOut()
				{
					// Out is set first, so Update waits for both the animators and the closing
					// groups before reaching End.
					ChangeStep(eStep.Out);

					for(int i=0; i<m_AnimList.Length; i++) {
						m_AnimList[i].PlayOut();
					}

                    // Only groups that are open are closed.
                    for( int i=0; i<m_UIGroups.Length; i++ ) {
                        if( m_UIGroups[i].IsOpen() ) {
                            m_UIGroups[i].Close();
                        }
                    }
				}

				/// <summary>
				/// メニュー終了待ち
				/// </summary>
				public override bool IsMenuEnd()
				{
					return m_Step == eStep.End;
				}

				/// <summary>
				/// [Event] 戻るボタン
				/// </summary>
				public void OnBackButtonCallBack()
				{
				}

                /// <summary>
                /// [Event] カテゴリ選択
                /// </summary>
                public void OnClickCategoryCallBack(int btn) {
                    // Index 0 opens story libraries and 1 opens event libraries. Any other index,
                    // such as 2, opens the title list that starts the character path.
                    m_MainGroup.Close();
                    switch (btn) {
                        case 0:
                            {
                                m_CurrentGroup = eUIGroup.ADVLib;
                                m_ADVLibGroup.Open(eADVLibraryCategory.Story);
                            }
                            break;
                        case 1:
                            {
                                m_CurrentGroup = eUIGroup.ADVLib;
                                m_ADVLibGroup.Open(eADVLibraryCategory.Event);
                            }
                            break;
                        default:
                            {
                                m_CurrentGroup = eUIGroup.Title;
                                m_TitleGroup.Open();
                            }
                            break;
                    }
                    
                }

                /// <summary>
                /// [Event] タイトル選択
                /// </summary>
                public void OnClickADVTitleCallBack(eTitleType title) {
                    // The character list is filled for the chosen title before it is opened.
                    m_TitleGroup.Close();
                    m_CurrentGroup = eUIGroup.Chara;
                    m_CharaGroup.ListupTitleChara(title);
                    m_CharaGroup.Open();
                }
                /// <summary>
                /// [Event] ADVライブラリ選択
                /// </summary>
                public void OnClickADVLibCallBack( int advLibID ) {
                    // Choosing a library clears the character, so ExecuteBack and the saved record
                    // both follow the library route.
                    m_ADVLibID      = advLibID;
					m_NamedType		= eCharaNamedType.None;
                    m_ADVLibGroup.Close();
                    m_CurrentGroup = eUIGroup.ADV;
                    m_ADVListGroup.Open( MenuUtility.GetAvailableADVList(advLibID), -1);
                }

                /// <summary>
                /// Choosing a character sets the library ID to -1. PlayIn checks the library ID
                /// first, so this makes it follow the character branch next time.
                /// </summary>
                public void OnClickNamedCallBack( eCharaNamedType named ) {
                    m_NamedType     = named;
                    m_ADVLibID      = -1;
                    m_CurrentGroup = eUIGroup.SingleOrCross;
                    m_CharaGroup.Close();
                    m_SingleOrCrossGroup.Open( named );
                }
				/// <summary>
                /// [Event] ADV選択
                /// </summary>
                public void OnClickADVCallBack( int advID ) {
                    // A new record replaces the previous one. Both route fields are copied from
                    // the current path; PlayIn tries the library ID first and the character
                    // second.
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam             = new GameGlobalParameter.MenuLibraryADVParam();
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam.m_AdvId     = advID;
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam.m_AdvLibID  = m_ADVLibID;
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam.m_Named    = m_NamedType;
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam.m_SingleorCross = m_SingleOrCross;
                    SelectADVID = advID;

                    // Signals the owner that a scenario was chosen and the menu should move to its
                    // next step.
                    Action_Ext.Call( OnTransit );
                }
				/// <summary>
				/// Button 0 opens the summon list. Button 1 opens the single scenarios and sets the
				/// flag to 0; button 2 opens the cross scenarios and sets it to 1. Any other value
				/// closes the group without opening another.
				/// </summary>
				public void OnClickSingleOrCross( int btn ) {
					m_SingleOrCrossGroup.Close();
					switch( btn ) {
                        case 0:
                            {
								m_CurrentGroup = eUIGroup.Summon;
								m_SummonGroup.Open(m_NamedType);
                            }
                            break;
						case 1:
						{
							m_CurrentGroup = eUIGroup.ADV;
							m_ADVListGroup.Open(MenuUtility.GetAvailableSingleADVList(m_NamedType), -1);
							m_SingleOrCross = 0;
							break;
						}
						case 2:
						{
							m_CurrentGroup = eUIGroup.ADV;
							m_ADVListGroup.Open(MenuUtility.GetAvailableCrossADVList(m_NamedType), -1);
							m_SingleOrCross = 1;
							break;
						}
					}
				}

				/// <summary>
				/// Opens the flavor view for one character and plays the NPC out while it runs.
				/// </summary>
				public void OnClickSummonCallBack(int charaID)
				{
					m_SummonGroup.Close();
					m_CurrentGroup = eUIGroup.Flavor;
					m_Flavor.gameObject.SetActive(true);
					m_FlavorSkipButtonObj.SetActive(true);
					// The flavor view takes an array, so the chosen ID is wrapped as a one-element
					// array.
					m_Flavor.SetCharaIDs(new []{ charaID });
					m_Flavor.Open();

					m_NpcUI.PlayOut();
				}

				public void OnClickSkipFlavor()
				{
					// The skip button advances the flavor view one step; when it finishes, OnEnd
					// leads to OnCloseFlavor.
					m_Flavor.GoNext();
				}

				/// <summary>
				/// Runs from the flavor view's OnEnd. It reopens the summon list, brings back the
				/// Training NPC and hides the skip button.
				/// </summary>
				private void OnCloseFlavor()
				{
					m_SummonGroup.Open();
					m_CurrentGroup = eUIGroup.Summon;
					m_NpcUI.PlayInNpc(NpcIllust.eNpc.Training);
					m_FlavorSkipButtonObj.SetActive(false);
				}

                /// <summary>
                /// 戻る処理実行
                /// </summary>
                public bool ExecuteBack() {
                    switch( m_CurrentGroup ) {
                        case eUIGroup.Main: return true;
                        case eUIGroup.ADVLib:
                            m_CurrentGroup = eUIGroup.Main;
                            m_ADVLibGroup.Close();
                            m_MainGroup.Open();
                            return false;
                        case eUIGroup.ADV:
                            m_ADVListGroup.Close();
                            // The character path goes back to the single-or-cross choice. The
                            // library path reopens the library list for the category that the
                            // library DB stores for m_ADVLibID.
                            if ( m_NamedType != eCharaNamedType.None ) {
                                m_CurrentGroup = eUIGroup.SingleOrCross;
                                m_SingleOrCrossGroup.Open(m_NamedType);
                            } else {
                                m_CurrentGroup = eUIGroup.ADVLib;
                                m_ADVLibGroup.Open( ( eADVLibraryCategory )SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ADVLibraryListDB.GetParam(m_ADVLibID).m_Category );
                            }
                            return false;
                        case eUIGroup.Title:
                            m_CurrentGroup = eUIGroup.Main;
                            m_TitleGroup.Close();
                            m_MainGroup.Open();
                            return false;
                        case eUIGroup.Chara:
                            m_CurrentGroup = eUIGroup.Title;
                            m_CharaGroup.Close();
                            m_TitleGroup.Open();
                            return false;
						case eUIGroup.SingleOrCross:
                            m_CurrentGroup = eUIGroup.Chara;
                            m_SingleOrCrossGroup.Close();
                            // The title is not stored, so it is looked up from the character to
                            // rebuild the character list.
                            m_CharaGroup.ListupTitleChara( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.GetTitleType(m_NamedType) );
                            m_CharaGroup.Open();
                            return false;
						case eUIGroup.Summon:
							m_CurrentGroup = eUIGroup.SingleOrCross;
							m_SummonGroup.Close();
							m_SingleOrCrossGroup.Open();
							return false;
						// Restores the same state as OnCloseFlavor, but after closing the flavor
						// view directly.
						case eUIGroup.Flavor:
							m_CurrentGroup = eUIGroup.Summon;
							m_Flavor.Close();
							m_SummonGroup.Open();
							m_NpcUI.PlayInNpc(NpcIllust.eNpc.Training);
							m_FlavorSkipButtonObj.SetActive(false);
							return false;
                    }
                    // Reached only for a level value the switch does not list.
                    return false;
                }
			}
		}
	}
}

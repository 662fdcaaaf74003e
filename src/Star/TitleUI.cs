/*
 * Runs the title screen: a logo group, the main title animations, and the terms, data-transfer,
 * data-clear and cache-clear windows. Setup comes first. PlayIn starts the In step, and Update
 * waits for every animation and the main group before it fills texts, wires window callbacks,
 * starts the title animation and enters Idle, where input is enabled. Button handlers mostly open
 * windows or raise the public events, and the events' subscribers do the actual start, reset,
 * transfer and cache clear. Accepting the terms moves through AgreeOut and Out, and IsMenuEnd
 * turns true once Out's animations are done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Star{
	namespace UI{
		namespace Title{
			//=========================================================
			//=タイトル画面UIクラス
			//=========================================================
			public class TitleUI : MenuUIBase
			{
				//=====================================================
				// ヘルパー
				//=====================================================
				private enum eStep
				{
					Hide = 0,
					Logo,
					In,
					Idle,
					/// <summary>
					/// AgreeOut waits for the terms window to finish closing before it switches to
					/// Out; ChangeStep has no case for AgreeOut or Logo, so input and visibility
					/// stay as they were.
					/// </summary>
					AgreeOut,
					Out,
					End
				}

				//=====================================================
				// イベント.
				//=====================================================
				public event Action OnClickGameStartButton;
				public event Action OnClickPlayerResetButton;
				public event Action<string, string> OnClickPlayerMoveButton;
				public event Action OnClickCacheClearButton;
				public event Action OnSuccessPlayerMoveCallback;
				/// <summary>
				/// This callback is private and is replaced each time OpenAgreement is called. It
				/// gets false when the terms are declined, and true once when the Out step
				/// runs after the terms are accepted.
				/// </summary>
				private event Action<bool> OnCloseAgreement;
				
				//=====================================================
				// パラメータ
				//=====================================================
				[SerializeField]
				private AnimUIPlayer[]					m_AnimList;
				
				[SerializeField]
				private UIGroup							m_MainGroup;
	
				[SerializeField]
				private TitleLogoGroup					m_LogoGroup;

				[SerializeField]
				private DataInheritenceUIGroup			m_DataInheritanceWindowGroup;

				[SerializeField]
				private UIGroup							m_DataClearWindowGroup;				

				[SerializeField]
				private UIGroup							m_AgreeWindowGroup;

				[SerializeField]
				private CustomButton					m_CacheClearButton;

				[SerializeField]
				[Tooltip("データ削除はデータがないと押せなくなる.")]
                private CustomButton					m_DataClearBotton;
				
				[SerializeField]
				[Tooltip("タイトルアニメーション.")]
				private ActionAggregation				m_ActionAggregation;

				[SerializeField]
                private Text m_VersionText;

				[SerializeField]
                private Text m_IdText;

				[SerializeField]
				[Tooltip("データ削除ウィンドウ内のメッセージ.")]
                private Text m_DataClearWindowMessage;

				//タイトルタッチ気が付かない担当者さんのためにスキップできるようにする
				//SceneTitle/TitleUIにはGoToNextSheetが入っているのでそれを使用する
				//非アクティブにしておくことで他のタッチを防ぐ
				[SerializeField] private CustomButton m_GoToNextSheet;
				/// <summary>
				/// Active exactly when m_GoToNextSheet is hidden; see SetGoToNextSheetActive.
				/// </summary>
				[SerializeField] private GameObject m_InputBlock;
				
				//=====================================================
				// 内部変数.
				//=====================================================
				private eStep							m_Step = eStep.Hide;
				/// <summary>
				/// Supplies the voice selection chosen during the title animation, which the start
				/// voice reuses.
				/// </summary>
				[SerializeField] private ActionAggregationChildVoiceActionAdapter	m_TitleCallAction = null;	// 音声リクエストするアクション

				/// <summary>
				/// Set when the terms are accepted and cleared on the first Out frame that reports
				/// it.
				/// </summary>
				private bool							m_IsAgreed = false;
				/// <summary>
				/// -1 means no selection; filled from m_TitleCallAction or from the out values of
				/// the start voice request.
				/// </summary>
				private int m_RequestCueSheetIndex = -1;
				private int m_RequestNamedIndex = -1;

				//=====================================================
				// パブリック関数.
				//=====================================================
				//--------------------------------------
				// セットアップ
				//--------------------------------------
				public void Setup()
				{
					SetGoToNextSheetActive(true);
					
					m_IsAgreed = false;
					// ChangeStep shows and hides m_GameObject, so Setup must run before any step
					// change.
					m_GameObject = this.gameObject;
					m_ActionAggregation.Setup();
				}
				//=====================================================
				// 更新貼り付け.
				//=====================================================
				private void Update()
				{
					switch(m_Step){
						case eStep.Hide:
							break;
							
						case eStep.In:
							{
								// In ends only when every AnimUIPlayer reports IsEnd and the main
								// group has finished playing in; a single pending item keeps the
								// step waiting.
								bool isEnd = true;
								for(int i = 0; i < m_AnimList.Length; i++){
									if(m_AnimList[i].IsEnd == false){
										isEnd = false;
										break;
									}
								}
								
								if(m_MainGroup.IsDonePlayIn == false){
									isEnd = false;
								}
								
								if (isEnd == true) {
									// データ削除
									m_DataClearBotton.Interactable = APIUtility.IsNeedSignup() == false;

									// ▼メッセージ表示まわり
									// DBの取得
									DatabaseManager dbMng = GameSystem.Inst.DbMng;
									this.m_VersionText.text = dbMng.GetTextCommon(eText_CommonDB.TitleTitleMainUIVersionHeadText) + "1.0.3";
									// The ID header is reassigned before the code is appended
									// below, so repeated In completions don't stack codes.
									this.m_IdText.text = dbMng.GetTextCommon(eText_CommonDB.TitleTitleMainUIIDHeadText);
									this.m_DataClearWindowMessage.text = dbMng.GetTextCommon(eText_CommonDB.TitleTitleMainDataClearMessageFrontCount) + dbMng.GetTextCommon(eText_CommonDB.TitleTitleMainDataClearMessageCount) + dbMng.GetTextCommon(eText_CommonDB.TitleTitleMainDataClearMessageAfterCount);
									// The ID line is hidden when no player code is saved.
									this.m_IdText.gameObject.SetActive(!string.IsNullOrEmpty(AccessSaveData.Inst.MyCode));
									if(!string.IsNullOrEmpty(AccessSaveData.Inst.MyCode)) {
										this.m_IdText.text += AccessSaveData.Inst.MyCode;
									}

									// ウィンドウまわりの設定
									this.m_DataInheritanceWindowGroup.SetOnClickButtonCallback((index) => this.OnClickDataInheritanceWindowButtonCallback(index));
									this.m_DataInheritanceWindowGroup.SetOnPlayerMoveSuccessCallback(() => this.OnSuccessPlayerMove());

									// Because the title animation starts here, a start tap before
									// it finishes only skips it; see OnClickStartButtonCallBack.
									m_ActionAggregation.PlayStart();
									ChangeStep(eStep.Idle);
								}
								break;
							}
							
						case eStep.Idle:
							break;
							
						case eStep.AgreeOut:
							if(m_AgreeWindowGroup.IsDonePlayOut == true){
								ChangeStep(eStep.Out);
							}
							break;
							
						case eStep.Out:
							{
								bool isEnd = true;
								for(int i = 0; i < m_AnimList.Length; i++){
									if(m_AnimList[i].IsEnd == false){
										isEnd = false;
										break;
									}
								}
								// Out also waits for the main group to stop playing in or out, not
								// only for every animation.
								if(m_MainGroup.IsPlayingInOut == true){
									isEnd = false;
								}

								if(isEnd == true){
									// IsMenuEnd reports true from here on.
									ChangeStep(eStep.End);
								}
								
								// This runs once, on the first Out frame after the terms are
								// accepted.
								if(m_IsAgreed == true)
								{
									m_IsAgreed = false;
									Action_Ext.Call(OnCloseAgreement, true);
								}
							}
							break;
							
						case eStep.End:
							break;
					}
				}
				//=====================================================
				// ステップ処理の切り替え
				//=====================================================
				private void ChangeStep(eStep step)
				{
					// The step is stored before its entry actions run, so Update sees the new step
					// on the next frame.
					m_Step = step;

					switch(m_Step){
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
							// End only disables input; the object stays active.
							SetEnableInput(false);
							break;
					}
				}
				/// <summary>
				/// ロゴの再生開始
				/// </summary>
				public void PlayInLogo()
				{
					m_LogoGroup.Open();
				}
				
				/// <summary>
				/// ロゴ再生中か?
				/// </summary>
				public bool IsPlayingLogo()
				{
					// Logo playback counts as running while the logo group is open; the group
					// closes itself after the last logo or after a skip.
					return m_LogoGroup.IsOpen();
				}
				/// <summary>
				/// 再生開始(インとかアウトとか).
				/// </summary>
				public override void PlayIn()
				{ 
					// In disables input until Update confirms that everything has played in.
					ChangeStep(eStep.In);

					for(int i = 0; i < m_AnimList.Length; i++){
						m_AnimList[i].PlayIn();
					}
					
					m_MainGroup.Open();

					// ボタンタップ取りこぼしさん対応
					SetGoToNextSheetActive(true);
				}
				//-----------------------------------
				public override void PlayOut()
				{
					// Switching to Out first keeps input off while the animations and the main
					// group close; Update then moves to End.
					ChangeStep(eStep.Out);
					
					for(int i = 0; i < m_AnimList.Length; i++){
						m_AnimList[i].PlayOut();
					}

					m_MainGroup.Close();
				}
				/// <summary>
				/// 再生終了.
				/// </summary>
				public override bool IsMenuEnd()
				{
					return m_Step == eStep.End;
				}

				/// <summary>
				/// 次シーンへボタンのON/OFF設定
				/// </summary>
				public void SetGoToNextSheetActive(bool active)
				{
					// The button and the input blocker are toggled opposite ways, so exactly one
					// of them is active when both exist.
					if (m_GoToNextSheet != null)
					{
						m_GoToNextSheet.gameObject.SetActive(active);
					}
					
					if (m_InputBlock != null)
					{
						m_InputBlock.SetActive(!active);
					}
				}

				//=====================================================
				// コールバック.
				//=====================================================
				//--------------------------------------
				//ゲーム開始ボタンのコールバック
				//--------------------------------------
				public void OnClickStartButtonCallBack()
				{
					// The first tap during the title animation only skips it; a tap after the
					// animation finishes starts the game.
					if(m_ActionAggregation.IsFinished() == true){
						// 入っているリクエストを確認してそっちを設定する
						m_RequestCueSheetIndex = m_TitleCallAction.GetRequestCueSheetIndex();
						m_RequestNamedIndex = m_TitleCallAction.GetRequestNamedIndex();

						// リクエストデータがあれば入れておく
						if(m_RequestCueSheetIndex != -1 || m_RequestNamedIndex != -1){
							// With a selection from the title animation, the start voice uses the
							// same cue sheet and name indices; otherwise VoiceCtrl picks and
							// writes its choice into the fields.
							int dummy;
							GameSystem.Inst.VoiceCtrl.Request(eSoundVoiceControllListDB.TitleStart, out dummy, out dummy, m_RequestCueSheetIndex, m_RequestNamedIndex, false);
						}else{
							GameSystem.Inst.VoiceCtrl.Request(eSoundVoiceControllListDB.TitleStart, out m_RequestCueSheetIndex, out m_RequestNamedIndex, -1, -1, false);
						}

						//再生
						GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_TITLE_DECISION, 1f);

						// Hiding the next-sheet button turns on the input blocker, so further taps
						// can't restart the game.
						SetGoToNextSheetActive(false);
						
						//デリゲート.
						Action_Ext.Call(OnClickGameStartButton);
					}else{
						m_ActionAggregation.Skip();
					}
				}
				
				// いずれかのウィンドウが開いているかどうか.
				public bool IsOpenAnyWindow()
				{
					// The common message window counts too, so callers can check for any open
					// dialog with one call.
					if(GameSystem.Inst.CmnMsgWindow.IsActive == true
					|| this.m_DataInheritanceWindowGroup.IsOpen() == true
					|| this.m_DataClearWindowGroup.IsOpen() == true
					|| this.m_AgreeWindowGroup.IsOpen() == true
					)
					{
						return true;
					}
					return false;
				}

				// 規約同意
				public void OpenAgreement(System.Action<bool> onCloseAgreementCallback)
				{
					// The assignment replaces any earlier callback, so only the latest caller is
					// told the result.
					OnCloseAgreement = onCloseAgreementCallback;

					m_AgreeWindowGroup.Open();
				}
				
				// 規約
				public void OnClickAgreementWindowButtonCallback(int index)
				{	
					// Index 2 opens the terms in the web view and leaves the window open; 1
					// declines and 0 accepts.
					if(index == 2) {	// 規約を読む
						string adress = WebDataListUtil.GetIDToAdress(1000);
						// Nothing opens if no address is found for the entry.
						if(adress != null) {
							GameSystem.Inst.WebView.Open(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.WVAgreementTitle), adress);
						}
					}
					else if(index == 1)
					{
						m_AgreeWindowGroup.Close();
						
						// Declining reports false at once, while acceptance is reported later from
						// the Out step.
						Action_Ext.Call(OnCloseAgreement, false);
					}
					else if(index == 0)
					{ 
						m_AgreeWindowGroup.Close();
						// m_IsAgreed is set before the step change so that the first Out frame can
						// report the acceptance.
						m_IsAgreed = true;
						ChangeStep(eStep.AgreeOut);
					}
				}
				
				// キャッシュクリア
				public CustomButton GetCacheClearButton()
				{
					return this.m_CacheClearButton;
				}

				public void OnClickCacheClearButtonCallback() 
				{
					GameSystem.Inst.CmnMsgWindow.Open(
						CommonMessageWindow.eType.YES_NO,
						GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TitleTitleMainCacheClearTitle),
						GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TitleTitleMainCacheClearMessage),
						string.Empty,
						(index) => this.OnClickCheckCacheClearWindowButtonCallback(index)
					);
				}

				public void OnClickCheckCacheClearWindowButtonCallback(int index)
				{
					// Only index 0 raises the cache-clear event; any other answer does nothing.
					if(index == 0)
					{
						this.OnClickCacheClearButton.Invoke();
					}
				}

				// データ引継ぎ
				public void OnClickDataInheritanceButtonCallback()
				{
					this.m_DataInheritanceWindowGroup.Open();
				}

				// プレイヤーデータ引継ぎ成功
				public void OnSuccessPlayerMove()
				{
					Action_Ext.Call(OnSuccessPlayerMoveCallback);
				}
				
				// プレイヤーデータ引継ぎウィンドウ
				public void OnClickDataInheritanceWindowButtonCallback(int index)
				{
					if(index == 0) // OK
					{
						// OK hands the typed ID and password to subscribers; the window is not
						// closed here.
						this.OnClickPlayerMoveButton(
							this.m_DataInheritanceWindowGroup.GetIdString(),
							this.m_DataInheritanceWindowGroup.GetPasswordString()
						);
					}
					else
					{
						this.m_DataInheritanceWindowGroup.Close();
					}
				}

				// データ削除ボタンの入力があったら呼び出される
				public void OnClickDataClearButtonCallback() 
				{
					this.m_DataClearWindowGroup.Open();
				}
				
				// データ削除ウィンドウ
				public void OnClickDataClearWindowButtonCallback(int index)
				{
					// The first window closes whatever was pressed; only index 0 leads to a second
					// YES_NO confirmation.
					this.m_DataClearWindowGroup.Close();

					if(index == 0)
					{
						// 最終確認
						GameSystem.Inst.CmnMsgWindow.Open(
							CommonMessageWindow.eType.YES_NO,
							GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TitleTitleMainDataClearFinalTitle),
							GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TitleTitleMainDataClearFinalMessage),
							string.Empty,
							(index2) => this.OnClickDataClearFinalWindowButtonCallback(index2)
						);
					}
				}

				// 最終データ削除の確認ウィンドウ
				public void OnClickDataClearFinalWindowButtonCallback(int index)
				{
					// Player data is reset only after both confirmations chose index 0.
					if(index == 0)
					{
						// プレイデータを消す
						this.OnClickPlayerResetButton();
					}
				}
			}
		}
	}
}

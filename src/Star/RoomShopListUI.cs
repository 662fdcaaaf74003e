/*
 * Runs the room shop menu as a step machine: ChangeStep performs each step's entry work, and
 * Update polls the current step every frame. After the intro animations finish, Idle opens the
 * object list and waits for it to hide, then branches on its button to buy confirmation, selling,
 * going straight to the room, or going back. Buying runs Confirm, NumSelect and then
 * BuyResponseWait, and selling runs Sale and then SaleResponseWait. The response callbacks return
 * both paths to Idle. Setup must supply the shop list before PlayIn. Transit tells the owner where
 * to go after IsMenuEnd becomes true.
 */
using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace Room
		{
			//============================================================================
			/*!
			 *	@brief	アイテムショップ.
			 */
			//============================================================================
			public class RoomShopListUI : MenuUIBase 
			{	//============================================================================
				//	PUBLIC ENUM.
				//============================================================================
				//============================================================================
				/*!
				 *  アイテム遷移先.
				 */
				//============================================================================
				public enum eTransit
				{
					/// <summary>
					/// Stays None until the menu leaves through PlayOut; Setup resets it here.
					/// </summary>
					None = 0,
					Back,		// 戻る.	○
					/// <summary>
					/// Room is only set together with a new RoomShopRequestParam carrying the
					/// selected category and id.
					/// </summary>
					Room,       // 設置所　○   
				}
				//! <summary>
				//! ステップ
				//! </summary>
				private enum eStep
				{
					Hide = 0,					//! 非表示.
					In,							//! 開始.
					Idle,						//! 待機.
					Confirm,					//! 確認.
					NumSelect,					//! 売る数選択.
					/// <summary>
					/// Update has no case for this step; only the OnResponseBuy callback leaves it.
					/// </summary>
					BuyResponseWait,			//! 購入レスポンス待ち.
					Sale,						//! 売る確認.
					/// <summary>
					/// Likewise left only through the OnResponseSale callback.
					/// </summary>
					SaleResponseWait,			//! 売却レスポンス待ち.
					Out,						//! 終了開始.
					End,						//! 終了.
				}
				
				//============================================================================
				//	PUBLIC OBJECT CLASS METHOD.
				//============================================================================
				//============================================================================
				/*!
				 *  遷移先取得
				 */
				//============================================================================
				public eTransit Transit
				{
					// Meaningful once IsMenuEnd is true, since it is written at the moment PlayOut
					// starts.
					get{ return m_Transit; }
				}
				/// <summary>
				/// Used by every later entry into Idle, so it has to be set before PlayIn for the
				/// first list opening to use it.
				/// </summary>
				public void SetMode(RoomObjListWindow.eMode mode)
                {
                    m_Mode = mode;
                }
				//============================================================================
				/*!
				 *  @brief	セットアップ.
				 * @param   shopLIst    設置するショップのアイテムリスト.
				 */
				//============================================================================
				public void Setup( RoomObjShopList shopList )
				{
					// If GameSystem is missing or unavailable, this logs and returns with the shop
					// list and transit left unchanged.
					if( SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() )
					{
						Debug.LogError( "GameSystem is failed." );
						return;
					}

					// Cleared so that a transit from an earlier use is not reported again.
					m_Transit = eTransit.None;

					// ショップリストのセットアップ.
					m_ShopList = shopList;
					// The list window and this menu share one shop list, so its selected category
					// and id match items in m_ShopList.
					m_ObjListGroup.Setup( shopList );
				}

				//============================================================================
				/*!
				 *  @brief	開いているか.
				 * @return  trueを返したら開いている.
				 */
				//============================================================================
				public bool IsOpen()
				{
					// True for every step from In through Out.
					return m_Step != eStep.Hide && m_Step != eStep.End;
				}
				
				//============================================================================
				//	PRIVATE OBJECT CLASS METHOD.
				//============================================================================
				//============================================================================
				/*!
				 *  @brief	更新.
				 */
				//============================================================================
				void Update()
				{
					// Each step only polls here; every step change goes through ChangeStep, which
					// does the entry work.
					switch( m_Step )
					{
						case eStep.Hide:
						{
						}
						break;

						// 開始.
						case eStep.In:
						{
							bool isPlayEnd = true;
							// Waits until no animator is still in STATE_IN; with an empty array
							// this moves to Idle on the first frame.
							for( int arrayIdx=0; arrayIdx<m_AnimUIPlayerArray.Length; arrayIdx++ )
							{
								if( m_AnimUIPlayerArray[arrayIdx].State == AnimUIPlayer.STATE_IN )
								{
									isPlayEnd = false;
									break;
								}
							}
							
							if( isPlayEnd == true )
							{
								ChangeStep( eStep.Idle );
							}
						}
						break;

						// 待機中.
						case eStep.Idle:
						{
							// ボタン選択ステップ終了待ち.
							if( m_ObjListGroup.IsHideOrOut() )
							{
								// Buy opens the confirmation group for the selected item.
								if( m_ObjListGroup.SelectButton == RoomObjListWindow.eButton.Buy )
								{
									ChangeStep( eStep.Confirm );
								}
								else if (m_ObjListGroup.SelectButton == RoomObjListWindow.eButton.Placement)
								{
                                    // Going to the room straight from the list sends false as the
                                    // first argument, whereas the confirmation's place path sends
                                    // true.
                                    GameSystem.Inst.GlobalParam.RoomShopReqParam = new GameGlobalParameter.RoomShopRequestParam(false, m_ObjListGroup.SelectObjCategory, m_ObjListGroup.SelectObjID);
                                    m_Transit = eTransit.Room;
                                    PlayOut();
                                }
                                else if( m_ObjListGroup.SelectButton == RoomObjListWindow.eButton.Sell )
								{
									// Sell opens the buy window in sell mode.
									ChangeStep( eStep.Sale );
								}
								else
								{
									// 終了開始.
									PlayOut();
									// Any other button ends the menu with Back. This is set right
									// after PlayOut and before the owner can see End.
									m_Transit = eTransit.Back;
								}
							}
						}
						break;

						// 購入確認.
						case eStep.Confirm:
						{
							// 選択ステップ終了待ち.
							if( m_ConfirmGroup.IsHideOrOut() )
							{
								// Read only after the confirmation group has hidden, so the choice
								// is final.
								switch( m_ConfirmGroup.SelectButton )
								{
									case RoomShopConfirmGroup.eButton.Place:
                                        {
                                            // Same request as the list's placement path, but with
                                            // true as the first argument.
                                            GameSystem.Inst.GlobalParam.RoomShopReqParam = new GameGlobalParameter.RoomShopRequestParam(true, m_ObjListGroup.SelectObjCategory, m_ObjListGroup.SelectObjID);
                                            m_Transit = eTransit.Room;
                                            PlayOut();
                                        }
                                        break;
									case RoomShopConfirmGroup.eButton.Store:
										{
											// 数を選択させる.
											ChangeStep( eStep.NumSelect );
										}
										break;
									// Close and None both land here, and Idle reopens the object
									// list.
									default:
										{
											ChangeStep( eStep.Idle );
										}
										break;
								}
							}
						}
						break;

						// 数選択.
						case eStep.NumSelect:
						{
							// ボタン選択ステップ終了待ち.
							if( m_BuyWindow.IsHideOrOut() )
							{
								// Yes sends the purchase with the chosen count. OnResponseBuy then
								// moves the menu back to Idle.
								if( m_BuyWindow.SelectButton == RoomObjBuyWindow.eButton.Yes )
								{
                                    m_ShopList.ExecuteBuy(m_ObjListGroup.SelectObjCategory, m_ObjListGroup.SelectObjID, m_BuyWindow.GetSelectNum(), (long mngID) => { OnResponseBuy(mngID); });
                                    ChangeStep(eStep.BuyResponseWait);
                                }
								else
								{
									// Cancelling returns to Confirm, which reopens the
									// confirmation for the same item.
									ChangeStep( eStep.Confirm );
								}
							}
						}
						break;

						// 売る確認.
						case eStep.Sale:
						{
							// ボタン選択ステップ終了待ち.
							if( m_BuyWindow.IsHideOrOut() )
							{
								if( m_BuyWindow.SelectButton == RoomObjBuyWindow.eButton.Yes )
								{
                                    // Sends the sale with the chosen count; OnResponseSale then
                                    // returns to Idle.
                                    m_ShopList.ExecuteSale(m_ObjListGroup.SelectObjCategory, m_ObjListGroup.SelectObjID, m_BuyWindow.GetSelectNum(), () => { OnResponseSale(); });
                                    ChangeStep( eStep.SaleResponseWait );
								}
								else
								{
									// Cancelling a sale goes straight back to the list rather than
									// to a confirmation.
									ChangeStep( eStep.Idle );
								}
							}
						}
						break;

						// 終了開始.
						case eStep.Out:
						{
							// Out ends only when no animator is in STATE_OUT and the list window
							// reports IsDonePlayOut.
							bool isPlayEnd = true;

							// アニメーション再生の終了待ち.
							for( int arrayIdx=0; arrayIdx<m_AnimUIPlayerArray.Length; arrayIdx++ )
							{
								if( m_AnimUIPlayerArray[arrayIdx].State == AnimUIPlayer.STATE_OUT )
								{
									isPlayEnd = false;
									break;
								}
							}

							// アイテムリストの終了待ち.
							if( m_ObjListGroup.IsDonePlayOut == false )
							{
								// The list window's close, started on entry to Out, also has to
								// finish.
								isPlayEnd = false;
							}
							
							if( isPlayEnd == true )
							{
								// End makes IsMenuEnd true for the owner.
								ChangeStep( eStep.End );
							}
						}
						break;

						// End does no per-frame work; the owner reads Transit and IsMenuEnd.
						case eStep.End:
						{
						}
						break;
					}
				}

				//============================================================================
				/*!
				 *  @brief	状態を変える.
				 * @param	step	遷移するステップ.
				 */
				//============================================================================
				private void ChangeStep( eStep step )
				{
					// The step is stored before the entry actions, so IsOpen and IsMenuEnd already
					// reflect the new step.
					m_Step = step;

					switch( m_Step )
					{
						// 非表示.
						case eStep.Hide:
						{
							// Deactivating the GameObject also stops Unity from calling Update, so
							// Hide does no polling.
							SetEnableInput( false );
							gameObject.SetActive( false );
						}
						break;

						// 開始.
						case eStep.In:
						{
							gameObject.SetActive( true );
							// Input stays off while the intro animations play.
							SetEnableInput( false );
							for( int arrayIdx=0; arrayIdx<m_AnimUIPlayerArray.Length; arrayIdx++ )
							{
								m_AnimUIPlayerArray[arrayIdx].PlayIn();
							}
						}
						break;

						// 待機.
						case eStep.Idle:
						{
							// Idle reopens the list every time it is entered, which is how it
							// shows again after confirmations, purchases and sales.
							m_ObjListGroup.Open(m_Mode);
							gameObject.SetActive( true );
							SetEnableInput( true );
						}
						break;

						// 確認.
						case eStep.Confirm:
						{
							// The confirmation gets the shop entry for the selected object and no
							// close callback; this menu polls it instead.
							m_ConfirmGroup.Open( m_ShopList.GetItem(m_ObjListGroup.SelectObjCategory, m_ObjListGroup.SelectObjID), null);
							gameObject.SetActive( true );
							SetEnableInput( true );
						}
						break;

						// 数選択.
						case eStep.NumSelect:
						{
							{
								// Purchase count selection uses the shop entry, so the window
								// receives the item's shop data.
								m_BuyWindow.Open(m_ShopList.GetItem(m_ObjListGroup.SelectObjCategory, m_ObjListGroup.SelectObjID), RoomObjBuyWindow.eMode.BuyNumSelect, null );
							}

							gameObject.SetActive( true );
							SetEnableInput( true );
						}
						break;

						// 売る確認.
						case eStep.Sale:
						{
							{
								// Sale selection passes the category and id with 0 in place of a
								// shop entry.
								m_BuyWindow.Open(m_ObjListGroup.SelectObjCategory, m_ObjListGroup.SelectObjID,0, RoomObjBuyWindow.eMode.SellNumSelect, null );
							}

							gameObject.SetActive( true );
							SetEnableInput( true );
						}
						break;

						// 終了開始.
						case eStep.Out:
						{
							gameObject.SetActive( true );
							// Input is disabled for the whole closing sequence.
							SetEnableInput( false );
							
							// アイテムリストを終了する.
							m_ObjListGroup.Close();
						}
						break;

						// 終了.
						case eStep.End:
						{
							// Input stays off once the menu has ended.
							SetEnableInput( false );
						}
						break;
					}
				}
				//============================================================================
				/*!
				 *  @brief    購入レスポンスを受け取る.
				 */
				//============================================================================
				public void OnResponseBuy(long mngID )
				{
                    // Plays a voice cue for a completed purchase, then returns to the list.
                    GameSystem.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_003, "voice_214", true);
					ChangeStep( eStep.Idle );
				}
				//============================================================================
				/*!
				 *  @brief    売却レスポンスを受け取る.
				 */
				//============================================================================
				public void OnResponseSale()
				{
					// Returns to Idle, which reopens the list after the sale.
					ChangeStep( eStep.Idle );
				}
				//============================================================================
				/*!
				 *  動きを開始.
				 */
				//============================================================================
				public override void PlayIn()
				{
                    // Entering In activates the object and starts every intro animation.
                    ChangeStep( eStep.In );
				}

				//============================================================================
				/*!
				 *  @brief    動きを終了.
				 */
				//============================================================================
				public override void PlayOut()
				{
					// Changes the step first, which also starts closing the list, and then starts
					// each animator's out animation.
					ChangeStep( eStep.Out );

					for( int arrayIdx=0; arrayIdx<m_AnimUIPlayerArray.Length; arrayIdx++ )
					{
						m_AnimUIPlayerArray[arrayIdx].PlayOut();
					}
				}

				//============================================================================
				/*!
				 *  @brief    終了しているか.
				 */
				//============================================================================
				public override bool IsMenuEnd()
				{
					// The owner polls this, then reads Transit.
					return m_Step == eStep.End;
				}
				//============================================================================
				//	PRIVATE CLASS MEMBER
				//============================================================================
				//!	ステップ.
				private eStep m_Step = eStep.Hide;
				//! アニメーション再生クラス.
				[SerializeField]
				private AnimUIPlayer[]	m_AnimUIPlayerArray = null;
				//! アイテムリストグループ.
				[SerializeField]
                private RoomObjListWindow m_ObjListGroup = null;
				//! 購入ウィンドウグループ.
				[SerializeField]
				private RoomObjBuyWindow m_BuyWindow = null;
				//! 購入確認グループ.
				[SerializeField]
				RoomShopConfirmGroup m_ConfirmGroup = null;
				//! 飛び先.
				eTransit m_Transit = eTransit.None;

				//! アイテムショップリスト.
				RoomObjShopList m_ShopList = null;
                //! 開くモード
                private RoomObjListWindow.eMode m_Mode = RoomObjListWindow.eMode.Shop;
            }
		}
	}
}

/*
 * Confirmation dialog for buying or selling a room object, with an optional count picker. Open
 * sets the unit price, icon and name, then picks a mode: single buy, buy by count, or sell by
 * count. Each mode sets its own title, message and picker range. Every count change goes through
 * ApplyUseGold, which shows gold before and after and disables Yes when the result would be
 * negative. Yes and No record the choice in SelectButton before closing, and the close action
 * given to Open runs after finalize. During the room tutorial, the next Update points an arrow at
 * Yes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace Star
{
    namespace UI
    {
        namespace Room
        {
			public class RoomObjBuyWindow : UIGroup
            {
				[SerializeField] private RoomObjectIcon m_RoomObjectIcon = null;	// アイコン画像
				[SerializeField] private Text m_ObjNameTextObj = null;              // オブジェクト名のテキスト
				[SerializeField] private Text m_BeforeGoldObj = null;				// 保持ゴールドの表示
                [SerializeField] private Text m_AfterGoldObj = null;                // アイテム使用後の保持ゴールドの表示
				[SerializeField] private Text m_ConfirmText = null;                 // 購入しますか?のテキスト

                [SerializeField] private GameObject m_NumSelectObj = null;          // NumSelect用のオブジェクト
                [SerializeField] private NumberSelect m_NumSelect = null;           // 個数を選択

                [SerializeField] private CustomButton m_YesButton = null;

				[SerializeField] private TutorialTarget m_TutorialTarget = null;

                //----------------------------------------
                public enum eButton
                {
                    Yes,
                    No,
                }

                public enum eMode
                {
					Buy,               // オブジェクトを購入するモード
					BuyNumSelect,      // 個数指定してまとめ買い
					SellNumSelect,     // 個数指定してまとめ売り
				}
				// プリセット設定用-------------------------
				eButton m_SelectButton = eButton.No;
				/// <summary>
				/// Starts as No and is not reset by Open, so it keeps the last pressed button until
				/// Yes or No is pressed again.
				/// </summary>
				public eButton SelectButton { get { return m_SelectButton; } }

				private eMode m_Mode;
                /// <summary>
                /// Price of one unit. It is the cost passed to Open, zero during the room tutorial,
                /// or the database sell amount in sell mode.
                /// </summary>
                private long m_Amount;
                private UnityEngine.Events.UnityAction m_CloseAction;
				//---------------------------

				private bool m_IsReserveAttach = false;
				public void Open(RoomObjShopList.RoomShopObjData shopObjData, eMode mode, UnityAction onClose)
                {
                    // Shop entries supply their cost as the unit price.
                    Open(shopObjData.category, shopObjData.id, shopObjData.cost, mode, onClose);
                }

				public void Open(eRoomObjectCategory category, int objID, long amount, eMode mode, UnityAction OnClose)
                {
                    m_Amount = amount;
                    if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsRoomTutorial())
                    {
                        // The tutorial purchase costs nothing, so the gold shown does not drop.
                        m_Amount = 0;
                    }
                    RoomObjectListDB_Param roomObjectListDB_Param = RoomObjectListUtil.GetObjectParam(category, objID);

                    m_RoomObjectIcon.Apply(category, objID);
                    m_ObjNameTextObj.text = roomObjectListDB_Param.m_Name;

                    base.Open();

                    // m_Mode is set before any ApplyUseGold call below, because that method reads
                    // it to choose between adding and subtracting.
                    m_Mode = mode;
                    switch (mode)
                    {
                        // オブジェクトを購入するモード
                        case eMode.Buy:
                            if (m_NumSelectObj != null) { m_NumSelectObj.SetActive(false); }
                            m_CustomWindow.SetTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyTitle));
                            m_ConfirmText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyMessage);

                            ApplyUseGold(m_Amount);

                            break;
                        case eMode.BuyNumSelect:
                            int maxBuyNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.RoomObjectLimit;
                            {
                                UserRoomObjectData userRoomObjectData = UserRoomUtil.GetUserRoomObjData(category, objID); // 所持オブジェクトデータ
                                if (userRoomObjectData != null)
                                {
                                    // Remaining room under the object's own cap; with m_MaxNum 10
                                    // and HaveNum 3 this gives 7. The RoomObjectLimit value set
                                    // just above is always replaced inside this block.
                                    maxBuyNum = roomObjectListDB_Param.m_MaxNum - userRoomObjectData.HaveNum; // 所持できる残り数
                                }
                                else
                                {
                                    maxBuyNum = roomObjectListDB_Param.m_MaxNum;
                                }
                            }

                            {
                                // A second cap: the player's overall object limit minus
                                // GetUserRoomObjRemainNum(). The lower of the two caps is kept.
                                int remainNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.RoomObjectLimit - UserRoomUtil.GetUserRoomObjRemainNum(); // このプレイヤーの残り配置数

                                if (maxBuyNum > remainNum)
                                {
                                    maxBuyNum = remainNum;
                                }

								// 商品の最大購入可能数が定義されていれば（ブロックだけ）
                                if(roomObjectListDB_Param.m_BuyAmount > 0)
                                {
                                    // ゴールドを何セット分持っているか 
									long coldSetNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gold / amount;

                                    // Caps the count by how many whole units the current gold pays
                                    // for, using the amount argument rather than m_Amount. With
                                    // 1200 gold and a price of 300 this is 4, so caps of 7 and 4
                                    // give a range of 1 to 4.
                                    if (maxBuyNum > coldSetNum)
                                    {
                                        maxBuyNum = (int)coldSetNum;
                                    }
                                }
                            }
							
                            ApplyUseGold(m_Amount);
                            m_NumSelectObj.SetActive(true);
                            m_NumSelect.SetChangeCurrentNumCallBack(OnChangeCurrentNumCallBack);
                            // The picker starts at 1, matching the single-unit gold display set
                            // through ApplyUseGold(m_Amount) above.
                            m_NumSelect.SetRange(1, maxBuyNum);
                            m_NumSelect.SetCurrentNum(1);
                            m_CustomWindow.SetTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyTitle));
                            m_ConfirmText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyMessage);
                            break;
                        case eMode.SellNumSelect:
							// Selling always uses the database sell price, even in the tutorial
							// where the buy price was zeroed.
							m_Amount = roomObjectListDB_Param.m_SellAmount;
							// The result of GetUserRoomObjData is used without a null check, so
							// sell mode expects the object to be owned; RemainNum sets the most
							// that can be sold.
							int maxSellNum = UserRoomUtil.GetUserRoomObjData(category, objID).RemainNum;
							ApplyUseGold(m_Amount);
                            m_NumSelectObj.SetActive(true);
                            m_NumSelect.SetChangeCurrentNumCallBack(OnChangeCurrentNumCallBack);
							m_NumSelect.SetRange(1, maxSellNum);
							m_NumSelect.SetCurrentNum(1);
                            m_CustomWindow.SetTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomSellTitle));
                            m_ConfirmText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomSellMessage);
							break;
                    }

					if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsRoomTutorial() )
					{
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableDark(true, 1f, true);
                        // The arrow is placed from Update rather than here; this flag marks that
                        // the placement is still pending.
                        m_IsReserveAttach = true;
					}

                    // Stored last and run by OnFinishFinalize once the close has finished.
                    m_CloseAction = OnClose;
                }

				public override void Update()
				{
					base.Update();
					
					// This runs at most once per Open, since the flag is cleared after the arrow
					// and tutorial target are set. If the tutorial is no longer active, the flag
					// stays set and nothing happens.
					if( m_IsReserveAttach )
					{
						if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsRoomTutorial() )
						{
							TutorialMessage tutorialMessage = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage;
							
							tutorialMessage.SetEnableArrow( true );
							tutorialMessage.SetArrowDirection( TutorialMessage.eArrowDirection.LeftTop );
							tutorialMessage.SetArrowPosition( m_YesButton.GetComponent<RectTransform>().position );
					
							m_TutorialTarget.SetEnable( true );
						
							m_IsReserveAttach = false;
						}
					}
				}

                public override void OnFinishFinalize()
                {
                    base.OnFinishFinalize();
                    
					if( m_CloseAction != null )
					{	
						m_CloseAction();
					}
                }

				/// <summary>
				/// 選択数を取得
				/// </summary>
				/// <returns></returns>
                public int GetSelectNum()
                {
                    // Single-buy mode has no picker, so it always counts one unit.
                    if(m_Mode == eMode.Buy) { return 1; }

                    return m_NumSelect.GetCurrentNum();
                }

				/// <summary>
				/// 現在値変更時のイベント
				/// </summary>
				public void OnChangeCurrentNumCallBack()
                {
                    // Shows the total for the chosen count; three units at 300 pass 900.
                    ApplyUseGold(m_Amount * GetSelectNum());
				}     

				/// <summary>
				/// 所持ゴールド変更処理
				/// </summary>
				/// <param name="priceChange"></param>
				private void ApplyUseGold(long priceChange)
                {
                    // Both figures start from the current gold: selling adds the total and buying
                    // subtracts it. For example, 500 gold and a 900 buy give -400, which disables
                    // Yes.
                    long afterGold = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gold;
                    if(m_Mode == eMode.SellNumSelect)
                    {
                        afterGold += priceChange;
                    }
                    else
                    {
						afterGold -= priceChange;
                    }

                    m_BeforeGoldObj.text = UIUtility.GoldValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gold);
                    m_AfterGoldObj.text = UIUtility.GoldValueToString(afterGold);

                    if (afterGold < 0)
                    {
                        m_YesButton.Interactable = false;
                    }
                    else
                    {
                        m_YesButton.Interactable = true;
                    }
                }

				//--------------------------------------------------------------
 				/// <summary>
				/// YESボタンを押した時の処理
				/// 値設定後に呼ぶ感じ
				/// </summary>
				public void OnClickYesButtonCallBack()
				{
					// The tutorial overlay and arrow are turned off and the pending flag is
					// cleared, so Update does not put the arrow back after this choice.
					SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableDark( false );
					SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableArrow( false );
					
					m_IsReserveAttach = false;
					m_SelectButton = eButton.Yes;
					Close();
				}

                /// <summary>
                /// NOボタンを押した時の処理
                /// 値設定後に呼ぶ感じ
                /// </summary>
                public void OnClickNoButtonCallBack()
				{
					m_SelectButton = eButton.No;
					Close();
				}
			}
        }
    }
}

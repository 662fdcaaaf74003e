/*
 * Result dialog shown after a room object is stored or bought, showing its icon, name and a footer
 * chosen by mode. Open fills the header, opens the group, then builds the footer buttons, title
 * and message for the mode. Any footer click closes the window, and the OnClose action passed to
 * Open runs after finalize.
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
			public class RoomObjConfirmWindow : UIGroup
			{
				//--------------------------------
                [SerializeField] private RoomObjectIcon m_RoomObjectIcon = null;  // アイコン画像
                [SerializeField] private Text m_ObjNameTextObj = null;            // オブジェクト名のテキスト
				[SerializeField] private Text m_ConfirmText = null;               // 確認のテキスト
                //------------------------------------
                public enum eMode
                {
                    Store,              // 倉庫（出現リストから倉庫へしまった）
                    BuyAndPlacement,    // 購入して、配置できるのアイテム
                    BuyAndStock,        // 購入したが、配置ができないアイテム
                    Sell,               // まとめ売り
                }
                private UnityEngine.Events.UnityAction m_CloseAction;

                /// <summary>
                /// enableNextPlacement only matters in BuyAndPlacement mode outside the tutorial.
                /// There it sets the next-placement button when neither limit below applies.
                /// </summary>
                public void Open(eRoomObjectCategory category, int objID, eMode mode, bool enableNextPlacement,UnityEngine.Events.UnityAction OnClose)
				{
                    RoomObjectListDB_Param roomObjectListDB_Param = RoomObjectListUtil.GetObjectParam(category, objID);

                    m_ObjNameTextObj.text = roomObjectListDB_Param.m_Name;
                    m_RoomObjectIcon.Apply(category, objID);

                    base.Open();

                    // Sell has no case, so that mode sets no footer, title or message here.
                    switch (mode)
                    {
                        case eMode.Store:
							// Footer buttons are cleared first so each mode starts from an empty
							// footer.
							m_CustomWindow.ClearFooterButton();
                            m_CustomWindow.SetFooterYesNo();
                            m_CustomWindow.SetTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomStoreResultTitle));
                            m_ConfirmText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomStoreResultText);
                            break;
                        case eMode.BuyAndPlacement:
                            m_CustomWindow.ClearFooterButton();
                            m_CustomWindow.AddFooterButton(0, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonClose));
                            // In the room tutorial only the close button is added.
                            if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsRoomTutorial()==false)
                            {
                                m_CustomWindow.AddFooterButton(1, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyResultNextPlacement));
                                
                                // A total placement count of 50 or more disables the
                                // next-placement button before the per-object check runs.
                                if( UserRoomUtil.GetUserRoomObjPlacementNum() >= 50 )
                                {
                                    m_CustomWindow.GetFooterButton(1).CustomButton.Interactable = false;
                                }
                                else if (UserRoomUtil.GetUserRoomObjData(category, objID).HaveNum >= RoomObjectListUtil.GetObjectParam(category, objID).m_MaxNum)
                                {
                                    // 最大数置いてあったら次を置けない
                                    m_CustomWindow.GetFooterButton(1).CustomButton.Interactable = false;
                                }
                                else
                                {
                                    // The caller's flag decides only when both limits leave room.
                                    // The per-object check above reads GetUserRoomObjData without
                                    // a null check, so it expects the bought object to have user
                                    // data.
                                    m_CustomWindow.GetFooterButton(1).CustomButton.Interactable = enableNextPlacement;
                                }
                            }
                            m_CustomWindow.SetTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyResultTitle));
                            m_ConfirmText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyResultPlacement);
                            break;
                        case eMode.BuyAndStock:
							m_CustomWindow.ClearFooterButton();                            
                            m_CustomWindow.SetFooterClose();
                            m_CustomWindow.SetTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyResultTitle));
                            m_ConfirmText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomBuyResultText);
                            break;
                    }

                    // The handler takes no index, so every footer button, including Yes and No in
                    // Store mode, just closes the window; nothing here records which one was
                    // pressed.
                    m_CustomWindow.OnClickFooterButton += OnClickFooterButtonCallBack;

                    m_CloseAction = OnClose;
                }

                public override void OnFinishFinalize()
				{
					base.OnFinishFinalize();
                    
                    // Called without a null check, so Open must always be given a non-null OnClose
                    // before the window finalizes.
                    m_CloseAction();
				}

				//--------------------------------------------------------------
 				/// <summary>
				/// 閉じるボタンを押した時の処理
				/// 値設定後に呼ぶ感じ
				/// </summary>
				public void OnClickFooterButtonCallBack()
				{
					Close();
				}
			}
		}
	}
}

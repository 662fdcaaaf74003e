/*
 * Shows the confirmation that follows a room shop purchase choice and lets the user pick close,
 * store or place. Open fills the item display, keeps the close callback and decides whether the
 * place and store buttons can be pressed, from the user's held count and the object's m_MaxNum.
 * Each button callback records its choice in m_SelectButton before closing, and the owning menu
 * reads SelectButton once the group is hidden or out. OnFinishFinalize runs the stored callback
 * after the group finishes closing. During a room tutorial, LateUpdate points the tutorial arrow
 * at the place button once the group is idle.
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
			 *	@brief	購入ボタンを押した後の確認グループ.
			 */
			//============================================================================
			public class RoomShopConfirmGroup : UIGroup
			{
				//============================================================================
				//	PUBLIC ENUM.
				//============================================================================
				public enum eButton
				{
					/// <summary>
					/// Initial value of m_SelectButton, before any button callback has run.
					/// </summary>
					None = 0,	// 無し.
					Close,		// 閉じるボタン.
					Store,		// しまうボタン.
					Place,      // おくボタン.
				}

				//============================================================================
				//	PUBLIC OBJECT CLASS METHOD.
				//============================================================================

				/// <summary>
				/// 選択されたボタン判定取得.
				/// </summary>
				public eButton SelectButton { get { return m_SelectButton; } }
				//============================================================================
				//	PRIVATE OBJECT CLASS METHOD.
				//============================================================================
				/// <summary>
				/// 開く.
				/// </summary>
				/// <param name="shopObjData">選択されているアイテムのショップ側のデータ.</param>
				/// <param name="onClose">閉じた時に実行されるアクション.</param>
				public void Open( RoomObjShopList.RoomShopObjData shopObjData, UnityEngine.Events.UnityAction onClose )
				{
					// Forwards the shop entry's category and id, and its cost cast to long, to the
					// overload below.
					Open( shopObjData.category, shopObjData.id, (long)shopObjData.cost, onClose );
				}
                /// <summary>
                /// Both buttons' interactable states are written on every call, so states from an
                /// earlier opening never carry over.
                /// </summary>
                public void Open(eRoomObjectCategory category, int objID, long amount, UnityEngine.Events.UnityAction OnClose)
                {
                    // 表示するアイテムの設定.
                    m_RoomObjInfo.Apply(category, objID, amount);

                    // Invoked in OnFinishFinalize; a null action means nothing runs on close.
                    m_CloseAction = OnClose;

                    //設置できるかどうか
                    UserRoomObjectData userObjectData = UserRoomUtil.GetUserRoomObjData(category, objID);

                    // Place is disabled outright when GetUserRoomObjPlacementNum returns 50 or
                    // more; only below that does the held-count check decide.
                    if (UserRoomUtil.GetUserRoomObjPlacementNum() >= 50)
                    {
                        m_PlacementButton.Interactable = false;
                    }
                    else
                    {
                        // With no user record for this object, the held-count check is skipped and
                        // the button is enabled.
                        if (userObjectData != null)
                        {
                            // Reaching m_MaxNum disables the button; e.g. HaveNum 3 with m_MaxNum
                            // 3 disables it, while HaveNum 2 enables it.
                            if (userObjectData.HaveNum >= RoomObjectListUtil.GetObjectParam(category, objID).m_MaxNum)
                            {
                                m_PlacementButton.Interactable = false;
                            }
                            else
                            {
                                m_PlacementButton.Interactable = true;
                            }
                        }
                        else
                        {
                            m_PlacementButton.Interactable = true;
                        }
                    }
                    // Store applies the same held-count rule, but its first gate compares
                    // GetUserRoomObjRemainNum with the user's RoomObjectLimit instead of the fixed
                    // 50.
                    if (UserRoomUtil.GetUserRoomObjRemainNum() >= GameSystem.Inst.UserDataMng.UserData.RoomObjectLimit )
                    {
                        m_StoreButton.Interactable = false;
                    }
                    else
                    {
                        if (userObjectData != null)
                        {
                            if (userObjectData.HaveNum >= RoomObjectListUtil.GetObjectParam(category, objID).m_MaxNum)
                            {
                                m_StoreButton.Interactable = false;
                            }
                            else
                            {
                                m_StoreButton.Interactable = true;
                            }
                        }
                        else
                        {
                            m_StoreButton.Interactable = true;
                        }
                    }

    				// 開く.
					base.Open();
				}

                /// <summary>
                /// Runs after the base update, and acts only while the group is idle and a room
                /// tutorial is running.
                /// </summary>
                public override void LateUpdate()
                {
                    base.LateUpdate();

                    if (IsIdle())
                    {
                        if (GameSystem.Inst.TutorialMng.IsRoomTutorial())
                        {
                            // m_AttachedCanvas is never set back to false, so this arrow setup
                            // happens at most once per instance.
                            if (!m_AttachedCanvas)
                            {
                                m_TutorialTarget.SetEnable(true);
                                GameSystem.Inst.TutorialMessage.SetEnableArrow(true);
                                GameSystem.Inst.TutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.LeftTop);
                                // The arrow is placed at the place button's RectTransform
                                // position, pointing from the top left.
                                GameSystem.Inst.TutorialMessage.SetArrowPosition(m_PlacementButton.GetComponent<RectTransform>().position);

                                m_AttachedCanvas = true;
                            }
                        }
                    }
                }

                /// <summary>
                /// Runs the close callback only after the base finalize has completed.
                /// </summary>
                public override void OnFinishFinalize()
                {
                    base.OnFinishFinalize();

                    if (m_CloseAction != null)
                    {
                        m_CloseAction();
                    }
                }
                //============================================================================
                /*!
				 *  @brief    "しまう"ボタンのコールバック.
				 */
				//============================================================================
				public void OnClickStoreButtonCallBack()
				{
					// Records Store before closing so the owner can read it once the group is
					// hidden or out.
					m_SelectButton = eButton.Store;
					Close();
				}

				//============================================================================
				/*!
				 *  @brief    "おく"ボタンのコールバック.
				 */
				//============================================================================
				public void OnClickPlaceButtonCallBack()
				{
                    // During the tutorial this hides the target, the arrow and the dark overlay.
                    // Setting m_AttachedCanvas keeps LateUpdate from showing the arrow again.
                    if (GameSystem.Inst.TutorialMng.IsRoomTutorial())
                    {
                        m_TutorialTarget.SetEnable(false);
                        GameSystem.Inst.TutorialMessage.SetEnableArrow(false);

                        GameSystem.Inst.TutorialMessage.SetEnableDark(false, 1f, true);

                        m_AttachedCanvas = true;
                    }
                    m_SelectButton = eButton.Place;
                    Close();
				}

				//============================================================================
				/*!
				 *  @brief    閉じるボタンのコールバック.
				 */
				//============================================================================
				public void OnClickCloseButtonCallBack()
				{
					// Records Close, which RoomShopListUI handles like any other unrecognised
					// choice by returning to its list.
					m_SelectButton = eButton.Close;
					Close();
				}

				//============================================================================
				//	PRIVATE CLASS MEMBER
				//============================================================================
				//! アイテム情報.
				[SerializeField]
                private RoomObjInfo m_RoomObjInfo = null;
                //! 設置ボタン.
                [SerializeField]
                private CustomButton m_PlacementButton = null;
                //! しまうボタン.
                [SerializeField]
                private CustomButton m_StoreButton = null;

                /// <summary>
                /// Enabled by LateUpdate during the tutorial and disabled when place is pressed.
                /// </summary>
                [SerializeField]
                private TutorialTarget m_TutorialTarget = null;
                //! 選択されたボタン判定格納.
                private eButton m_SelectButton = eButton.None;
				//! 閉じた時のアクション格納.
				private UnityEngine.Events.UnityAction m_CloseAction = null;

                /// <summary>
                /// Set once the tutorial arrow has been attached, or once place is pressed during
                /// the tutorial.
                /// </summary>
                private bool m_AttachedCanvas = false;
            }
		}
	}
}

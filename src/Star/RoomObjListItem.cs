/*
 * Draws one row of a room object scroll list in one of two layouts, chosen by its
 * RoomObjectItemData. The owned layout has a placement button and sell price; the shop layout has
 * a price, a buy button and sale or pickup marks. ApplyData looks up the object's database entry
 * and user data, toggles the two views, and sets button states from limits and gold. In the room
 * tutorial, the shop row holding the first data entry points the tutorial arrow at its buy button.
 * Button handlers forward to the row data, which raises its events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Star
{
    namespace UI
    {
        namespace Room
        {
            /// <summary>
            /// オブジェクトのスクロールで表示するアイテム
            ///ーーーーーーーーーーーーーー
            /// 配置・売却のリストアイテムと
            /// 販売・ピックアップのリストアイテムで使いまわし
            /// </summary>
            public class RoomObjListItem : ScrollItemIcon
            {
                [SerializeField] private RoomObjectIcon m_Icon = null;                // アイコン
                [SerializeField] private Text m_NameTextObj = null;                 // 名前
                    
                [SerializeField]
                [Tooltip("")]
                private Text m_HaveNumTextObj = null;              // 所持数
                    
                [SerializeField] private Text m_CostTextObj = null;                 // 購入価格

                [SerializeField] private Text m_SalePriceTextObj = null;            // 売却価格

                [SerializeField] private GameObject m_HaveObj = null;               // 所持数を見るビュー
                [SerializeField] private GameObject m_ShopObj = null;               // 販売を見るビュー
                                    
                [SerializeField] private CustomButton m_PlacementButton = null;     // 配置ボタン
                [SerializeField] private CustomButton m_BuyButton = null;           // 購入ボタン
                                    
                [SerializeField] private GameObject m_SaleIconObj = null;           // セール中であるアイコン
                [SerializeField] private GameObject m_PickupIconObj = null;         // ピックアップアイコン
                    
                [SerializeField] private TutorialTarget m_TutorialTarget = null;
                    
                protected override void ApplyData()
                {
                    // m_Data is cast without a check, so this item must only be given
                    // RoomObjectItemData.
                    RoomObjectItemData data = (RoomObjectItemData)m_Data;
                    RoomObjectListDB_Param paramData = RoomObjectListUtil.GetObjectParam(data.m_ObjCategory, data.m_ObjID);
                    m_Icon.Apply(data.m_ObjCategory, data.m_ObjID);
                    UserRoomObjectData userRoomObjData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserRoomObjData(data.m_ObjCategory, data.m_ObjID);

                    //-----------------
                    m_NameTextObj.text = paramData.m_Name;

                    if (data.m_Mode == RoomObjectItemData.eMode.Have)
                    {
                        // 所持している場合
                        if (userRoomObjData != null)
                        {
                            // The owned view counts RemainNum, not HaveNum, against the object's
                            // cap, for example 2/5.
                            m_HaveNumTextObj.text = userRoomObjData.RemainNum.ToString() + "/" + paramData.m_MaxNum.ToString();
                        }
                        else
                        {
                            // With no user data the count is 0 and the cap is padded to two
                            // characters, so a cap of 5 reads 0/ 5.
                            m_HaveNumTextObj.text = 0 + "/" + paramData.m_MaxNum.ToString().PadLeft(2);
                        }

                        // activeSelf is checked first so the views are only switched when their
                        // state actually changes.
                        if (m_HaveObj.activeSelf == false)
                        {
                            m_HaveObj.SetActive(true);
                        }
                        if (m_ShopObj.activeSelf == true)
                        {
                            m_ShopObj.SetActive(false);
                        }

                        //部屋に家具を置けるのは50個まで
                        if (RoomUtility.IsPlacementCountObj(data.m_ObjCategory)
                         && SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserRoomObjPlacementNum() >= 50)
                        {
                            // Only categories that IsPlacementCountObj accepts are blocked at the
                            // limit; other categories keep the button enabled.
                            m_PlacementButton.Interactable = false;
                        }
                        else
                        {
                            m_PlacementButton.Interactable = true;
                        }

                        m_SalePriceTextObj.text = UIUtility.GoldValueToString(paramData.m_SellAmount);

                        // Sale and pickup marks belong to the shop layout, so they are always
                        // hidden in the owned view.
                        m_SaleIconObj.SetActive(false);
                        m_PickupIconObj.SetActive(false);
                    }
                    else
                    {                        
                        // ショップリストの場合
                        if (userRoomObjData != null)
                        {
                            // The shop view counts HaveNum, with both sides padded to two
                            // characters, so 3 owned of 10 reads 3/10 with a leading space.
                            m_HaveNumTextObj.text = userRoomObjData.HaveNum.ToString().PadLeft(2) + "/" + paramData.m_MaxNum.ToString().PadLeft(2);
						}
						else
						{
							m_HaveNumTextObj.text = 0+"/" + paramData.m_MaxNum.ToString().PadLeft(2);
						}

                        m_CostTextObj.text = UIUtility.GoldValueToString(data.m_Cost);

                        if (m_HaveObj.activeSelf == true)
                        {
                            m_HaveObj.SetActive(false);
                        }
                        if (m_ShopObj.activeSelf == false)
                        {
                            m_ShopObj.SetActive(true);
                        }

                        // The per-object cap is checked before gold, so a fully owned object is
                        // disabled whatever its price.
                        if( userRoomObjData != null && userRoomObjData.HaveNum >= paramData.m_MaxNum )
						{
							// 最大数持っていたら買えない
							m_BuyButton.Interactable = false;
                        }
                        else if( SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGold( data.m_Cost ) == true )
						{
							// お金が足りないなら買えない
							m_BuyButton.Interactable = false;
						}
						else
						{
							m_BuyButton.Interactable = true;
						}

                        // チュートリアルでは先頭の行の購入ボタンを指す
                        if( m_Scroll.GetDataList()[0] == m_Data )
                        {
                            // The check compares references, so only the row whose data is the
                            // first entry in the scroll's data list is chosen.
                            SetAttachCanvas();
                        }

                        // Pickup wins over sale: an item that is both shows only the pickup mark.
                        m_SaleIconObj.SetActive( data.m_IsSale && !data.m_IsPickup );
                        m_PickupIconObj.SetActive( data.m_IsPickup );
                    }
                }

                public void SetAttachCanvas()
                {
                    // Outside the room tutorial this does nothing.
                    if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsRoomTutorial() )
                    {
                        m_TutorialTarget.SetEnable( true );

                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableArrow( true );
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowDirection( TutorialMessage.eArrowDirection.LeftTop );
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowPosition( m_BuyButton.GetComponent<RectTransform>().position );
                    }
                }
                public void OnPlacementButtonCallBack()
                {
                    var data = (RoomObjectItemData)m_Data;
                    // The row holds no handlers itself; the data object raises OnPlacement with
                    // its category and ID.
                    data.OnPlacementButtonCallBack();
                }
                public void OnSellButtonCallBack()
                {
                    var data = (RoomObjectItemData)m_Data;
                    data.OnSellButtonCallBack();
                }

                public void OnBuyButtonCallBack()
                {
                    // The arrow and tutorial target are turned off on every buy press, in or out
                    // of the tutorial, before the data raises OnBuy.
                    SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableArrow( false );
                    m_TutorialTarget.SetEnable( false );

                    var data = (RoomObjectItemData)m_Data;
                    data.OnBuyButtonCallBack();
                }
            }
        }
    }
}

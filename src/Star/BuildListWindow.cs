/*
 * Shows a scrollable list of town objects for one category (buff, production or owned stock) and
 * reports which entry the player chose. Open sets the category, starts loading a TownBuildList and
 * sets the titles. Update then polls that list each frame until it is available, fills the scroll
 * view from it and only then opens the UI group. Each item button, and the back and cancel
 * buttons, records a choice in SelectButton, SelectObjID and SelectObjMngID and closes the window,
 * so callers read those properties after the close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		namespace Town
		{
			public class BuildListWindow : UIGroup
			{
				//=====================================================
				// ヘルパー.
				//=====================================================
				public enum eButton
				{
					Build			= 0,
					Placement		= 1,
					Sell			= 2,
					Cancel			= 3,
					Back			= 4
				}

				//=====================================================
				// パラメータ.
				//=====================================================
				[SerializeField] private ScrollViewBase m_Scroll;
				[SerializeField] private Text m_TitleTextObj;
				[SerializeField] private Text m_HeaderText;

				// 在庫数表示
				[SerializeField] private TextField m_StockNum;

				//=====================================================
				// 内部変数.
				//=====================================================
				private eButton m_SelectButton = eButton.Cancel;
				/// <summary>
				/// -1 means no object ID was chosen; only Build and Placement set a real ID.
				/// </summary>
				private int m_SelectObjID = -1;
				/// <summary>
				/// -1 means no managed instance was chosen; Placement and Sell set it to the tapped
				/// owned object.
				/// </summary>
				private long m_SelectObjMngID = -1;
				private TownBuildList.eCategory	m_Category;
				private TownBuildList m_TownBuildList = new TownBuildList();

				/// <summary>
				/// False while the list is still loading; Update keeps polling until it turns true.
				/// </summary>
				private bool m_IsDonePrepare = false;//とりあえず用

				//=====================================================
				// プロパティ.
				//=====================================================
				// 所持リストかどうか
				public bool IsHaveList { get { return m_Category == TownBuildList.eCategory.Have; } }
				public eButton SelectButton { get { return m_SelectButton; } }
				public int SelectObjID { get { return m_SelectObjID; } }
				public long SelectObjMngID { get { return m_SelectObjMngID; } }
				
				//=====================================================
				// パブリック関数.
				//=====================================================
				//--------------------------------------
				// セットアップ.
				//--------------------------------------
				public void Setup()
				{
					if(m_Scroll != null){
						m_Scroll.Setup();
					}
				}
				//--------------------------------------
				// オープン.
				//--------------------------------------
				public override void Open()
				{
					// Reopens with the category from the last Open call, or the enum's default
					// value if no category has been given yet.
					Open(m_Category);
				}
				
				public void Open(TownBuildList.eCategory category)
				{
					m_Category = category;
					// Loading may not finish here; Update keeps calling UpdateOpen until
					// IsAvailable, then builds the items.
					m_TownBuildList.Open(category);
					this.gameObject.SetActive(true);
					
					// カテゴリ毎のタイトル
					if(m_TitleTextObj != null){
						switch(m_Category){
							// Leaves the title and header text as they were.
							case TownBuildList.eCategory.Area: //ウィンドウ自体を使用しなくなったので不要
								break;
								
							case TownBuildList.eCategory.Buff:
								m_TitleTextObj.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownMenuBuffTitle);
								m_HeaderText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownMenuBuffMessage);
								break;
								
							case TownBuildList.eCategory.Product:
								m_TitleTextObj.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownMenuProductTitle);
								m_HeaderText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownMenuProductMessage);
								break;
								
							case TownBuildList.eCategory.Have:
								m_TitleTextObj.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownMenuWarehouseTitle);
								m_HeaderText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownMenuWarehouseMessage);
								break;
						}
					}

					// StockNum
					if(m_Category == TownBuildList.eCategory.Have)
					{
						m_StockNum.gameObject.SetActive(true);
						// Shows the owned count against the user's facility limit, for example
						// "12/50".
						m_StockNum.SetValue(UserTownUtil.GetTownObjStockNum() + "/" + GameSystem.Inst.UserDataMng.UserData.FacilityLimit);
					}else{
						m_StockNum.gameObject.SetActive(false);
					}
					
					PrepareStart();

					{//とりあえずなとこ
						// Reset so the next Update waits for the new list before filling the
						// scroll view and opening, even if an earlier list had finished.
						m_IsDonePrepare = false;
						
						if(GameSystem.Inst.TutorialMng.IsTownTutorial() == true)
						{
							// Vertical scrolling is locked during the town tutorial and unlocked
							// otherwise, so it is set again on every open.
							m_Scroll.GetComponent<ScrollRect>().vertical = false;
						}
						else
						{
							m_Scroll.GetComponent<ScrollRect>().vertical = true;
						}
					}
				}
				
				public override void Update()
				{
					base.Update();
					
					if(m_IsDonePrepare == false)
					{
						// base.Open runs only after Apply, so the group opens with its items
						// already in place; this happens once per Open because the flag then stays
						// true.
						if(m_TownBuildList.IsAvailable == true)
						{
							Apply();
							m_IsDonePrepare = true;
							base.Open();
						}
						else
						{
							m_TownBuildList.UpdateOpen();
						}
					}
				}

				//=====================================================
				// コールバック.
				//=====================================================
				//--------------------------------------
				// 建築
				//--------------------------------------
				public void OnClickBuildCallBack(int objID)
				{
					m_SelectButton = eButton.Build;
					m_SelectObjID = objID;
					m_SelectObjMngID = -1;
					this.Close();
				}
				//--------------------------------------
				// 置く
				//--------------------------------------
				public void OnClickPlacementCallBack(long objMngID)
				{
					m_SelectButton = eButton.Placement;
					// The object ID is looked up from the player's managed instance, so the caller
					// gets both IDs.
					m_SelectObjID = UserTownUtil.GetTownObjData(objMngID).ObjID;
					m_SelectObjMngID = objMngID;
					this.Close();
				}
				//--------------------------------------
				// 売却
				//--------------------------------------
				public void OnClickSellCallBack(long objMngID)
				{
					m_SelectButton = eButton.Sell;
					m_SelectObjID = -1;
					m_SelectObjMngID = objMngID;
					this.Close();
				}
				//--------------------------------------
				// 戻る
				//--------------------------------------
				public void OnBackButtonCallBack()
				{
					m_SelectButton = eButton.Back;
					m_SelectObjID = -1;
					m_SelectObjMngID = -1;
					this.Close();
				}
				//--------------------------------------
				// キャンセル.
				//--------------------------------------
				public void OnCancelButtonCallBack()
				{
					m_SelectButton = eButton.Cancel;
					m_SelectObjID = -1;
					m_SelectObjMngID = -1;
					this.Close();
				}
				
				//=====================================================
				// プライベート関数.
				//=====================================================
				//--------------------------------------
				// 反映.
				//--------------------------------------
				private void Apply()
				{
					if(m_Scroll != null){
						// The scroll is cleared first, so reopening rebuilds the items from the
						// current list instead of adding to the old ones.
						m_Scroll.RemoveAll();
						for(int i = 0; i < m_TownBuildList.GetItemNum(); i++){
							TownBuildSelectItemData data = new TownBuildSelectItemData();
							data.m_ObjID = m_TownBuildList.GetItem(i).objID;
							data.m_ObjMngID = m_TownBuildList.GetItem(i).mngID;
							data.m_PlaceNum = m_TownBuildList.GetItem(i).buildNum;
							// 建てる時にかかる料金
							data.m_Cost = m_TownBuildList.GetItem(i).cost;
							data.m_CostKP = m_TownBuildList.GetItem(i).costKP;

							//在庫登録の際のみ罫線を入れたいので
							data.m_IsStore = m_Category == TownBuildList.eCategory.Have;

							// 各コールバックの設定
							data.OnClickBuild += OnClickBuildCallBack;
							// Every item gets all three callbacks; the one the item raises decides
							// between Build, Placement and Sell.
							data.OnClickPlacement += OnClickPlacementCallBack;
							data.OnClickSell += OnClickSellCallBack;
							m_Scroll.AddItem(data);
						}
					}
				}
			}
		}
	}
}

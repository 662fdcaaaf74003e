/*
 * Scroll-list cell for a content area. ApplyData resolves the area's content entry from the
 * database, sets the name, starts an asynchronous logo load and marks the cell as already built
 * when the player has one placed. Because the logo arrives later, Update polls the sprite handler
 * each frame and shows the icon once it is available. Destroy and each new ApplyData release the
 * previous handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		namespace Town
		{
			public class ContentAreaListItem : ScrollItemIcon
			{
				//=====================================================
				// パラメータ.
				//=====================================================
				// ボタン
				[SerializeField] private CustomButton	m_CustomButton;
				[SerializeField] private Image			m_IconImage;
				[SerializeField] private Text			m_TextObj;
				[SerializeField] private GameObject		m_Builded;
				
				//=====================================================
				// 内部変数.
				//=====================================================
				private SpriteHandler m_SpriteHandler = null;
				
				//=====================================================
				// パブリック関数.
				//=====================================================
				//--------------------------------------
				protected override void Awake()
				{
					base.Awake();
				}

				//--------------------------------------
				public void Apply()
				{
					ApplyData();
				}

				//--------------------------------------
				// 更新.
				//--------------------------------------
				void Update()
				{
					// 画像が表示されていなかったら
					if (m_IconImage.sprite == null && m_SpriteHandler != null)
					{
						// 読み込みが終わっていたら
						if (m_SpriteHandler.IsAvailable())
						{
							//画像を表示する
							m_IconImage.enabled = true;
							m_IconImage.sprite = m_SpriteHandler.Obj;
						}
					}
				}

				//=====================================================
				// プライベート関数.
				//=====================================================
				//--------------------------------------
				// データ反映.
				//--------------------------------------
				protected override void ApplyData()
				{

					// The cast throws if the item was given data of another type, so this cell
					// needs ContentAreaListItemData.
					ContentAreaListItemData data = (ContentAreaListItemData)m_Data;
					
					int contentID = TownUtility.CalcAreaToContentID(data.m_ObjID);
					TownObjectListDB_Param param = GameSystem.Inst.DbMng.TownObjListDB.GetParam(contentID);
						
					// アイコンの設定
					m_IconImage.enabled = false;
					

					// A reused cell releases its previous logo first and clears the sprite, so
					// Update treats the icon as not yet shown.
					if (m_SpriteHandler != null)
					{
						m_IconImage.sprite = null;
						GameSystem.Inst.SpriteMng.Unload(m_SpriteHandler);
					}

					m_SpriteHandler = GameSystem.Inst.SpriteMng.LoadAsyncContentTitleLogo((eTitleType)param.m_TitleType);

					// ★非同期読みこみなので、すぐに反映は出来ない
					// 読み込み完了後にUpdate()で画像を表示する

					// テキストに名前を設定
					m_TextObj.text = param.m_ObjName;
					
					// ボタンと「すでに建てた」の見た目
					int placeNum = UserTownUtil.GetTownObjBuildNum(data.m_ObjID);
					// Any placed count above zero disables the button and shows the built marker;
					// zero re-enables the button, which matters when cells are reused.
					if(placeNum > 0)
					{
						m_CustomButton.Interactable = false;
						m_Builded.SetActive(true);
					}
					else
					{
						m_CustomButton.Interactable = true;
						m_Builded.SetActive(false);
					}
				}

				public override void Destroy()
				{
					base.Destroy();
					m_IconImage.sprite = null;

					GameSystem.Inst.SpriteMng.Unload(m_SpriteHandler);
					m_SpriteHandler = null;
				}
			
			}
		}
	}
}

/*
 * Shows a short greeting bubble with character icons in as many slots as the window has, then
 * closes itself. Open fills the icons, records the category and resets the timer state. Update
 * then runs UpdatePrepare once to set the greeting text, and counts idle time until m_DisplayTime
 * passes and Close is called. IsEnableOpen lets a caller check that no UI element lies under the
 * check rect before opening.
 */
using UnityEngine;
using UnityEngine.UI; 
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;

namespace Star
{
	namespace UI
	{
		namespace Room
		{
			/// <summary>
			/// 外向けの挨拶用ウィンドウ
			/// 挨拶一覧を表示します
			/// </summary>
			public class RoomGreet : UIGroup
			{
				[SerializeField] private UnityEngine.UI.Text	m_Text = null;// 挨拶分
				[SerializeField] private RectTransform			m_RayCastCheckRect = null;// レイの当たり判定を出すためのRect
				[SerializeField]
				[Tooltip("表示時間")]
				private float m_DisplayTime = 2.0f;// 表示時間


				//-------------------------------------------
				public enum eCategory
				{
					None = 0,
					Morning,	// 朝
					Night,		// 夜
					WakeUp,		// 起きた
					GoTown,		// 街にいく時
					GoHome,		// 帰宅した
					Sleep,		// 寝る
					Visit,		// 訪問した
				}
				//-------------------------------------------
				[SerializeField] private List<GameObject> m_CharaIconList = new List<GameObject>();// キャラアイコンリスト

				/// <summary>
				/// Ends up as the chara ID of the last icon filled in Open, or -1 if no IDs were
				/// passed.
				/// </summary>
				private int			m_CharaID = -1;
				private eCategory	m_Category;

				private string	m_TweetText;
				private bool	m_IsOpen;
				//-------------------------------------
				private float m_WaitTime;
				/// <summary>
				/// False until UpdatePrepare has set the text; Update only calls UpdatePrepare
				/// while it is false, so the text and sound happen once per Open.
				/// </summary>
				private bool m_IsDonePrepare;
				//-------------------------------------
				/// <summary>
				/// Rayがヒットしているかを基付きで判定
				/// </summary>
				/// <returns><c>true</c>, if nothing was hit, <c>false</c> otherwise.</returns>
				public bool IsEnableOpen()
				{
					// The check rect's world position is turned into a screen point through the UI
					// camera so it can be used as a pointer position for the raycast.
					Vector2 posData = RectTransformUtility.WorldToScreenPoint(SingletonMonoBehaviour<GameSystem>.Inst.UICamera,m_RayCastCheckRect.position);
					// レイを飛ばしてヒットしているかを基付きで判定
					PointerEventData pointerEvent = new PointerEventData(EventSystem.current);
					pointerEvent.position = posData;
					List<RaycastResult> results = new List<RaycastResult>();
					EventSystem.current.RaycastAll(pointerEvent, results);

					// ヒットしているかどうかで分岐する
					return results.Count == 0;
				}
				/// <summary>
				/// オープン
				/// </summary>
				/// <param name="charaMngIDs">Chara management IDs.</param>
				/// <param name="category">Category.</param>
				public void Open(List<long> charaMngIDs,eCategory category)
				{
					gameObject.SetActive( true );
					// まずはキャラクターの絵を見せる
					m_CharaID = -1;
					for (int i = 0; i < m_CharaIconList.Count; i++)
					{
						// Slots beyond the number of IDs are hidden: with three slots and two IDs,
						// slots 0 and 1 show characters and slot 2 is turned off. IDs beyond the
						// slot count are not shown.
						if (i < charaMngIDs.Count)
						{
							m_CharaID = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(charaMngIDs[i]).Param.CharaID;
							m_CharaIconList[i].SetActive(true);
							m_CharaIconList[i].GetComponentInChildren<CharaIcon>().Apply(m_CharaID);
						}
						else {
							m_CharaIconList[i].SetActive(false);
						}
					}
					

					m_Category = category;

					Prepare(m_CharaID);
					//-----------------------
					m_IsOpen = true;
					//-----------------------

					base.Open();
				}
				//-------------------------------------
				private void Prepare(int charaID)
				{
					m_WaitTime = 0.0f;
					m_IsDonePrepare = false;
				}
				//-------------------------------------
				private bool UpdatePrepare()
				{
					if( m_IsDonePrepare == false )
					{
						// カテゴリ別に挨拶分の取得
						string GreetStr = null;
						// Categories without a case here, such as Morning, Night and None, leave
						// GreetStr null, so the text is set to null.
						switch( m_Category )
						{
							case eCategory.GoTown	: { GreetStr = "いってきます";break; }
							case eCategory.GoHome	: { GreetStr = "ただいま";break; }
							case eCategory.WakeUp	: { GreetStr = "おはよう";break; }
							case eCategory.Sleep	: { GreetStr = "おやすみ";break; }
							case eCategory.Visit	: { GreetStr = "おじゃまします";break; }
						}

						m_Text.text = GreetStr;
						// チャットを作成
						m_IsDonePrepare = true;

						// Only a Visit greeting plays the interphone sound, once, when the text is
						// set.
						if(m_Category == eCategory.Visit) SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.ROOM_ACT_INTERPHONE);
					}

					return m_IsDonePrepare;
				}
				//-------------------------------------
				//閉じる場合.
				public override void Close()
				{
					// Clearing this stops Update from counting time or calling Close again.
					m_IsOpen = false;
					base.Close(); // 閉じる
				}
				//-------------------------------------
				/// <summary>
				/// 毎フレームの動き描画より前に呼ばれます。
				/// </summary>
				public override void Update()
				{
					if( m_IsOpen == true )
					{
						if( m_IsDonePrepare == false )
						{
							UpdatePrepare();
						}
						// アイドル状態か
						if( IsIdle() == true )
						{ 
							// 時間を開けて
							m_WaitTime += 1.0f* UnityEngine.Time.deltaTime;
					
							// 経過時間
							if (m_WaitTime > m_DisplayTime)
							{
								// 閉じる
								Close();
							}
						}
					}
					base.Update();
				}
			}
		}		
	}
}

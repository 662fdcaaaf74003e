/*
 * Shows the library page for original characters. Setup lists each DB entry whose unlock quest is
 * cleared or that has no quest, then selects the first one. Selecting an entry highlights it,
 * unloads the previous icon and illustration, starts async loads for the new ones and sets the
 * text at once. Update assigns each sprite once its load is available. The Hide/In/Idle/Out/End
 * steps gate input during animations, and Destroy unloads the sprites.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

namespace Star
{
	namespace UI
	{
		namespace Menu
		{
			/// <summary>
			/// MenuLibraryOriginalCharaUIはライブラリのオリジナルキャラ用のUIです
			/// </summary>
			public class MenuLibraryOriginalCharaUI : MenuUIBase
			{
				//=====================================================================================
				//[SerializeField]以下には黄色い文字で警告が出ていますが、
				//Inspectorで設定できるようにするためのものなので無視しておいてください。
				//=====================================================================================
				[SerializeField]
				private AnimUIPlayer[] m_AnimList = null;           // アニメーションするものリスト
				[SerializeField]
				private UIGroup m_MainGroup = null;
				[SerializeField]
				private UIGroup m_IllustGroup = null;
				[SerializeField]
				private ScrollViewBase m_Scroll = null;
				[SerializeField]
				private Image m_Icon = null;
                [SerializeField]
                private Image m_Illust = null;
                [SerializeField]
                private Text m_DescriptText = null;
                [SerializeField]
                private Text m_NameText = null;
                [SerializeField]
                private Text m_IllustratorText = null;
                [SerializeField]
                private Text m_CVText = null;

				/// <summary>
				/// Async load handles, null until the first selection. Update polls them while the
				/// matching image has no sprite.
				/// </summary>
				private SpriteHandler m_SpriteHandler = null;
				private SpriteHandler m_SpriteHandlerIllust = null;
				/// <summary>
				/// One item per listed row; m_WordIdx holds the DB index, not the position in the
				/// list.
				/// </summary>
				private List<ITitleUIData> m_DataList = new List<ITitleUIData>();
				/// <summary>
				/// Starts at -1 so the first selection is never taken as a repeat.
				/// </summary>
				private int m_CurrentIdx = -1;
                /// <summary>
                /// セットアップ/最初に1回呼ぶ
                /// </summary>
				public void Setup()
				{
					// GameObject
					m_GameObject = gameObject;

					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(Global.GlobalSceneInfoWindow.eBackButtonIconType.Home);

					m_SpriteHandler = null;
					m_SpriteHandlerIllust = null;

					m_Scroll.Setup();
					OriginalCharaLibraryListDB dB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.OriginalCharaLibraryListDB;
					int selectIdx = -1;
					// An entry is listed when m_CondQuestID is -1 or its quest is cleared. For
					// example, if entry 0 is locked and entry 1 is open, only entry 1 is listed
					// and selectIdx becomes 1.
					for (int i = 0; i < dB.m_Params.Length;i++)
					{
						int questID = dB.m_Params[i].m_CondQuestID;
						if(questID != -1)
						{
							if (!SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.IsClearQuest(questID))
							{
								continue;
							}
						}
						
						ITitleUIData item = new ITitleUIData();
						item.m_WordIdx = i;
						item.m_TitleName = dB.m_Params[i].m_Title;
						item.OnClickWord += OnClickWordButtonCallBack;
						m_Scroll.AddItem(item);
						m_DataList.Add(item);
						if(selectIdx == -1)
						{
							selectIdx = i;
						}
					}

					// When no entry is unlocked, nothing is selected and the images and text stay
					// as they are.
					if(selectIdx != -1)
					{
						OnClickWordButtonCallBack(selectIdx);
					}
				}

				public override void Destroy()
				{
					// Sprite references are cleared before their handles are unloaded.
					m_Icon.sprite = null;
					m_Illust.sprite = null;

					if(m_SpriteHandler != null)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload( m_SpriteHandler );
						m_SpriteHandler = null;
					}
					if (m_SpriteHandlerIllust != null)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandlerIllust);
						m_SpriteHandlerIllust = null;
					}
				}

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
					// The null check makes each sprite assign only once. After a new selection
					// clears the sprite, the newly loaded one is picked up here.
					if(m_SpriteHandler != null && m_Icon.sprite == null)
					{
						if(m_SpriteHandler.IsAvailable())
						{
							m_Icon.sprite = m_SpriteHandler.Obj;
						}
					}
					if (m_SpriteHandlerIllust != null && m_Illust.sprite == null)
					{
						if (m_SpriteHandlerIllust.IsAvailable())
						{
							m_Illust.sprite = m_SpriteHandlerIllust.Obj;
						}
					}
					switch (m_Step) {
						case eStep.Hide:
							break;

						case eStep.In:
							{
								bool	is_end = true;
								for(int i=0; i<m_AnimList.Length; i++) {
									if(!m_AnimList[i].IsEnd) {
										is_end = false;
										break;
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
								bool	is_end = true;
								for(int i=0; i<m_AnimList.Length; i++) {
									if(!m_AnimList[i].IsEnd) {
										is_end = false;
										break;
									}
								}

								// The Out step also waits for the main group's close animation,
								// which the In step does not check.
								if(m_MainGroup.IsPlayingInOut) {
									// ボタン群のアニメーション終了
									is_end = false;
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
					ChangeStep(eStep.In);

					for(int i=0; i<m_AnimList.Length; i++) {
						m_AnimList[i].PlayIn();
					}

					m_MainGroup.Open();
				}

				/// <summary>
				/// 演出終了
				/// </summary>
				public override void PlayOut()
				{
					ChangeStep(eStep.Out);

					for(int i=0; i<m_AnimList.Length; i++) {
						m_AnimList[i].PlayOut();
					}

					m_MainGroup.Close();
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
					PlayOut();
				}

				private void OnClickWordButtonCallBack( int idx ) {
					// Selecting the same entry again is ignored, so sprites are not reloaded.
					if(idx == m_CurrentIdx)
					{
						return;
					}
					m_CurrentIdx = idx;
					for (int i = 0; i < m_DataList.Count; i++)
					{
						// Compared by DB index, so exactly the clicked entry is marked selected.
						m_DataList[i].m_IsSelected = idx == m_DataList[i].m_WordIdx;
					}
					// Redraws the rows so the new highlight shows.
					m_Scroll.ForceApply();

					// idx is a DB index, so it indexes m_Params directly.
					OriginalCharaLibraryListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.OriginalCharaLibraryListDB.m_Params[idx];
					// Sprites are cleared so the old images do not stay on screen, and so Update
					// assigns the new ones when they load.
					m_Icon.sprite = null;
					m_Illust.sprite = null;
					if (m_SpriteHandler != null)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandler);
					}
					if (m_SpriteHandlerIllust != null)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandlerIllust);
					}
					// The new handles replace the ones just unloaded.
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncLibraryOriginalCharaIcon(param.m_ID);
					m_SpriteHandlerIllust = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncLibraryOriginalCharaIllust(param.m_ID);
					m_DescriptText.text = param.m_Descript;
					m_NameText.text = param.m_Title;
					m_IllustratorText.text = param.m_Illustrator;
					m_CVText.text = param.m_CV;
				}

				public void OnClickIllustButtonCallBack()
				{
					m_IllustGroup.Open();
				}
            }
		}
	}
}

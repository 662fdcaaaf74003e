/*
 * Runs the stamina shop as a per-frame state machine. Open blocks input and queues loading of the
 * shop child scene. Update then loads, activates and sets up StaminaShopUI and waits in Main until
 * the UI reports its out animation finished; after that it unloads the scene and fires the end
 * callback. Purchases raised through the UI's OnRequest go out as stamina-add network requests. A
 * successful response writes the returned player and item data into user data and rebuilds the
 * shop list.
 */
using UnityEngine;
using Star.UI;

namespace Star
{
	namespace UI
	{
		public class StaminaShopPlayer : SingletonMonoBehaviour<StaminaShopPlayer>
		{
			const SceneDefine.eChildSceneID SCENE_ID = SceneDefine.eChildSceneID.StaminaShopUI;

			enum eStep
			{
				Hide = 0,
				LoadUI,
				LoadWait,
				SetupAndPlayIn,
				Main,
				UnloadWait,
			}

			/// <summary>
			/// Hide means idle. Any other step makes IsOpen true and causes a second Open to be
			/// ignored.
			/// </summary>
			eStep m_Step = eStep.Hide;
			StaminaShopUI m_UI = null;

			System.Action m_OnEndCallBack = null;

			protected override void Awake()
			{
				base.Awake();
			}
			
			/// <summary>
			/// 開いているか.
			/// </summary>
			/// <returns></returns>
			public bool IsOpen()
			{
				return m_Step != eStep.Hide;
			}

			public void Open(int type, System.Action OnEnd)
			{
				if( m_Step != eStep.Hide )
				{
					return;
				}
				// Input stays blocked from here until the UI is set up and its in animation
				// starts.
				SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(gameObject, true);

				m_OnEndCallBack = OnEnd;

				m_Step = eStep.LoadUI;
			}

			/// <summary>
			/// Works only in Main. The end callback fires once the scene is unloaded, in Update.
			/// </summary>
			public void Close()
			{
				if( m_Step != eStep.Main )
				{
					return;
				}
				if( m_UI != null )
				{
					m_UI.PlayOut();
				}
			}

			/// <summary>
			/// Sets Hide immediately, so Update stops advancing and IsOpen returns false; none of
			/// the other steps' work runs.
			/// </summary>
			public void ForceHide()
			{
				m_Step = eStep.Hide;
			}

			void Update()
			{
				switch( m_Step )
				{
					case eStep.Hide:
						break;
					case eStep.LoadUI:
						{
							// UIをロード開始.
							SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(SCENE_ID, true);
							m_Step = eStep.LoadWait;
						}
						break;
					case eStep.LoadWait:
						{
							// ロードが終了するのを待つ.
							if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(SCENE_ID))
							{
								SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(SCENE_ID);
								m_Step = eStep.SetupAndPlayIn;
							}
						}
						break;
					case eStep.SetupAndPlayIn:
						{
							m_UI = UIUtility.GetMenuComponent<StaminaShopUI>(SceneDefine.CHILD_SCENE_INFOS[SCENE_ID].m_SceneName);
							// If the UI component is not found yet, the step is unchanged and the
							// lookup is retried next frame.
							if( m_UI == null)
							{
								break;
							}
							m_UI.Setup();
							// Subscribed after Setup. The UI's confirmation flow raises OnRequest
							// with the item ID and use count.
							m_UI.OnRequest += OnRequestCallBack;

							m_UI.PlayIn();
							
							SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(gameObject, false);
							
							m_Step = eStep.Main;
						}
						break;
					case eStep.Main:
						{
							// IsMenuEnd becomes true once the UI's out animation completes, and
							// Close is what starts it through PlayOut.
							if( m_UI.IsMenuEnd())
							{
								// The reference is cleared before the unload is requested, because
								// the UI object goes away with its scene.
								m_UI = null;
								SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SCENE_ID);
								m_Step = eStep.UnloadWait;
							}
						}
						break;

					case eStep.UnloadWait:
						{
							if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(SCENE_ID) )
							{
								// The end callback runs only after the unload completes. The step
								// then returns to Hide so the shop can be opened again.
								Action_Ext.Call(m_OnEndCallBack);
								m_Step = eStep.Hide;
							}
						}
						break;
				}
				
			}

			void OnRequestCallBack(int itemID, int useNum)
			{
				Request_StaminaAdd(itemID, useNum);
			}

			/// <summary>
			/// スタミナ回復を開始.
			/// </summary>
			bool Request_StaminaAdd(int itemID, int useNum)
			{
				PlayerRequestTypes.Staminaadd param = new PlayerRequestTypes.Staminaadd();
				// Item ID -1 sends the gem request type with item ID -1, and any other ID sends
				// the item type with that ID. num is 1 in both cases.
				if (itemID == -1)
				{
					param.type = 1;
					param.num = 1;
					param.itemId = -1;
				}
				else
				{
					param.type = 2;
					param.num = 1;
					param.itemId = itemID;
				}
				Galvitia.MeigewwwParam wwwParam = PlayerRequest.Staminaadd(param, OnResponse_StaminaAdd);
				// Queues the request and shows the connecting icon; the reply arrives later in
				// OnResponse_StaminaAdd. The method returns true in every case.
				Galvitia.NetworkQueueManager.Request(wwwParam);

				if (SingletonMonoBehaviour<GameSystem>.Inst != null)
				{
					SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
				}

				return true;
			}

			/// <summary>
			/// スタミナ回復のレスポンス.
			/// </summary>
			void OnResponse_StaminaAdd(Galvitia.MeigewwwParam wwwParam)
			{
				PlayerResponseTypes.Staminaadd result = PlayerResponse.Staminaadd(wwwParam);
				// A null parse result returns without showing any message.
				if (result == null)
				{
					return;
				}
				WWWTypes.ResultCode resultCode = result.GetResult();
				if (resultCode != WWWTypes.ResultCode.SUCCESS)
				{
					// A failure shows an OK error window with the result code's message and leaves
					// user data unchanged.
					APIUtility.ShowErrorWindowOk(resultCode.ToMessageString());
				}
				else
				{
					UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
					APIUtility.wwwToUserData(result.player, userDataMng.UserData);
					APIUtility.wwwToUserData(result.itemSummary, userDataMng.UserItemDatas);

					// Rebuilding the list recomputes owned counts and row interactability from the
					// updated user data.
					m_UI.Refresh();
				}
			}
		}
	}
}

/*
 * Runs the jump scene as a mode state machine that the owner advances by calling Update every
 * frame. The owner calls Prepare, polls IsCompltePrepare or IsPrepareError, calls Play, polls
 * IsCompltePlay, then calls Destory and polls IsComplteDestory. Each call returns false unless the
 * phase before it is done. Prepare readies every managed character, hides those outside the list,
 * loads the bundle and builds a BattleDorrivikJumpObjectHandler. Main plays the object with white
 * fades. Destroy reverts the characters and the battle system, destroys the instance and waits for
 * unused assets to unload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// 名前重複回避のため「Battle」を付けている(DLC側と同名)
	public class BattleDorrivikJumpScene
	{
		// ==================================================================================================================================
		// public 定数(const)宣言

		// ==================================================================================================================================
		// public static class

		// ==================================================================================================================================
		// const define 

		private const string RESOURCE_PATH = "battle/dorrivikJump/dorrivikJump.muast";
		/// <summary>
		/// Name looked up in the loaded bundle for the model prefab.
		/// </summary>
		private const string OBJ_MODEL_PATH = "DorrivikJump";
		/// <summary>
		/// Name looked up in the bundle for the object that holds the clip holder.
		/// </summary>
		private const string OBJ_ANIM_PATH = "GalvitiaAC_DorrivikJump@Take 001";

		/// <summary>
		/// White is used for both the quick transit fade in Destroy and the closing fade out in
		/// Main.
		/// </summary>
		private readonly Color FADE_COLOR = Color.white;
		private const float FADE_TIME = 0.2f;

		// ==================================================================================================================================
		// public 変数宣言

		// ==================================================================================================================================
		// SerializeField 変数宣言

		// ==================================================================================================================================
		// private 変数宣言

		private BattleSystem m_System;

		private Camera m_Camera;

		private List<CharacterHandler> m_CharaHndls;

		/// <summary>
		/// One loader serves both the load in Prepare and the unload in Destroy.
		/// </summary>
		private ABResourceLoader m_Loader = new ABResourceLoader(-1);

		private GameObject m_DorrivikJumpObject;

		private BattleDorrivikJumpObjectHandler m_DorrivikJumpObjectHandler;

		/// <summary>
		/// Set only between the load request and Setup. Setup nulls it after unloading, so
		/// Destroy_0 normally finds it null.
		/// </summary>
		private ABResourceObjectHandler m_LoadingHndl;

		// ==================================================================================================================================
		// MonoBehaviour functions

		// ==================================================================================================================================
		// public メソッド

		public bool Prepare(BattleSystem system, Camera camera, List<CharacterHandler> charaHndls)
		{
			// Mode leaves None only here, so an instance can be prepared just once.
			if(m_Mode != eMode.None)
			{
				return false;
			}

			m_System = system;
			m_Camera = camera;
			m_CharaHndls = charaHndls;

			// The step needs no reset here, because the step fields start at 0, which is First in
			// every step enum.
			m_Mode = eMode.Prepare;
			return true;
		}

		public bool IsCompltePrepare()
		{
			// Preparation counts as complete only after the bundle unload begun in Setup has also
			// finished.
			return m_Mode == eMode.Prepare && m_PrepareStep == ePrepareStep.End && m_Loader.IsCompleteUnloadAll();
		}

		public bool IsPrepareError()
		{
			return m_Mode == eMode.Prepare && m_PrepareStep == ePrepareStep.DorrivikJumpPrepare_Error;
		}

		public bool Destory()
		{
			// Destroy is accepted only after Main reached its End step.
			if (!IsCompltePlay())
			{
				return false;
			}

			m_Mode = eMode.Destroy;
			return true;
		}

		public bool IsComplteDestory()
		{
			return ((m_Mode == eMode.Destroy) && (m_DestroyStep == eDestroyStep.End));
		}

		public bool Play()
		{
			if(!IsCompltePrepare())
			{
				return false;
			}

			m_Mode = eMode.UpdateMain;
			return true;
		}

		public bool IsCompltePlay()
		{
			return m_Mode == eMode.UpdateMain && m_MainStep == eMainStep.End;
		}

		public void Update()
		{
			// Each Update_* method returns the mode it ran in, so the mode changes only through
			// the public Prepare, Play and Destory calls.
			eMode next = m_Mode;
			switch (m_Mode)
			{
				case eMode.Prepare: next = Update_Prepare(); break;
				case eMode.UpdateMain: next = Update_Main(); break;
				case eMode.Destroy: next = Update_Destroy(); break;
			}

			if(next != m_Mode)
			{
				m_Mode = next;
				switch(m_Mode)
				{
					case eMode.Prepare: SetPrepareStep(ePrepareStep.First); break;
					case eMode.UpdateMain: SetMainStep(eMainStep.First); break;
					case eMode.Destroy: SetDestroyStep(eDestroyStep.First); break;
				}
			}
		}

		/// <summary>
		/// Returns the list given to Prepare. It becomes null once Destroy_1 has run.
		/// </summary>
		public List<CharacterHandler> GetSortTargetCharaHndls()
		{
			return m_CharaHndls;
		}

		/// <summary>
		/// Returns null until Setup has built the handler, and again after Destroy_1.
		/// </summary>
		public Renderer[] GetBaseObjectRenderers()
		{
			if (m_DorrivikJumpObjectHandler != null && m_DorrivikJumpObjectHandler.MsbHndl != null)
			{
				return m_DorrivikJumpObjectHandler.MsbHndl.GetRendererCache();
			}
			return null;
		}

		/// <summary>
		/// Only the particle emitters are re-sorted. The renderers from GetBaseObjectRenderers are
		/// left to the caller.
		/// </summary>
		public void SetBaseObjectSortingOrder(int sortingOrder)
		{
			if (m_DorrivikJumpObjectHandler != null && m_DorrivikJumpObjectHandler.MsbHndl != null)
			{
				int emitterNum = m_DorrivikJumpObjectHandler.MsbHndl.GetParticleEmitterNum();
				for (int i = 0; i < emitterNum; i++)
				{
					m_DorrivikJumpObjectHandler.MsbHndl.GetParticleEmitter(i).SetSortingOrder(sortingOrder);
				}
			}
		}

		// ==================================================================================================================================
		// private メソッド

		private void SetDestroyStep(eDestroyStep step)
		{
			m_DestroyStep = step;
		}

		private eMode Update_Destroy()
		{
			// The loader is pumped every frame so the unload started in Destroy_0 can finish.
			m_Loader.Update();
			switch (m_DestroyStep)
			{
				case eDestroyStep.First:
					// The fade ratio is reset to 0 and a quick white transit fade is played, so
					// the screen covers the teardown below.
					SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.SetFadeRatio(0);
					if (m_System != null)
					{
						m_System.BattleUI.GetTransitFade().PlayInQuick(FADE_COLOR);
					}

					m_DorrivikJumpObjectHandler.Pause();

					SetDestroyStep(eDestroyStep.Destroy_0);
					break;

				case eDestroyStep.Destroy_0:
					if (m_LoadingHndl != null)
					{
						m_Loader.UnloadAll();
						m_LoadingHndl = null;
					}
					SetDestroyStep(eDestroyStep.Destroy_1);
					break;

				case eDestroyStep.Destroy_1:
					if (!m_Loader.IsCompleteUnloadAll())
					{
						break;
					}

					// The handler unparents the characters and detaches the camera before the
					// characters are reverted and the instance destroyed.
					m_DorrivikJumpObjectHandler.Destroy();
					m_DorrivikJumpObjectHandler = null;

					m_CharaHndls = null;
					CharacterManager charaMng = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng;
					int max = charaMng.GetCharaNum();
					// Every character in the manager is reverted, not only those in the list, to
					// match the setup done to all of them in Prepare.
					for (int i = 0; i < max; i++)
					{
						CharacterHandler charaHndl = charaMng.GetCharaAt(i);
						if (charaHndl == null)
						{
							continue;
						}

						if(charaHndl.CharaBattle != null)
						{
							charaHndl.CharaBattle.RevertFromDorrivikJumpScene();
						}
					}

					if(m_System != null)
					{
						m_System.RevertDorrivikJumpSceneToSystem();
					}

					GameObject.Destroy(m_DorrivikJumpObject);
					m_DorrivikJumpObject = null;

					// Destroy_2 then waits until this asset unload reports complete.
					SingletonMonoBehaviour<GameSystem>.Inst.RequesetUnloadUnusedAssets(true);
					SetDestroyStep(eDestroyStep.Destroy_2);
					break;

				case eDestroyStep.Destroy_2:
					if(!SingletonMonoBehaviour<GameSystem>.Inst.IsCompleteUnloadUnusedAssets())
					{
						break;
					}

					SetDestroyStep(eDestroyStep.End);
					break;

				case eDestroyStep.End: break;
			}
			return eMode.Destroy;
		}

		#region Main

		private const string ANIM_KEY = "kirarajump_0";//スクリプト指定!!!

		private const float FADE_SEC = 0.2f;

		/// <summary>
		/// Makes sure the closing fade out starts once. It is never reset.
		/// </summary>
		private bool m_WasStartedLastFadeOut = false;

		private void SetMainStep(eMainStep step)
		{
			m_MainStep = step;
		}

		/// <summary>
		/// Main needs a non-empty character list, because the fade timing reads the first
		/// character's animation.
		/// </summary>
		private eMode Update_Main()
		{
			switch (m_MainStep)
			{
				case eMainStep.First:
					m_DorrivikJumpObjectHandler.Play();
					if (m_System != null)
					{
						// The together cut-in UI is finished when the jump starts, and the screen
						// fades in from white.
						m_System.BattleUI.FinishTogetherCutIn();
					}

					// フェードイン
					SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn(Color.white, FADE_SEC, null);

					SetMainStep(eMainStep.Playing);
					break;

				case eMainStep.Playing:
					// Sorting is requested on every Playing frame while the object animates.
					m_System.RequestSort();

					const float LAST_FADEOUT_START_TIME = 0.2f;
					//ここで0.2秒間でフェードアウト。
					//FADE_SECともに0.2まま。
					if (!m_WasStartedLastFadeOut)
					{
						// For example, if the first character's clip lasts 3.0 s, the fade out
						// starts at 2.8 s. Since the fade also lasts 0.2 s, it ends as the clip
						// ends.
						float startSec = m_CharaHndls[0].CharaAnim.GetMaxSec(ANIM_KEY) - LAST_FADEOUT_START_TIME;
						if (m_CharaHndls[0].CharaAnim.GetPlayingSec(ANIM_KEY) >= startSec)
						{
							SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut(FADE_COLOR, FADE_SEC, null);
							m_WasStartedLastFadeOut = true;
						}
					}

					// モーション待ち
					if (m_DorrivikJumpObjectHandler.IsPlaying())
					{
						break;
					}

					// フェードが終わるまで待つ
					if (!SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
					{
						break;
					}

					SetMainStep(eMainStep.End);
					break;

				case eMainStep.End: break;
			}
			return eMode.UpdateMain;
		}

		#endregion

		#region Prepare

		private void SetPrepareStep(ePrepareStep step)
		{
			m_PrepareStep = step;
		}

		/// <summary>
		/// The loader is pumped before the switch so the load and unload started below make
		/// progress.
		/// </summary>
		private eMode Update_Prepare()
		{
			m_Loader.Update();
			switch (m_PrepareStep)
			{
				case ePrepareStep.First:
					SetPrepareStep(ePrepareStep.BattleSystem_PreProcess);
					break;

				case ePrepareStep.BattleSystem_PreProcess:
					// Every managed character is put into scene mode with sorting order 0. Those
					// not in the jump list are hidden as well.
					CharacterManager charaMng = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng;
					int max = charaMng.GetCharaNum();
					for (int i = 0; i < max; i++)
					{
						CharacterHandler charaHndl = charaMng.GetCharaAt(i);
						if (charaHndl == null)
						{
							continue;
						}
						if(charaHndl.CharaBattle != null)
						{
							charaHndl.CharaBattle.SetupForDorrivikJumpScene();
						}
						if(charaHndl.CharaAnim != null)
						{
							charaHndl.CharaAnim.SetSortingOrder(0);
						}
						if (!m_CharaHndls.Contains(charaHndl))
						{
							charaHndl.SetEnableRender(false);
						}
					}
					if (m_System != null)
					{
						m_System.DorrivikJumpScenePreProcess();
					}

					SetPrepareStep(ePrepareStep.DorrivikJumpPrepare);
					break;

				case ePrepareStep.DorrivikJumpPrepare:
					// リソースロード
					m_LoadingHndl = m_Loader.Load(RESOURCE_PATH);
					SetPrepareStep(ePrepareStep.DorrivikJumpPrepare_Wait);
					break;

				case ePrepareStep.DorrivikJumpPrepare_Wait:
					// On a load error the step stays parked at DorrivikJumpPrepare_Error, which
					// IsPrepareError reports.
					if (m_LoadingHndl != null)
					{
						if (m_LoadingHndl.IsError())
						{
							// 読み込みに失敗
							SetPrepareStep(ePrepareStep.DorrivikJumpPrepare_Error);
							break;
						}
						if (!m_LoadingHndl.IsDone())
						{
							break;
						}
					}
					SetPrepareStep(ePrepareStep.Setup);
					break;

				case ePrepareStep.Setup:
					GameObject prefab = m_LoadingHndl.FindObj(OBJ_MODEL_PATH, true) as GameObject;
					GameObject animClip = m_LoadingHndl.FindObj(OBJ_ANIM_PATH, true) as GameObject;

					// The instance is made from the prefab as is. Its name, not the instance's, is
					// passed to Setup so the base child path can be found.
					m_DorrivikJumpObject = GameObject.Instantiate<GameObject>(prefab);
					m_DorrivikJumpObjectHandler = m_DorrivikJumpObject.AddComponent<BattleDorrivikJumpObjectHandler>();

					GalvitiaAnimClipHolder galvitiaAnimClipHolder = animClip.GetComponentInChildren<GalvitiaAnimClipHolder>();
					m_DorrivikJumpObjectHandler.Setup(prefab.name, galvitiaAnimClipHolder, m_CharaHndls);

					// The camera can attach only after Setup has assigned the handler's
					// MsbHandler. Otherwise AttachCamera does nothing.
					m_DorrivikJumpObjectHandler.AttachCamera(m_Camera);

					// The bundle is released after the instance is made; Play waits for this unload
					// before Main starts.
					if (m_LoadingHndl != null)
					{
						m_Loader.UnloadAll();
						m_LoadingHndl = null;
					}

					SetPrepareStep(ePrepareStep.End);
					break;

				case ePrepareStep.End:
					break;
			}
			return eMode.Prepare;
		}

		#endregion

		// ==================================================================================================================================
		// define

		private enum ePrepareStep
		{
			/// <summary>
			/// None is never assigned to m_PrepareStep. The field starts at First.
			/// </summary>
			None = -1,

			First = 0,

			BattleSystem_PreProcess,			//BattleSystemの前処理

			DorrivikJumpPrepare,
			DorrivikJumpPrepare_Wait,
			DorrivikJumpPrepare_Error,
			Setup,

			End,
		}

		private ePrepareStep m_PrepareStep;

		private enum eMainStep
		{
			None = -1,

			First = 0,

			Playing,

			End,
		}

		private eMainStep m_MainStep;

		private enum eDestroyStep
		{
			None = -1,

			First = 0,

			Destroy_0,
			Destroy_1,
			Destroy_2,

			End,
		}

		private eDestroyStep m_DestroyStep;

		/// <summary>
		/// Public so callers can name modes, while the field itself stays private. None lasts until
		/// Prepare is accepted.
		/// </summary>
		public enum eMode
		{
			None = -1,

			Prepare = 0,
			UpdateMain,
			Destroy,
		}
		private eMode m_Mode = eMode.None;
	}
}

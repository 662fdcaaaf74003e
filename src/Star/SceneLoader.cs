/*
 * Loads the main scene and additive sub-scenes. For each scene it follows the SceneDefine entry
 * and uses either a Galvitia resource handler for AssetBundle scenes or Unity's SceneManager for
 * the rest. Each sub-scene's current load or unload is tracked in the m_ChildList slot indexed by
 * its eChildSceneID, and Update retries any handler that reports an error, every frame. A
 * sub-scene starts with AdditiveChildSceneAsync; callers then poll IsCompleteAdditiveChildScene
 * and call ActivationChildScene if activation was held back. Later they pair UnloadChildSceneAsync
 * with polling IsCompleteUnloadChildScene.
 */
using System.Text;

using UnityEngine;
using UnityEngine.SceneManagement;

using Galvitia;

namespace Star
{		
	/// <summary>
	/// SceneManagerによるシーン管理は禁止
	/// </summary>
	public class SceneLoader : SingletonMonoBehaviour<SceneLoader>
	{
		/// <summary>
		/// After a load call only one of the two fields is set: the handler for AssetBundle scenes,
		/// or the AsyncOperation for SceneManager ones.
		/// </summary>
		private class OperationInfo
		{
			public Galvitia.GalvitiaResource.Handler m_SceneHandler;
			public AsyncOperation m_Op;
		}

		private Galvitia.GalvitiaResource.Handler m_MainSceneHandler;
		/// <summary>
		/// One slot per sub-scene ID, created on first load and reused afterwards; a null slot
		/// means the sub-scene was never requested or was cleared.
		/// </summary>
		private OperationInfo[] m_ChildList;

		private StringBuilder m_sb;

		protected override void Awake()
		{
			if (CheckInstance())
			{
				// These fields are created only when CheckInstance succeeds; sizing by Num gives
				// one slot per sub-scene ID.
				m_ChildList = new OperationInfo[(int) SceneDefine.eChildSceneID.Num];
				m_sb = new StringBuilder();

				SceneManager.activeSceneChanged += new UnityEngine.Events.UnityAction<Scene, Scene>(OnActiveSceneChanged);
				SceneManager.sceneLoaded += new UnityEngine.Events.UnityAction<Scene, LoadSceneMode>(OnSceneLoaded);
				SceneManager.sceneUnloaded += new UnityEngine.Events.UnityAction<Scene>(OnSceneUnloaded);
			}
		}

		public void Update()
		{
			if (m_MainSceneHandler != null)
			{	
				if (m_MainSceneHandler.IsError == true)
				{
					// A failed handler is retried every frame, with no count limit, for as long as
					// this class holds it.
					Galvitia.GalvitiaResourceManager.RetryHandler(m_MainSceneHandler);
				}
			}

			for (int i = 0; i < m_ChildList.Length; i++)
			{
				if (m_ChildList[i] != null)
				{
					if (m_ChildList[i].m_SceneHandler != null)
					{
						if (m_ChildList[i].m_SceneHandler.IsError == true)
						{
							Galvitia.GalvitiaResourceManager.RetryHandler(m_ChildList[i].m_SceneHandler);
						}
					}
				}
			}
		}

		/// <summary>
		/// エラー時に強制的にタイトルシーンをロードするタスクが走るので、それから呼ぶ用
		/// </summary>
		public void ForceTransitTitleScene()
		{
			for (int i = 0; i < m_ChildList.Length; i++)
			{
				if (m_ChildList[i] != null)
				{
					if (m_ChildList[i].m_SceneHandler != null)
					{
						// Handlers are released without waiting for their unload, and SceneManager
						// operations are only dropped, not unloaded; the Single-mode load of Title
						// below then replaces the open scenes.
						Galvitia.GalvitiaResourceManager.UnloadHandler(m_ChildList[i].m_SceneHandler, false);
						m_ChildList[i].m_SceneHandler = null;
					}

					if (m_ChildList[i].m_Op != null)
					{
						m_ChildList[i].m_Op = null;
					}
				}

				m_ChildList[i] = null;
			}

			TransitSceneAsync(SceneDefine.eSceneID.Title);
		}

		public void TransitSceneAsync(SceneDefine.eSceneID sceneID)
		{
			if (m_MainSceneHandler != null)
			{
				// The previous main-scene handler is released before the next load starts.
				Galvitia.GalvitiaResourceManager.UnloadHandler(m_MainSceneHandler, false);
				m_MainSceneHandler = null;
			}

			if (SceneDefine.SCENE_INFOS[sceneID].m_IsAssetBundle)
			{
				// Builds the bundle path: "Scene/" + "Town" + ".muast" gives "Scene/Town.muast",
				// and the scene name is passed alongside it.
				m_sb.Length = 0;
				m_sb.Append(SceneDefine.SCENE_DIR);
				m_sb.Append(SceneDefine.SCENE_INFOS[sceneID].m_SceneName);
				m_sb.Append(".muast");
				m_MainSceneHandler = GalvitiaResourceManager.LoadHandler(m_sb.ToString(), SceneDefine.SCENE_INFOS[sceneID].m_SceneName, new GalvitiaResource.Option[] { GalvitiaResource.Option.Scene });
			}
			else
			{
				SceneManager.LoadSceneAsync(SceneDefine.SCENE_INFOS[sceneID].m_SceneName, LoadSceneMode.Single);
			}
		}

		public void AdditiveChildSceneAsync(SceneDefine.eChildSceneID childSceneID, bool allowSceneActivation = true)
		{
			if (m_ChildList[(int) childSceneID] == null)
			{
				m_ChildList[(int) childSceneID] = new OperationInfo();
			}
			
			OperationInfo opInfo = m_ChildList[(int) childSceneID];

			if (SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_IsAssetBundle)
			{
				{
					m_sb.Length = 0;
					m_sb.Append(SceneDefine.CHILD_SCENE_DIR);
					m_sb.Append(SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_SceneName);
					m_sb.Append(".muast");

					// SceneActivationFalse is added when activation is held back, so the handler's
					// scene waits for ActivationChildScene.
					GalvitiaResource.Option[] options = null;
					if (allowSceneActivation)
					{
						options = new GalvitiaResource.Option[]{ GalvitiaResource.Option.SceneAdditive };
					}
					else
					{
						options = new GalvitiaResource.Option[]{ GalvitiaResource.Option.SceneAdditive, GalvitiaResource.Option.SceneActivationFalse };
					}
				
					opInfo.m_SceneHandler = GalvitiaResourceManager.LoadHandler(m_sb.ToString(), SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_SceneName, options);
					// Clearing the other field keeps the completion and unload checks on the
					// handler branch.
					opInfo.m_Op = null;
				}
			}
			else
			{
				AsyncOperation op = SceneManager.LoadSceneAsync(SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_SceneName, LoadSceneMode.Additive);
				// With activation off, Unity stops this load at progress 0.9 until
				// allowSceneActivation turns true.
				op.allowSceneActivation = allowSceneActivation;
				opInfo.m_Op = op;
				opInfo.m_SceneHandler = null;
			}
		}

		/// <summary>
		/// The Conditional attribute removes calls to these two methods from builds that do not
		/// define APP_DEBUG.
		/// </summary>
		[System.Diagnostics.Conditional ("APP_DEBUG")]
		void StartStopwatch(string key)
		{
		}

		[System.Diagnostics.Conditional ("APP_DEBUG")]
		void StopStopwatch(string key)
		{
		}

		public bool IsCompleteAdditiveChildScene(SceneDefine.eChildSceneID childSceneID)
		{
			OperationInfo opInfo = m_ChildList[(int) childSceneID];
		
			if (opInfo != null)
			{
				if (opInfo.m_SceneHandler != null)
				{
					if (opInfo.m_SceneHandler.IsDone)
					{
						return true;
					}
				}
				else
				{
					if (opInfo.m_Op != null)
					{
						// A held load never reaches isDone, so progress 0.9 counts as finished; an
						// activated load waits for isDone.
						if (opInfo.m_Op.allowSceneActivation == false)
						{
							if (opInfo.m_Op.progress >= 0.9f)
							{
								return true;
							}
						}
						else
						{
							return opInfo.m_Op.isDone;
						}
					}
				}
			}

			return false;
		}

		public void ActivationChildScene(SceneDefine.eChildSceneID childSceneID)
		{
			OperationInfo opInfo = m_ChildList[(int) childSceneID];
			if (opInfo != null)
			{
				if (opInfo.m_SceneHandler != null)
				{
					// Only turns a held load active, and only once; a scene already allowed to
					// activate is left alone.
					if (opInfo.m_SceneHandler.asyncOperation.allowSceneActivation == false)
					{
						opInfo.m_SceneHandler.asyncOperation.allowSceneActivation = true;
						StopStopwatch(SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_SceneName);
					}
				}
				else
				{
					if (opInfo.m_Op != null)
					{
						if (opInfo.m_Op.allowSceneActivation == false)
						{
							opInfo.m_Op.allowSceneActivation = true;
							StopStopwatch(SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_SceneName);
						}
					}
				}
			}
		}

		public void UnloadChildSceneAsync(SceneDefine.eChildSceneID childSceneID)
		{
			OperationInfo opInfo = m_ChildList[(int) childSceneID];
			if (opInfo != null)
			{
				if (opInfo.m_SceneHandler != null)
				{
					// The handler stays in the slot so that IsCompleteUnloadChildScene can poll
					// IsUnloadDone.
					Galvitia.GalvitiaResourceManager.UnloadHandler(opInfo.m_SceneHandler, false);
				}
				else
				{
					// Replaces the finished load operation with the unload operation, which
					// IsCompleteUnloadChildScene then polls through isDone.
					opInfo.m_Op = SceneManager.UnloadSceneAsync(SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_SceneName);
				}
			}
		}

		public bool IsCompleteUnloadChildScene(SceneDefine.eChildSceneID childSceneID)
		{
			OperationInfo opInfo = m_ChildList[(int) childSceneID];

			if (opInfo != null)
			{
				if (opInfo.m_SceneHandler != null)
				{
					if (opInfo.m_SceneHandler.IsUnloadDone)
					{
						// Fields are cleared on completion, so later calls fall through to the
						// final return true.
						opInfo.m_SceneHandler = null;

						return true;
					}

					return false;
				}
				else
				{
					if (opInfo.m_Op != null)
					{
						if (opInfo.m_Op.isDone)
						{
							opInfo.m_Op = null;

							return true;
						}

						return false;
					}
				}
			}
		
			// A slot with nothing tracked counts as unloaded, including one never used.
			return true;
		}

		/// <summary>
		/// Looks the scene up among loaded scenes by its SceneDefine name; Unity returns an invalid
		/// Scene when none matches.
		/// </summary>
		public Scene GetScene(SceneDefine.eSceneID sceneID)
		{
			return SceneManager.GetSceneByName(SceneDefine.SCENE_INFOS[sceneID].m_SceneName);
		}

		public Scene GetChildScene(SceneDefine.eChildSceneID childSceneID)
		{
			return SceneManager.GetSceneByName(SceneDefine.CHILD_SCENE_INFOS[childSceneID].m_SceneName);
		}

		//////////////////////////////////
		/////　シーン遷移関連のイベント
		//////////////////////////////////
		// アクティブなシーンが変更される際に発生します。シーンは、初期化が完了した後にアクティブになります。
		void OnActiveSceneChanged( Scene preChangedScene, Scene postChangedScene )
		{
		}
		
		void OnSceneLoaded( Scene loadedScene, LoadSceneMode mode )
		{
		}
		
		
		void OnSceneUnloaded( Scene unloaded )
		{
		}
		
	}
}

/*
 * Works as a lazily created singleton on a persistent object, alongside the AssetBundleManager it
 * depends on. Each load gets a Handler and a coroutine. The coroutine waits for the version list
 * and downloads the bundle unless one with the same lowercased name is already held. It then loads
 * either all of the bundle's assets or its scene, and finally marks the handler done and calls
 * back. Loaded bundles are shared through a name-keyed table and unloaded only when the last
 * handler holding them goes. Any failure sets a shared error flag that stays set until ClearError
 * or RetryHandler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Galvitia.AssetBundles;

namespace Galvitia
{
	/// <summary>
	/// Loads asset bundles from the asset server by resource path (lowercased, under the platform
	/// folder) through AssetBundleWWW, shares a loaded bundle between handlers of one path, and
	/// loads the bundle's assets or scene.
	/// </summary>
	public class GalvitiaResourceManager : MonoBehaviour
	{
		private static GalvitiaResourceManager m_Instance = null;
		private static bool m_IsError = false;

		/// <summary>
		/// Handlers that are loaded or loading; membership decides whether Unload acts.
		/// </summary>
		private List<GalvitiaResource.Handler> m_Handlers = new List<GalvitiaResource.Handler>();
		/// <summary>
		/// Maps each lowercased bundle name to the one bundle instance that all handlers of that
		/// name share.
		/// </summary>
		private Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();

		public static GalvitiaResourceManager Instance
		{
			get { return m_Instance; }
		}

		public static bool isReadyAssetbundle
		{
			get { return AssetBundleManager.isReady; }
		}

		public static bool isError
		{
			get { return m_IsError; }
		}

		void Awake()
		{
			if (m_Instance == null)
			{
				m_Instance = this;
			}
		}

		void OnDestroy()
		{
			if (m_Instance == this)
			{
				m_Instance = null;
			}
		}

		private static GalvitiaResourceManager GetInstance()
		{
			// AddComponent runs Awake at once, which sets m_Instance, so it is non-null on return.
			if (m_Instance == null)
			{
				GameObject go = new GameObject("GalvitiaResourceManager");
				DontDestroyOnLoad(go);
				go.AddComponent<AssetBundleManager>();
				go.AddComponent<GalvitiaResourceManager>();
			}
			return m_Instance;
		}

		public static void SetAssetbundleServer(string url)
		{
			GetInstance();
			AssetBundleManager.SetServer(url);
		}

		public static void ClearError()
		{
			m_IsError = false;
		}

		public static void AssetbundleCleanCache()
		{
			AssetbundleCache.CleanCache();
		}

		public static GalvitiaResource.Handler LoadHandler(string resourceName, params GalvitiaResource.Option[] options)
		{
			return GetInstance().Load(new GalvitiaResource.Handler(resourceName, null, options, null));
		}

		public static GalvitiaResource.Handler LoadHandler(string resourceName, System.Action<GalvitiaResource.Handler> callback, params GalvitiaResource.Option[] options)
		{
			return GetInstance().Load(new GalvitiaResource.Handler(resourceName, null, options, callback));
		}

		public static GalvitiaResource.Handler LoadHandler(string resourceName, string sceneName, GalvitiaResource.Option[] options)
		{
			return GetInstance().Load(new GalvitiaResource.Handler(resourceName, sceneName, options, null));
		}

		public static void RetryHandler(GalvitiaResource.Handler handler)
		{
			// 待機中のロードが止まらないようエラー状態も解除する
			m_IsError = false;
			if (handler.IsError)
			{
				// Only failed handlers are restarted. The same object is reused, keeping its
				// callback and options.
				m_Instance.Load(handler);
			}
		}

		public static void UnloadHandler(GalvitiaResource.Handler handler, bool unloadAllLoadedObjects = true)
		{
			if (m_Instance != null && handler != null)
			{
				m_Instance.Unload(handler, unloadAllLoadedObjects);
			}
		}

		// ResourceKeep 指定のもの以外を全て破棄
		public static void UnloadHandlerAll()
		{
			if (m_Instance == null)
			{
				return;
			}
			// Iterates over a copy because Unload removes entries from the list.
			GalvitiaResource.Handler[] handlers = m_Instance.m_Handlers.ToArray();
			for (int i = 0; i < handlers.Length; i++)
			{
				if (!handlers[i].HasOption(GalvitiaResource.Option.ResourceKeep))
				{
					m_Instance.Unload(handlers[i], true);
				}
			}
		}

		private GalvitiaResource.Handler Load(GalvitiaResource.Handler handler)
		{
			handler.m_State = GalvitiaResource.Handler.eState.Loading;
			handler.m_Error = null;
			// A retried handler is already in the list and must not be added twice.
			if (!m_Handlers.Contains(handler))
			{
				m_Handlers.Add(handler);
			}
			handler.m_Coroutine = StartCoroutine(LoadProc(handler));
			return handler;
		}

		private IEnumerator LoadProc(GalvitiaResource.Handler handler)
		{
			// Lowercasing makes paths that differ only in case share one bundle.
			string bundleName = handler.resourceName.ToLower();
			// Loads started before the version list is read wait here, one frame at a time.
			while (!AssetBundleManager.isReady)
			{
				yield return null;
			}

			AssetBundle bundle = null;
			bool isDownloadOnly = handler.HasOption(GalvitiaResource.Option.DownloadOnly);
			// DownloadOnly always downloads and never reads or fills the shared table.
			if (isDownloadOnly || !m_Bundles.TryGetValue(bundleName, out bundle))
			{
				AssetBundleWWW www = new AssetBundleWWW(AssetBundleManager.GetPlatformURL(), false, bundleName);
				www.isDownloadOnly = isDownloadOnly;
				yield return www.Update();
				string error = www.error;
				bundle = www.assetBundle;
				// The error and the bundle are read before Dispose releases the request.
				www.Dispose();
				if (error != null)
				{
					SetError(handler, error);
					yield break;
				}
				if (!isDownloadOnly)
				{
					// 他のハンドラが先に読み終えていればそれを使う
					AssetBundle loaded;
					// Another handler of the same name may have finished while this one was
					// downloading. The first copy is kept so there is one instance per name, and
					// the new copy is unloaded without touching loaded objects.
					if (m_Bundles.TryGetValue(bundleName, out loaded))
					{
						bundle.Unload(false);
						bundle = loaded;
					}
					else
					{
						m_Bundles.Add(bundleName, bundle);
					}
				}
			}
			handler.m_AssetBundle = bundle;

			if (isDownloadOnly)
			{
			}
			else if (handler.IsScene())
			{
				LoadSceneMode mode = handler.HasOption(GalvitiaResource.Option.SceneAdditive) ? LoadSceneMode.Additive : LoadSceneMode.Single;
				AsyncOperation op = SceneManager.LoadSceneAsync(handler.sceneName, mode);
				if (op == null)
				{
					SetError(handler, "scene not found : " + handler.sceneName);
					yield break;
				}
				handler.m_AsyncOperation = op;
				if (handler.HasOption(GalvitiaResource.Option.SceneActivationFalse))
				{
					op.allowSceneActivation = false;
				}
				// With activation held back, loading stops at 0.9 progress. The coroutine ends
				// there and the handler becomes Done before the scene is active; the caller can
				// finish it through asyncOperation.
				while (!op.isDone && (op.allowSceneActivation || op.progress < 0.9f))
				{
					yield return null;
				}
			}
			else
			{
				AssetBundleRequest req = bundle.LoadAllAssetsAsync();
				yield return req;
				handler.m_Assets = req.allAssets;
			}

			// The callback runs after the state is Done and only on success; error paths end
			// earlier without calling it.
			handler.m_State = GalvitiaResource.Handler.eState.Done;
			handler.m_Coroutine = null;
			if (handler.callback != null)
			{
				handler.callback(handler);
			}
		}

		private void SetError(GalvitiaResource.Handler handler, string error)
		{
			Debug.LogWarning("GalvitiaResourceManager : " + handler.resourceName + " : " + error);
			handler.m_Error = error;
			handler.m_State = GalvitiaResource.Handler.eState.Error;
			handler.m_Coroutine = null;
			// The flag is shared by all handlers and is not cleared by a later success.
			m_IsError = true;
		}

		private void Unload(GalvitiaResource.Handler handler, bool unloadAllLoadedObjects)
		{
			// Unknown or already unloaded handlers are ignored, so a second call does nothing.
			if (!m_Handlers.Remove(handler))
			{
				return;
			}
			if (handler.m_Coroutine != null)
			{
				// A load stopped here never reaches its callback.
				StopCoroutine(handler.m_Coroutine);
				handler.m_Coroutine = null;
			}

			handler.m_State = GalvitiaResource.Handler.eState.Unloaded;
			// Only additive scene loads that got an operation get an async unload and the
			// Unloading state; all others become Unloaded at once.
			if (handler.HasOption(GalvitiaResource.Option.SceneAdditive) && handler.m_AsyncOperation != null)
			{
				handler.m_State = GalvitiaResource.Handler.eState.Unloading;
				handler.m_UnloadOperation = SceneManager.UnloadSceneAsync(handler.sceneName);
			}

			// 同じバンドルを使うハンドラがいなくなったらバンドルを破棄
			string bundleName = handler.resourceName.ToLower();
			AssetBundle bundle = handler.m_AssetBundle;
			handler.m_AssetBundle = null;
			handler.m_Assets = new Object[0];
			if (bundle == null || handler.HasOption(GalvitiaResource.Option.DownloadOnly))
			{
				return;
			}
			// The bundle is kept while any remaining handler still holds the same instance.
			for (int i = 0; i < m_Handlers.Count; i++)
			{
				if (m_Handlers[i].m_AssetBundle == bundle)
				{
					return;
				}
			}
			m_Bundles.Remove(bundleName);
			// UnloadHandlerAll always passes true here, which also destroys assets loaded from the
			// bundle.
			bundle.Unload(unloadAllLoadedObjects);
		}
	}
}

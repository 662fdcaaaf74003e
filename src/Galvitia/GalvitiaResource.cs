/*
 * Describes one bundle load. The manager builds a Handler with a resource path, an optional scene
 * name, option flags and a callback. It then writes the state, error, bundle, assets and scene
 * operation into the Handler as the load advances. Callers poll IsDone, IsError and IsUnloadDone
 * or wait for the callback, and pick results with GetAsset.
 */
using System;
using UnityEngine;

namespace Galvitia
{
	/// <summary>
	/// A load request for one asset bundle (by resource path) and what it loaded.
	/// </summary>
	public class GalvitiaResource
	{
		public enum Option
		{
			ResourceKeep,			// UnloadHandlerAll では破棄しない
			DownloadOnly,			// キャッシュへのダウンロードのみ
			Scene,					// バンドル内のシーンを読み込む(Single)
			SceneAdditive,			// バンドル内のシーンを加算で読み込む
			SceneActivationFalse,	// シーンの有効化を待たせる
		}

		public class Handler
		{
			public enum eState
			{
				Loading,
				Done,
				Error,
				Unloading,
				Unloaded,
			}

			private string m_ResourceName;
			private string m_SceneName;
			private Option[] m_Options;
			private Action<Handler> m_Callback;

			public eState m_State = eState.Loading;
			public string m_Error;
			public AssetBundle m_AssetBundle;
			public UnityEngine.Object[] m_Assets = new UnityEngine.Object[0];
			public AsyncOperation m_AsyncOperation;
			public AsyncOperation m_UnloadOperation;
			public Coroutine m_Coroutine;

			public Handler(string resourceName, string sceneName, Option[] options, Action<Handler> callback)
			{
				m_ResourceName = resourceName;
				m_SceneName = sceneName;
				// A null option list becomes an empty one, so HasOption never needs a null check.
				m_Options = options ?? new Option[0];
				m_Callback = callback;
			}

			public string resourceName
			{
				get { return m_ResourceName; }
			}

			public string sceneName
			{
				get { return m_SceneName; }
			}

			public Action<Handler> callback
			{
				get { return m_Callback; }
			}

			public UnityEngine.Object[] assets
			{
				get { return m_Assets; }
			}

			public AsyncOperation asyncOperation
			{
				get { return m_AsyncOperation; }
			}

			public bool IsDone
			{
				// Error also counts as done, so callers must check IsError before using the
				// assets.
				get { return m_State == eState.Done || m_State == eState.Error; }
			}

			public bool IsError
			{
				get { return m_State == eState.Error; }
			}

			public bool IsUnloadDone
			{
				// An additive-scene unload counts as done once its operation finishes; a null
				// operation is treated as finished.
				get { return m_State == eState.Unloaded || (m_State == eState.Unloading && (m_UnloadOperation == null || m_UnloadOperation.isDone)); }
			}

			public bool HasOption(Option option)
			{
				return Array.IndexOf(m_Options, option) >= 0;
			}

			public bool IsScene()
			{
				// SceneActivationFalse alone does not make a handler a scene load.
				return HasOption(Option.Scene) || HasOption(Option.SceneAdditive);
			}

			// 指定型で最初に見つかったアセット
			public T GetAsset<T>() where T : UnityEngine.Object
			{
				// Assets are searched in load order. Returns null if none match or nothing is
				// loaded.
				for (int i = 0; i < m_Assets.Length; i++)
				{
					T asset = m_Assets[i] as T;
					if (asset != null)
					{
						return asset;
					}
				}
				return null;
			}
		}
	}
}

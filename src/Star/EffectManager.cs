/*
 * Loads effect resources as whole packs or single effects, builds EffectHandler instances from the
 * loaded prefabs, and keeps finished instances for reuse. SetupFromDB maps effects to packs,
 * LoadPack or LoadSingleEffect start loads, and IsLoadingAny polls them. Play, PlayUnManaged and
 * BorrowTrail all use Create, which reuses an inactive instance or instantiates a new one.
 * DestroyToCache puts an instance back, and Update does this automatically for instances started
 * by Play.
 */
using System.Collections.Generic;
using UnityEngine;
using Galvitia;

namespace Star
{
	/// <summary>
	/// エフェクトの読み込み (パック単位/単体) と再生、使い終わったハンドラのキャッシュ
	/// </summary>
	public class EffectManager : SingletonMonoBehaviour<EffectManager>
	{
		private const string RESOURCE_DIR = "Effect/";
		private const string RESOURCE_EXT = ".muast";

		/// <summary>エフェクトID -> 所属するパック名</summary>
		private Dictionary<string, string> m_PackNames = new Dictionary<string, string>();

		/// <summary>
		/// Handlers keyed by pack name here and by effect ID in the next field; a name is loaded at
		/// most once per dictionary.
		/// </summary>
		private Dictionary<string, GalvitiaResource.Handler> m_PackHndls = new Dictionary<string, GalvitiaResource.Handler>();
		private Dictionary<string, GalvitiaResource.Handler> m_SingleHndls = new Dictionary<string, GalvitiaResource.Handler>();

		/// <summary>
		/// Inactive instances per effect ID, parented under this manager, for Create to reuse.
		/// </summary>
		private Dictionary<string, List<EffectHandler>> m_Cache = new Dictionary<string, List<EffectHandler>>();

		/// <summary>Playで再生し、終了したら自動でキャッシュに戻すもの</summary>
		private List<EffectHandler> m_ManagedList = new List<EffectHandler>();

		private SoundManager m_SoundManager;

		public void SetupFromDB(EffectListDB db)
		{
			// The map is rebuilt from scratch. Rows with an empty pack name are left out, so those
			// effects count as outside any pack, and a repeated ID keeps the pack of its last row.
			m_PackNames.Clear();
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (!string.IsNullOrEmpty(db.m_Params[i].m_PackName))
				{
					m_PackNames[db.m_Params[i].m_EffectID] = db.m_Params[i].m_PackName;
				}
			}
		}

		public void SetupSound(SoundManager soundManager)
		{
			m_SoundManager = soundManager;
		}

		/// <summary>エフェクトが属するパック名 (パック外ならnull)</summary>
		public string CheckPackEffect(string effectID)
		{
			string packName;
			return m_PackNames.TryGetValue(effectID, out packName) ? packName : null;
		}

		private static bool Load(Dictionary<string, GalvitiaResource.Handler> hndls, string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			// A name already present is not loaded again and still returns true, even while its
			// first load is unfinished.
			if (!hndls.ContainsKey(name))
			{
				hndls.Add(name, GalvitiaResourceManager.LoadHandler(RESOURCE_DIR + name + RESOURCE_EXT));
			}
			return true;
		}

		private static void Unload(Dictionary<string, GalvitiaResource.Handler> hndls, string name)
		{
			GalvitiaResource.Handler hndl;
			if (name != null && hndls.TryGetValue(name, out hndl))
			{
				GalvitiaResourceManager.UnloadHandler(hndl);
				hndls.Remove(name);
			}
		}

		public bool LoadPack(string packName)
		{
			return Load(m_PackHndls, packName);
		}

		public void UnloadPack(string packName)
		{
			Unload(m_PackHndls, packName);
		}

		/// <summary>単体のエフェクトを読み込む。isCheckPackならパックに属するものは読まずにfalse</summary>
		public bool LoadSingleEffect(string effectID, bool isCheckPack)
		{
			if (isCheckPack && CheckPackEffect(effectID) != null)
			{
				return false;
			}
			return Load(m_SingleHndls, effectID);
		}

		public void UnloadSingleEffect(string effectID)
		{
			Unload(m_SingleHndls, effectID);
		}

		/// <summary>指定パック以外の読み込みを全て破棄する</summary>
		public void UnloadEffectAll(string[] ignorePackNames)
		{
			// Keys are copied first because Unload removes entries, and changing a Dictionary
			// while enumerating it throws. Single effects below are unloaded regardless of
			// ignorePackNames.
			List<string> packNames = new List<string>(m_PackHndls.Keys);
			foreach (string packName in packNames)
			{
				if (ignorePackNames == null || System.Array.IndexOf(ignorePackNames, packName) < 0)
				{
					UnloadPack(packName);
				}
			}
			List<string> effectIDs = new List<string>(m_SingleHndls.Keys);
			foreach (string effectID in effectIDs)
			{
				UnloadSingleEffect(effectID);
			}
		}

		public bool IsLoadingAny()
		{
			foreach (GalvitiaResource.Handler hndl in m_PackHndls.Values)
			{
				if (!hndl.IsDone)
				{
					return true;
				}
			}
			foreach (GalvitiaResource.Handler hndl in m_SingleHndls.Values)
			{
				if (!hndl.IsDone)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>読み込み済みのリソースからエフェクトの元になるGameObjectを探す</summary>
		private GameObject FindPrefab(string effectID)
		{
			GalvitiaResource.Handler hndl;
			string packName = CheckPackEffect(effectID);
			// A pack is searched only once its load is done without error, for a GameObject named
			// exactly as the effect ID. A single-effect load is the fallback, and null means
			// neither is ready.
			if (packName != null && m_PackHndls.TryGetValue(packName, out hndl) && hndl.IsDone && !hndl.IsError)
			{
				foreach (Object asset in hndl.assets)
				{
					if (asset is GameObject && asset.name == effectID)
					{
						return (GameObject)asset;
					}
				}
			}
			if (m_SingleHndls.TryGetValue(effectID, out hndl) && hndl.IsDone && !hndl.IsError)
			{
				return hndl.GetAsset<GameObject>();
			}
			return null;
		}

		/// <summary>キャッシュから、無ければ新たにハンドラを作る</summary>
		private T Create<T>(string effectID) where T : EffectHandler
		{
			List<EffectHandler> cache;
			if (m_Cache.TryGetValue(effectID, out cache))
			{
				// Scanned from the end so RemoveAt is cheap; the cast skips cached instances of
				// another handler type under the same ID.
				for (int i = cache.Count - 1; i >= 0; i--)
				{
					T cached = cache[i] as T;
					if (cached != null)
					{
						cache.RemoveAt(i);
						cached.gameObject.SetActive(true);
						return cached;
					}
				}
			}

			GameObject prefab = FindPrefab(effectID);
			// Without a ready prefab an empty GameObject is used, so a handler is still returned.
			// Setup below runs only for new instances; reused ones are only reactivated.
			GameObject go = (prefab != null) ? Instantiate(prefab) : new GameObject(effectID);
			go.name = effectID;
			T hndl = go.GetComponent<T>();
			if (hndl == null)
			{
				hndl = go.AddComponent<T>();
			}
			hndl.Setup();
			hndl.EffectID = effectID;
			return hndl;
		}

		/// <summary>再生して、終了後は自動でキャッシュへ戻す</summary>
		public void Play(string effectID, Vector3 pos, Quaternion rot, Vector3 scale, Transform parent = null, bool isLocalPosition = false, int sortingOrder = 0, float animSpeed = 1f, bool isPlaySE = false)
		{
			EffectHandler hndl = Create<EffectHandler>(effectID);
			hndl.Play(pos, rot, scale, parent, isLocalPosition, WrapMode.ClampForever, animSpeed);
			// Update returns it to the cache once IsPlaying reports false; the caller gets no
			// reference to it.
			m_ManagedList.Add(hndl);
		}

		/// <summary>再生したハンドラを返す。使い終わったらDestroyToCacheで戻す</summary>
		public EffectHandler PlayUnManaged(string effectID, Vector3 pos, Quaternion rot, Transform parent, bool isLocalPosition, WrapMode wrapMode, int sortingOrder = 0, float animSpeed = 1f, bool isPlaySE = false)
		{
			EffectHandler hndl = Create<EffectHandler>(effectID);
			// The caller owns this handler, with scale fixed at one, until it passes it to
			// DestroyToCache.
			hndl.Play(pos, rot, Vector3.one, parent, isLocalPosition, wrapMode, animSpeed);
			return hndl;
		}

		public TrailHandler BorrowTrail(string effectID, Vector3 pos, Quaternion rot, Transform parent, bool isLocalPosition, int sortingOrder)
		{
			TrailHandler hndl = Create<TrailHandler>(effectID);
			// Not managed, so it stays out of the cache until DestroyToCache is called.
			hndl.Play(pos, rot, Vector3.one, parent, isLocalPosition, WrapMode.Loop, 1f);
			return hndl;
		}

		/// <summary>ハンドラを非表示にしてキャッシュへ戻す</summary>
		public void DestroyToCache(EffectHandler hndl)
		{
			if (hndl == null)
			{
				return;
			}
			// Removed from m_ManagedList so Update does not return it again, and reparented under
			// the manager so destroying its old parent cannot destroy it.
			m_ManagedList.Remove(hndl);
			hndl.CacheTransform.SetParent(transform, false);
			hndl.gameObject.SetActive(false);
			List<EffectHandler> cache;
			if (!m_Cache.TryGetValue(hndl.EffectID, out cache))
			{
				cache = new List<EffectHandler>();
				m_Cache.Add(hndl.EffectID, cache);
			}
			// Stops a handler that is returned twice from being listed twice, which would let
			// Create give one instance to two callers.
			if (!cache.Contains(hndl))
			{
				cache.Add(hndl);
			}
		}

		private void Update()
		{
			// Runs backward because DestroyToCache removes the current entry. Entries destroyed
			// elsewhere compare equal to null in Unity and are just dropped.
			for (int i = m_ManagedList.Count - 1; i >= 0; i--)
			{
				if (m_ManagedList[i] == null)
				{
					m_ManagedList.RemoveAt(i);
				}
				else if (!m_ManagedList[i].IsPlaying())
				{
					DestroyToCache(m_ManagedList[i]);
				}
			}
		}
	}
}

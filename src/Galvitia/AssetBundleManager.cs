/*
 * Keeps one scene-wide instance that runs a coroutine. The coroutine downloads the version list
 * from the current platform's server folder, fills a name-to-version table and then sets the ready
 * flag. SetServer dereferences the instance, so it must be called after this component's Awake has
 * run. SetServer clears readiness and starts the loop, which retries every second until a list is
 * read. Bundle loaders wait on isReady and read versions through GetBundleVersion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galvitia
{
	namespace AssetBundles
	{
		/// <summary>
		/// Holds the asset server URL and the version list ("v.b" in the platform folder: a bundle
		/// whose text asset lists each bundle's name and MD5), which every bundle load checks.
		/// </summary>
		public class AssetBundleManager : MonoBehaviour
		{
			private static AssetBundleManager m_Instance = null;
			private static string m_BaseDownloadingURL = null;
			private static bool m_IsReady = false;
			/// <summary>
			/// Maps bundle name to version string. It is static, so it outlives the instance, and
			/// it is cleared and refilled each time a list is read.
			/// </summary>
			private static Dictionary<string, string> m_Versions = new Dictionary<string, string>();

			public static AssetBundleManager Instance
			{
				get { return m_Instance; }
			}

			public static string BaseDownloadingURL
			{
				get { return m_BaseDownloadingURL; }
			}

			public static bool isReady
			{
				get { return m_IsReady; }
			}

			void Awake()
			{
				// Only the first instance registers; later ones leave the static reference
				// unchanged.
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

			// サーバーを設定してバージョン一覧を読み込む(失敗時は1秒ごとに再試行)
			public static void SetServer(string url)
			{
				m_BaseDownloadingURL = url;
				m_IsReady = false;
				m_Instance.StartCoroutine(m_Instance.LoadManifest());
			}

			// バンドルを置くフォルダのURL(末尾は'/')
			public static string GetPlatformURL()
			{
				string platform = Utility.GetPlatformName();
				// With platform name p the result is base URL + p + "/". With no platform name the
				// base URL is used as is.
				return string.IsNullOrEmpty(platform) ? m_BaseDownloadingURL : m_BaseDownloadingURL + platform + "/";
			}

			public static string GetBundleVersion(string assetBundleName)
			{
				string version;
				// Unknown names give an empty string rather than null.
				return m_Versions.TryGetValue(assetBundleName, out version) ? version : string.Empty;
			}

			private IEnumerator LoadManifest()
			{
				while (true)
				{
					// Readiness is set only inside UpdateManifest, after a text asset has been
					// parsed. A failed download or a bundle with no text asset both lead to
					// another try after the wait.
					yield return UpdateManifest();
					if (m_IsReady)
					{
						yield break;
					}
					yield return new WaitForSeconds(1.0f);
				}
			}

			public IEnumerator UpdateManifest()
			{
				AssetBundleWWW www = new AssetBundleWWW(GetPlatformURL(), true, Utility.VersionFileName);
				yield return www.Update();
				AssetBundle bundle = www.assetBundle;
				if (www.isError || bundle == null)
				{
					Debug.LogWarning("AssetBundleManager : manifest : " + www.error);
					www.Dispose();
					yield break;
				}
				TextAsset[] texts = bundle.LoadAllAssets<TextAsset>();
				// With no text assets the old table is kept and readiness stays false.
				if (texts.Length > 0)
				{
					Utility.AssetBundleMD5Version list = JsonUtility.FromJson<Utility.AssetBundleMD5Version>(texts[0].text);
					m_Versions.Clear();
					for (int i = 0; i < list.list.Count; i++)
					{
						m_Versions[list.list[i].name] = list.list[i].version;
					}
					m_IsReady = true;
				}
				// Unloads everything, because only the parsed strings are kept past this point.
				bundle.Unload(true);
				www.Dispose();
			}
		}
	}
}

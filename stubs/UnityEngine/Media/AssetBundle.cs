// Stand-in for UnityEngine.AssetBundle. A bundle here is a plain file: an optional "UnityFS" signature,
// then a JSON object {"assets": {"<name>": <entry>, ...}, "scenes": ["<name>", ...]} (entries: see AssetFactory).
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private const string Signature = "UnityFS";
		private readonly JObject m_Entries;
		private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		private bool m_Unloaded;

		private AssetBundle(JObject entries)
		{
			m_Entries = entries ?? new JObject();
		}

		// null when the bytes are not a bundle, as in Unity.
		internal static AssetBundle FromBytes(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			string text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
			if (text.StartsWith(Signature))
			{
				text = text.Substring(Signature.Length);
			}
			try
			{
				JObject root = JObject.Parse(text);
				return new AssetBundle(root["assets"] as JObject);
			}
			catch (Newtonsoft.Json.JsonException e)
			{
				Debug.LogError("AssetBundle: not a bundle: " + e.Message);
				return null;
			}
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest(File.Exists(path) ? FromBytes(File.ReadAllBytes(path)) : null);
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(FromBytes(binary));
		}

		public Object[] LoadAllAssets()
		{
			return LoadAllAssets(typeof(Object));
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			Object[] all = LoadAllAssets(typeof(T));
			T[] result = new T[all.Length];
			System.Array.Copy(all, result, all.Length);
			return result;
		}

		public Object[] LoadAllAssets(System.Type type)
		{
			List<Object> result = new List<Object>();
			if (m_Unloaded)
			{
				return result.ToArray();
			}
			foreach (JProperty entry in m_Entries.Properties())
			{
				Object asset;
				if (!m_Loaded.TryGetValue(entry.Name, out asset))
				{
					asset = AssetFactory.FromEntry(Path.GetFileNameWithoutExtension(entry.Name), (JObject)entry.Value);
					m_Loaded[entry.Name] = asset;
				}
				if (type.IsInstanceOfType(asset))
				{
					result.Add(asset);
				}
			}
			return result.ToArray();
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			return new AssetBundleRequest(LoadAllAssets());
		}

		public AssetBundleRequest LoadAllAssetsAsync(System.Type type)
		{
			return new AssetBundleRequest(LoadAllAssets(type));
		}

		// unloadAllLoadedObjects destroys the assets loaded from the bundle too, as in Unity.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in m_Loaded.Values)
				{
					DestroyImmediate(asset);
				}
			}
			m_Loaded.Clear();
			m_Unloaded = true;
		}
	}
}

// Stand-in for UnityEngine.Resources: loads the files under EngineLoop.AssetFolder + "/Resources/" (see AssetFactory).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// A path names a file without its extension; null when there is none.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (s_Loaded.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
			{
				return asset;
			}
			string full = Path.Combine(EngineLoop.AssetFolder ?? "", "Resources", path);
			string dir = Path.GetDirectoryName(full);
			asset = null;
			if (Directory.Exists(dir))
			{
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				{
					if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full) && (asset = AssetFactory.FromFile(file, systemTypeInstance)) != null)
					{
						break;
					}
				}
			}
			if (asset != null)
			{
				s_Loaded[path] = asset;
			}
			return asset;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			// Loads at once, before returning; Unity's LoadAsync loads over later frames.
			return new ResourceRequest(Load(path));
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest(Load<T>(path));
		}

		/// <summary>
		/// Only drops cache entries; Unity also frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Loaded))
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
				{
					s_Loaded.Remove(pair.Key);
				}
			}
		}

		// Nothing is held but the loaded assets, which stay cached.
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.SetDone();
			return op;
		}
	}
}

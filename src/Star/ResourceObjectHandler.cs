/*
 * Per-path load record: Load reads the asset synchronously with Resources.Load as a Sprite or
 * GameObject according to LoadType and sets IsDone. The loader adjusts RefCount.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// Resourcesからの読み込みハンドラ (ResourcesLoaderが管理する)
	/// </summary>
	public class ResourceObjectHandler
	{
		public enum eLoadType
		{
			Sprite,
			GameObject,
		}

		public ResourceObjectHandler(string path, eLoadType loadType)
		{
			Path = path;
			LoadType = loadType;
		}

		public string Path { get; private set; }

		public eLoadType LoadType { get; private set; }

		public int RefCount { get; set; }

		public bool IsDone { get; private set; }

		/// <summary>読み込んだオブジェクト (無ければnull)</summary>
		public Object Obj { get; private set; }

		public void Load()
		{
			Obj = (LoadType == eLoadType.Sprite) ? (Object)Resources.Load<Sprite>(Path) : Resources.Load<GameObject>(Path);
			// IsDone is set even when nothing was found, in which case Obj stays null.
			IsDone = true;
		}
	}
}

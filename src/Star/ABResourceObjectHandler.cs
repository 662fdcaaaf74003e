/*
 * Wraps one resource handler together with its path, its options and a reference count that starts
 * at one for the creator. Callers poll Update, or IsDone and IsError, retry through the manager
 * after an error, and look up assets by name. Destroy unloads the handler, after which every query
 * reports not done and no assets.
 */
using UnityEngine;
using Galvitia;

namespace Star
{
	/// <summary>
	/// アセットバンドル1つの読み込みハンドラ (ABResourceLoaderが参照数で管理する)
	/// </summary>
	public class ABResourceObjectHandler
	{
		public ABResourceObjectHandler(GalvitiaResource.Handler hndl, string path, GalvitiaResource.Option[] options)
		{
			Hndl = hndl;
			Path = path;
			Options = options;
			RefCount = 1;
		}

		public GalvitiaResource.Handler Hndl { get; set; }

		public string Path { get; private set; }

		public GalvitiaResource.Option[] Options { get; private set; }

		public int RefCount { get; private set; }

		public void AddRef()
		{
			RefCount++;
		}

		public void RemoveRef()
		{
			// Neither count method acts when the count reaches zero; unloading happens only
			// through Destroy.
			RefCount--;
		}

		/// <summary>読み込みが成功して終わったらtrue</summary>
		public bool Update()
		{
			// False both while loading and after an error, so IsError tells the two apart.
			return IsDone() && !IsError();
		}

		public bool IsDone()
		{
			return Hndl != null && Hndl.IsDone;
		}

		public bool IsError()
		{
			return Hndl != null && Hndl.IsError;
		}

		public void Retry()
		{
			if (Hndl != null)
			{
				GalvitiaResourceManager.RetryHandler(Hndl);
			}
		}

		public void Destroy()
		{
			if (Hndl != null)
			{
				// what callers took from the handler stays theirs (MissionServerApi keeps its DB, MissionManager its prefab)
				GalvitiaResourceManager.UnloadHandler(Hndl, false);
				// Nulling the handler makes a repeated Destroy do nothing.
				Hndl = null;
			}
		}

		/// <summary>読み込んだアセット全て</summary>
		public Object[] Objs
		{
			get { return (Hndl != null) ? Hndl.assets : new Object[0]; }
		}

		/// <summary>名前が一致するアセット</summary>
		public Object FindObj(string name, bool isErrorLog = true)
		{
			foreach (Object obj in Objs)
			{
				if (obj != null && obj.name == name)
				{
					return obj;
				}
			}
			if (isErrorLog)
			{
				Debug.LogError("ABResourceObjectHandler: " + name + " is not found in " + Path);
			}
			return null;
		}

		/// <summary>名前に指定の文字列を含むアセット</summary>
		public Object FindObjContains(string name)
		{
			foreach (Object obj in Objs)
			{
				// An empty name matches the first non-null asset, since every string contains it.
				if (obj != null && obj.name.Contains(name))
				{
					return obj;
				}
			}
			return null;
		}
	}
}

/*
 * Requests go into a path map and a first-in, first-out queue, and Update drains the queue up to
 * the limit on each call. Unloading only removes entries and leaves the handles already given out
 * as they are.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// Resourcesからの読み込みを同時数を制限して進め、参照数で共有する
	/// </summary>
	public class ResourcesLoader
	{
		private int m_SimultaneouslyNum;
		private Dictionary<string, ResourceObjectHandler> m_Hndls = new Dictionary<string, ResourceObjectHandler>();
		private List<ResourceObjectHandler> m_Loading = new List<ResourceObjectHandler>();

		public ResourcesLoader(int simultaneouslyNum)
		{
			m_SimultaneouslyNum = simultaneouslyNum;
		}

		public void Update()
		{
			// For example, a limit of 2 with 5 queued loads 2, 2 and then 1 over three calls; a
			// limit of 0 or less loads nothing.
			int num = System.Math.Min(m_SimultaneouslyNum, m_Loading.Count);
			for (int i = 0; i < num; i++)
			{
				m_Loading[0].Load();
				m_Loading.RemoveAt(0);
			}
		}

		public bool IsLoadingResources()
		{
			return m_Loading.Count > 0;
		}

		public ResourceObjectHandler LoadAsyncFromResources(string path, ResourceObjectHandler.eLoadType loadType)
		{
			ResourceObjectHandler hndl;
			// A repeat request for a path reuses the existing handle and ignores the new load
			// type.
			if (!m_Hndls.TryGetValue(path, out hndl))
			{
				hndl = new ResourceObjectHandler(path, loadType);
				m_Hndls.Add(path, hndl);
				m_Loading.Add(hndl);
			}
			hndl.RefCount++;
			return hndl;
		}

		public void UnloadFromResources(string path)
		{
			ResourceObjectHandler hndl;
			// The last release drops the handle from the map and, if it is still queued, from the
			// queue.
			if (m_Hndls.TryGetValue(path, out hndl) && --hndl.RefCount <= 0)
			{
				m_Hndls.Remove(path);
				m_Loading.Remove(hndl);
			}
		}

		public void UnloadAllResources()
		{
			m_Hndls.Clear();
			m_Loading.Clear();
		}

		public bool IsCompleteUnloadAllResources()
		{
			return m_Hndls.Count == 0;
		}
	}
}

/*
 * Keeps the town's build point nodes in a plain list. Every lookup is a linear scan that returns
 * the first match, either by build point ID or by the linked manage ID.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// 町のビルドポイントの一覧. 管理IDかビルドポイントIDで引く
	/// </summary>
	public class TownBuildTree
	{
		private TownBuilder m_Builder;
		private List<TownBuildLinkPoint> m_Tree = new List<TownBuildLinkPoint>();

		public TownBuildTree(TownBuilder pbuilder)
		{
			m_Builder = pbuilder;
		}

		public void AddBuildPoint(TownBuildLinkPoint ppoint)
		{
			m_Tree.Add(ppoint);
		}

		public void DeletePoint(int fbuildpoint)
		{
			// Removes only the first node with this point ID; any duplicates stay in the list.
			for (int i = 0; i < m_Tree.Count; i++)
			{
				if (m_Tree[i].m_AccessID == fbuildpoint)
				{
					m_Tree.RemoveAt(i);
					break;
				}
			}
		}

		public int GetTreeNodeNum()
		{
			return m_Tree.Count;
		}

		public TownBuildLinkPoint GetIndexToNode(int findex)
		{
			// There is no bounds check here, so an index outside 0 to GetTreeNodeNum()-1 throws
			// from the list.
			return m_Tree[findex];
		}

		public TownBuildLinkPoint GetBuildPointTreeNode(int fbuildpoint)
		{
			for (int i = 0; i < m_Tree.Count; i++)
			{
				if (m_Tree[i].m_AccessID == fbuildpoint)
				{
					return m_Tree[i];
				}
			}
			return null;
		}

		/// <summary>管理IDで探し、無ければビルドポイント(-1以外)で探す</summary>
		public TownBuildLinkPoint GetBuildMngIDTreeNode(long fmanageid, int fbuildpoint = -1)
		{
			for (int i = 0; i < m_Tree.Count; i++)
			{
				// The -1 guard stops an empty manage ID from matching every unlinked node, since
				// an unlinked node's m_AccessMngID is also -1.
				if (m_Tree[i].m_AccessMngID == fmanageid && fmanageid != -1)
				{
					return m_Tree[i];
				}
			}
			// Example: (-1, 5) skips the manage ID search and returns the node for point 5, or
			// null if there is none.
			if (fbuildpoint != -1)
			{
				return GetBuildPointTreeNode(fbuildpoint);
			}
			return null;
		}

		public void Destroy()
		{
			m_Tree.Clear();
			m_Builder = null;
		}
	}
}

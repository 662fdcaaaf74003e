/*
 * A base class for settings objects that uses its own type as a generic parameter, so Clone
 * returns the derived type. Both the copy constructor and Clone copy the same three Unity
 * references from the argument.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// パネル間で共有する設定の基底、Cloneで内容を複製する
	/// </summary>
	[System.Serializable]
	public class SharedInstanceEx<ThisType> where ThisType : SharedInstanceEx<ThisType>
	{
		public MonoBehaviour parent;
		public MonoBehaviour m_CharaPanelPrefab;
		public RectTransform m_CharaPanelParent;

		public SharedInstanceEx()
		{
		}

		public SharedInstanceEx(ThisType argument)
		{
			CopyMember(argument);
		}

		public virtual ThisType Clone(ThisType argument)
		{
			CopyMember(argument);
			// Clone overwrites this instance rather than creating a new one, and the cast succeeds
			// only when this object really is a ThisType.
			return (ThisType)this;
		}

		private void CopyMember(ThisType argument)
		{
			// These are class references, so the copy shares the same components and transform and
			// does not duplicate them.
			parent = argument.parent;
			m_CharaPanelPrefab = argument.m_CharaPanelPrefab;
			m_CharaPanelParent = argument.m_CharaPanelParent;
		}
	}
}

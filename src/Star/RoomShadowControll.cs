/*
 * Scales a shadow transform down as a tracked node rises above a height recorded at setup.
 * SetControllTrs records the transforms, the base scale and the height threshold; UpdateShadow
 * recomputes the scale from the node's current height.
 */
using UnityEngine;

namespace Star
{
	/**
	 * 影操作クラス
	 */
	public class RoomShadowControll
	{
		protected Vector3 m_ShadowSize = Vector3.one;
		protected Transform m_ShadowHandle;
		protected Transform m_ShadowSizeTrs;
		public float m_ShadowSizeKey;
		public float m_ShadowLength = 0.25f;

		public RoomShadowControll()
		{

		}

		public void SetControllTrs( Transform pshadow , Transform pnode , Transform proot , float foffset , Vector3 fsize )
		{
			m_ShadowHandle = pshadow;
			m_ShadowSize = fsize;
			m_ShadowSizeTrs = pnode;
			Vector3 pos = pnode.position - proot.position;
			// The threshold is the node's height above the root at setup, times foffset.
			m_ShadowSizeKey = pos.y * foffset;
		}

		/// <summary>
		/// Past the threshold the scale shrinks linearly over m_ShadowLength: with threshold 0.5
		/// and length 0.25, a height difference of 0.6 gives rate 0.6.
		/// </summary>
		public void UpdateShadow( Transform pnode )
		{
			if ( m_ShadowSizeTrs != null && pnode != null ) {
				Vector3 dist;
				float rate = 1.0f;
				dist = m_ShadowSizeTrs.position - pnode.position;
				if ( dist.y > m_ShadowSizeKey ) {
					rate = 1.0f - ( dist.y - m_ShadowSizeKey ) / m_ShadowLength;
				}
				m_ShadowHandle.localScale = m_ShadowSize * rate;
			}
		}
	}
}

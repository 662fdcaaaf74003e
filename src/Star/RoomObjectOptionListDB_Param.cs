/*
 * One serializable option row with a group, an active count, an attach type, and four make-ID
 * slots.
 */
using System;

namespace Star
{
	[Serializable]
	public struct RoomObjectOptionListDB_Param
	{
		public uint m_Group;
		public int m_ActiveNum;
		public int m_AttachType;
		/// <summary>
		/// Make-ID slots 0 to 3 pair with the offset fields that carry the same suffix digit.
		/// </summary>
		public byte m_MakeID0;
		public byte m_MakeID1;
		public byte m_MakeID2;
		public byte m_MakeID3;
		public float m_ObjOffsetX0;
		public float m_ObjOffsetY0;
		public float m_ObjOffsetX1;
		public float m_ObjOffsetY1;
		public float m_ObjOffsetX2;
		public float m_ObjOffsetY2;
		public float m_ObjOffsetX3;
		public float m_ObjOffsetY3;
	}
}

/*
 * Holds one serializable row of default object list data as plain integer fields.
 */
using System;

namespace Star
{
	[Serializable]
	public struct DefaultObjectListDB_Param
	{
		public int m_Category;
		public int m_Type;
		public int m_ObjectNo;
		public int m_Num;
		public int m_WakeUp;
		public int[] m_ObjEventArgs;
	}
}

/*
 * One serializable row of the room object table, with its category and ID, text, sort order, grid
 * size, limits, prices, flags, option, event data and search extents.
 */
using System;

namespace Star
{
	[Serializable]
	public struct RoomObjectListDB_Param
	{
		/// <summary>
		/// This must stay below 1000, or the access key category*1000+ID sends it to the next
		/// category.
		/// </summary>
		public int m_ID;
		/// <summary>
		/// This is compared as an int with eRoomObjectCategory values when rows are looked up.
		/// </summary>
		public int m_Category;
		public string m_Name;
		public string m_Description;
		public int m_Sort;
		public int m_SizeX;
		public int m_SizeY;
		public int m_MaxNum;
		public int m_BuyAmount;
		public long m_SellAmount;
		public ushort m_Flag;
		public uint m_OptionID;
		public int m_ObjEventType;
		public int[] m_ObjEventArgs;
		public int m_SearchUp;
		public int m_SearchDown;
		public int m_SearchLeft;
		public int m_SearchRight;
	}
}

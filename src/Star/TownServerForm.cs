using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// サーバに預ける街の配置 (gridData) の形. DataChunk の m_Data に種類ごとの JSON が入る.
	/// </summary>
	public class TownServerForm
	{
		public class DataChunk
		{
			public int m_Ver;
			public int m_DataType;
			public byte[] m_Data;
		}

		// m_DataType 0: 建物.
		public class Build
		{
			public List<UserTownData.BuildObjectUp> m_Table = new List<UserTownData.BuildObjectUp>();
		}

		// m_DataType 1: デバッグ送信.
		public class DebugPlay
		{
			public bool m_DebugPlay;
			public int m_Level;
		}
	}
}

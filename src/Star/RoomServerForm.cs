namespace Star
{
	/// <summary>
	/// サーバに預ける部屋データの形. DataChunk の m_Data に種類ごとの JSON が入る.
	/// </summary>
	public class RoomServerForm
	{
		public class DataChunk
		{
			public int m_Ver;
			public int m_DataType;
			public byte[] m_Data;
		}

		// m_DataType 0: 部屋の一覧.
		public class RoomList
		{
		}
	}
}

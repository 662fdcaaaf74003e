namespace Star
{
	/// <summary>
	/// アニメのグループ一つ. m_AccessKeyはグループ名のCRC32、m_KeyNameは手順*2+向きで引くクリップ名
	/// </summary>
	public struct RoomAnimAccessKey
	{
		public uint m_AccessKey;
		public string[] m_KeyName;
	}
}

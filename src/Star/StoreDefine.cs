namespace Star
{
	public static class StoreDefine
	{
		// 商品の見せ方 (サーバの uiType).
		public enum eUIType
		{
			Normal,
			Special,
		}
	}
}

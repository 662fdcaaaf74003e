namespace Star
{
	/// <summary>
	/// 敵の特性の種類.
	/// </summary>
	public enum ePersonalityType
	{
		/// <summary>
		/// 通常.
		/// </summary>
		Normal = 0,

		/// <summary>
		/// ぼけ.
		/// </summary>
		Boke,

		/// <summary>
		/// つっこみ.
		/// </summary>
		Tsukkomi,

		/// <summary>
		/// 天然.
		/// </summary>
		Tennen,
	}
}

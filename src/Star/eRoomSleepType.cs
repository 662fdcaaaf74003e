namespace Star
{
	/// <summary>
	/// 部屋で眠っているときの再生方法.
	/// </summary>
	public enum eRoomSleepType
	{
		/// <summary>
		/// Loop is 0, the default for unset data.
		/// </summary>
		Loop = 0,
		OneShot,
		SetUpSleep,
	}
}

namespace Star
{
	/// <summary>
	/// タウン用リソースの管理 (GameSystemが毎フレーム更新する)
	/// </summary>
	public class TownResourceManager
	{
		public void Update()
		{
		}

		public bool IsAvailable()
		{
			return true;
		}
	}
}

namespace WWWTypes
{
	/// <summary>
	/// タウン
	/// </summary>
	public class PlayerTown
	{
		public long managedTownId;
		public string gridData;
	}
}

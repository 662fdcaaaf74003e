/*
 * Seven menu kinds numbered 0 to 6, with Non as 0.
 */
namespace Star
{
	public enum eTownMenuType
	{
		Non,
		Shop,
		Gacha,
		Quest,
		Edit,
		Traning,
		Mission,
	}
}

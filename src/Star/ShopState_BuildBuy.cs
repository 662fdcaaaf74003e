namespace Star
{
	/// <summary>
	/// Shop state that lists the room objects for sale: the sale list's state with the list in Shop mode.
	/// </summary>
	public class ShopState_BuildBuy : ShopState_BuildSale
	{
		public ShopState_BuildBuy(ShopMain owner) : base(owner) {}

		public override int GetStateID()
		{
			return (int)eMainState.BuildShopBuy;
		}

		protected override Star.UI.Room.RoomObjListWindow.eMode GetListMode()
		{
			return Star.UI.Room.RoomObjListWindow.eMode.Shop;
		}
	}
}

using WWWTypes;

namespace ItemTradeResponseTypes
{
	/// <summary>
	/// アイテム交換レシピ一覧取得
	/// </summary>
	public class Getrecipe : CommonResponseTypes.CommonResponse
	{
		public ItemTradeRecipe[] itemTradeRecipes;
	}
}

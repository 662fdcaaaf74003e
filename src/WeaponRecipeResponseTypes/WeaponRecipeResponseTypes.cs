/*
 * Defines two weapon recipe responses with the same single weaponRecipes array. For the same data,
 * both produce the same message: the base text plus the array's type name when the array is
 * non-null.
 */
namespace WeaponRecipeResponseTypes
{
    public class Getall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.WeaponRecipe[] weaponRecipes;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (weaponRecipes != null)? weaponRecipes.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Get : CommonResponseTypes.CommonResponse { 
    public WWWTypes.WeaponRecipe[] weaponRecipes;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (weaponRecipes != null)? weaponRecipes.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}

/*
 * Holds one recipe row's data, filled from the recipe and weapon tables at construction, and turns
 * a click on the row into OnClickRecipe with the recipe ID.
 */
using System;

namespace Star.UI.Shop
{
    public class ShopWeaponRecipeItemData : ScrollItemData
    {
        public int m_Amount = 0;
        public int m_WpnID = 0;
        public string m_WpnName = null;
        public eRare m_Rare = eRare.Star1;
        public int m_RecipeID = -1;

        /// <summary>
        /// Reads the recipe table and then the weapon table through the recipe's weapon ID, so it
        /// needs a valid recipe ID.
        /// </summary>
        public ShopWeaponRecipeItemData(int recipeID)
        {
            m_RecipeID = recipeID;
            WeaponRecipeListDB_Param recipe = WeaponRecipeListDB_Ext.GetParamWithRecipeID(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponRecipeListDB, recipeID);
            m_WpnID = recipe.m_WeaponID;
            var wpn = WeaponListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, m_WpnID);
            m_WpnName = wpn.m_WeaponName;
            m_Rare = (eRare)wpn.m_Rare;
            m_Amount = recipe.m_Amount;
        }

        public event Action<int> OnClickRecipe;
        public override void OnClickItemCallBack()
        {
            Action_Ext.Call(OnClickRecipe, m_RecipeID);
        }
    }
}

/*
 * Draws one recipe row in the creation list: the weapon icon, its name, how many of that weapon
 * the user has, and the gold cost. It tints the row when the recipe can't be made right now.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Shop
{
    public class ShopWeaponRecipeItem : ScrollItemIcon
    {
        [SerializeField]
        private PrefabCloner m_WeaponIconPrefabCloner;
        [SerializeField]
        private ColorGroup m_CantExecCG;
        [SerializeField]
        private Text m_NameText;
        [SerializeField]
        private Text m_HaveNumText;
        [SerializeField]
        private Text m_AmountText;

        /// <summary>
        /// Whether the can't-create tint is applied, so that ApplyData changes or reverts the color
        /// only when the state flips, however many times it runs.
        /// </summary>
        private bool m_CantExec = false;

        protected override void ApplyData()
        {
            base.ApplyData();

            ShopWeaponRecipeItemData data = (ShopWeaponRecipeItemData)m_Data;

            WeaponRecipeListDB_Param recipe = WeaponRecipeListDB_Ext.GetParamWithRecipeID(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponRecipeListDB, data.m_RecipeID);

            //製造可能かチェック
            bool isCanCreate = true;

            // The checks stop at the first failure: weapon storage full first (for example a limit
            // of 100 with 100 weapons owned), then not enough gold, then any material short.
            if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.WeaponLimit <= SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserWeaponDatas.Count)
            {
                isCanCreate = false;
            }
            else if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGold(recipe.m_Amount))
            {
                isCanCreate = false;
            }
            else
            {
                for (int i = 0; i < recipe.m_ItemIDs.Length; i++)
                {
                    // An item ID of -1 marks an unused material slot, which is skipped.
                    if (recipe.m_ItemIDs[i] == -1)
                    {
                        continue;
                    }

                    int itemnum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(recipe.m_ItemIDs[i]);
                    int reqnum = recipe.m_ItemNums[i];
                    if (itemnum < reqnum)
                    {
                        isCanCreate = false;
                        break;
                    }
                }
            }

            //表示Apply
            m_WeaponIconPrefabCloner.GetInst<WeaponIconWithFrame>().Apply(recipe.m_WeaponID);

            //色
            if (!m_CantExec && !isCanCreate)
            {
                m_CantExecCG.ChangeColor(UIDefine.CANT_COLOR, ColorGroup.eColorBlendMode.Mul, 1);
                m_CantExec = true;
            }
            else if(m_CantExec && isCanCreate)
            {
                m_CantExecCG.RevertColor();
                m_CantExec = false;
            }

            m_NameText.text = data.m_WpnName;
            m_HaveNumText.text = EditUtility.CalcWeaponNum(data.m_WpnID).ToString();
            StringBuilder str = new StringBuilder();
            // The cost text is built first and then wrapped by GetNotEnoughString when gold is
            // short. This happens regardless of the storage and material checks.
            str.Append(UIUtility.GoldValueToString(data.m_Amount, true));
            if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGold(data.m_Amount))
            {
                str = UIUtility.GetNotEnoughString(str);
            }

            m_AmountText.text = str.ToString();
        }
    }
}

/*
 * Keeps one set of filter settings per list type and decides whether an item passes them.
 * FILTER_CATEGORY has one row per eListType value, in order, naming the categories that list type
 * filters on. SetupDefault builds a FilterParam for each type from its row, sizes each category's
 * flag array and starts every category in the all state. Check finds the category's entry and
 * passes everything while its m_All is set; otherwise it returns the flag at the given index.
 */
namespace Star.UI
{
    using UnityEngine;


    public class FilterManager
    {
        public enum eFilterCategory
        {
            Class,      // クラス
            Rare,       // レア度
            Element,    // 属性
            Title,      // カテゴリー
            DeadLine,   // 期限
            PresentType,// プレゼント種類
            Num
        }

        /// <summary>
        /// The row index is the eListType value. Chara and Support use class, rarity, element and
        /// title, Weapon uses class and rarity, and Present uses deadline and present type.
        /// </summary>
        public readonly eFilterCategory[][] FILTER_CATEGORY = new eFilterCategory[][] {
            new eFilterCategory[] { eFilterCategory.Class, eFilterCategory.Rare, eFilterCategory.Element, eFilterCategory.Title, },
            new eFilterCategory[] { eFilterCategory.Class, eFilterCategory.Rare, },
            new eFilterCategory[] { eFilterCategory.Class, eFilterCategory.Rare, eFilterCategory.Element, eFilterCategory.Title, },
            new eFilterCategory[] { eFilterCategory.DeadLine, eFilterCategory.PresentType, }
        };

        public enum eListType
        {
            /// <summary>
            /// None is -1 and cannot index m_FilterParams; only Chara through Present have slots.
            /// </summary>
            None = -1,
            Chara,
            Weapon,
            Support,
            Present,
            Num
        }

        public enum eFilterDeadLine
        {
            Exist,
            NoExist,

            Num
        }

        public enum eFilterPresentType
        {
            Chara,
            Weapon,
            Item,
            Gold,
            Etc,

            Num
        }

        /// <summary>
        /// The slots stay null until SetupDefault runs, and GetParam and the public SetDefault
        /// depend on that having happened.
        /// </summary>
        public FilterParam[] m_FilterParams = new FilterParam[(int)eListType.Num];


        public void SetupDefault()
        {
            for (int i = 0; i < (int)eListType.Num; i++)
            {
                m_FilterParams[i] = new FilterParam();
                this.SetDefault(m_FilterParams[i], (eListType)i);
            }
        }

        public void SetDefault(eListType type)
        {
            // Replaces the type's category settings with fresh defaults, discarding any chosen
            // flags.
            SetDefault(this.GetParam(type), type);
        }

        public FilterParam GetParam(eListType type)
        {
            return m_FilterParams[(int)type];
        }

        private void SetDefault(FilterParam filterParam, eListType type)
        {
            filterParam.m_Type = type;
            filterParam.m_TypeParams = new FilterParam.FilterCategoryParam[FILTER_CATEGORY[(int)type].Length];

            for (int i = 0; i < filterParam.m_TypeParams.Length; i++)
            {
                filterParam.m_TypeParams[i] = new FilterParam.FilterCategoryParam();
                filterParam.m_TypeParams[i].m_Category = FILTER_CATEGORY[(int)type][i];
                switch (filterParam.m_TypeParams[i].m_Category)
                {
                    case eFilterCategory.Class: filterParam.m_TypeParams[i].m_Flags = new bool[5]; break;
                    case eFilterCategory.Rare: filterParam.m_TypeParams[i].m_Flags = new bool[5]; break;
                    case eFilterCategory.Element: filterParam.m_TypeParams[i].m_Flags = new bool[6]; break;
                    // The title flag count comes from eTitleTypeConverter after its Setup and is
                    // read again each time defaults are built.
                    case eFilterCategory.Title: filterParam.m_TypeParams[i].m_Flags = new bool[new eTitleTypeConverter().Setup().HowManyTitles()]; break;
                    case eFilterCategory.DeadLine: filterParam.m_TypeParams[i].m_Flags = new bool[(int)eFilterDeadLine.Num]; break;
                    case eFilterCategory.PresentType: filterParam.m_TypeParams[i].m_Flags = new bool[(int)eFilterPresentType.Num]; break;
                }
                // Every category starts with all selected, so Check passes any index until this is
                // cleared.
                filterParam.m_TypeParams[i].m_All = true;
            }
        }


        public class FilterParam
        {
            public eListType m_Type;
            public FilterCategoryParam[] m_TypeParams;

            public FilterCategoryParam GetCategoryParam(eFilterCategory category)
            {
                // Linear search that returns null when the list type does not use the category.
                for (int i = 0; i < m_TypeParams.Length; i++)
                {
                    if (category == m_TypeParams[i].m_Category)
                    {
                        return m_TypeParams[i];
                    }
                }
                return null;
            }

            /// <summary>
            /// The category must be one of this list type's categories, and idx must fall within
            /// its flag array.
            /// </summary>
            public bool Check(eFilterCategory category, int idx)
            {
                FilterCategoryParam categoryParam = this.GetCategoryParam(category);
                if (categoryParam.m_All == true)
                {
                    return true;
                }
                else
                {
                    return categoryParam.m_Flags[idx];
                }
            }

            public class FilterCategoryParam
            {
                public eFilterCategory m_Category;
                public bool m_All;//全て
                public bool[] m_Flags;
            }

        }
    }
}

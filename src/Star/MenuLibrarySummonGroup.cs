/*
 * Lists the owned character IDs of one named character that have flavor text, one scroll item
 * each. A click on an item is forwarded as OnClickSummon with that character ID. Setup prepares
 * the scroll and runs before Open.
 */
namespace Star {
    namespace UI {
        namespace Menu {
            using System.Collections.Generic;
            using UnityEngine;
            using UnityEngine.UI;

            public class MenuLibrarySummonGroup : UIGroup {
                [SerializeField]
                private ScrollViewBase m_Scroll;
                public event System.Action<int> OnClickSummon;

                public void Setup()
                {
                    m_Scroll.Setup();
                }
                public void Open(eCharaNamedType named)
                {
                    // Cleared on each Open, so the list only shows the current character.
                    m_Scroll.RemoveAllData();
                    List<int> haveNamedToCharaIDList = EditUtility.GetHaveNamedToCharaIDList(named);
                    for (int i = 0; i < haveNamedToCharaIDList.Count; i++)
                    {
                        CharacterFlavorTextDB flavorTextDB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaFlavorTextDB;
                        // IDs without flavor text are skipped; the summon button's enable check
                        // uses the same test.
                        if (string.IsNullOrEmpty(flavorTextDB.GetFlavorText(haveNamedToCharaIDList[i])))
                        {
                            continue;
                        }
                        MenuLibrarySummonItemData data = new MenuLibrarySummonItemData(haveNamedToCharaIDList[i]);
                        data.OnClickCallBack += this.OnClickSummonCallBack;
                        m_Scroll.AddItem(data);
                    }
                    // The base Open runs after the list has been filled.
                    base.Open();
                }

                private void OnClickSummonCallBack(int charaID)
                {
                    OnClickSummon.Call(charaID);
                }
            }
        }
    }
}

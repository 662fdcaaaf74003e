/*
 * Row and data for the summon list. The data builds a two-line label when it is constructed, the
 * row shows it, and a click reports the character ID.
 */
namespace Star {
    namespace UI {
        namespace Menu {
            using UnityEngine;
            using UnityEngine.UI;

            public class MenuLibrarySummonItem : ScrollItemIcon {
                [SerializeField]
                private Text m_TitleName;
                protected override void ApplyData()
                {
                    MenuLibrarySummonItemData data = (MenuLibrarySummonItemData)m_Data;
                    m_TitleName.text = data.m_Title;
                }
            }

            public class MenuLibrarySummonItemData : ScrollItemData {
                public string m_Title;
                public int m_CharaID;

                public MenuLibrarySummonItemData(int charaID)
                {
                    this.m_CharaID = charaID;
                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                    CharacterListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(charaID);
                    // Writes one star more than the rarity value; for example, m_Rare 2 gives
                    // three stars.
                    for (int i = 0; i < param.m_Rare + 1; i++)
                    {
                        stringBuilder.Append("☆");
                    }
                    stringBuilder.Append(" ");
                    // The common text entry is picked by adding the class value to a fixed ID, and
                    // the name follows on a second line.
                    stringBuilder.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon((eText_CommonDB)(2101 + param.m_Class)));
                    stringBuilder.Append("\n");
                    stringBuilder.Append(param.m_Name);
                    m_Title = stringBuilder.ToString();
                }

                /// <summary>
                /// Raised with m_CharaID when the item is clicked.
                /// </summary>
                public event System.Action<int> OnClickCallBack;

                public override void OnClickItemCallBack()
                {
                    OnClickCallBack.Call(m_CharaID);
                }
            }
        }
    }
}

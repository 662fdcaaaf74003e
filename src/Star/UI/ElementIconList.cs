/*
 * Rebuilds a row of element icons from a prefab for the selected quest, for a quest id's enemy
 * types, or from a set of flags. Each call destroys the previous icons and instantiates new ones
 * under this transform, sized to m_IconSize.
 */
namespace Star.UI {
    using UnityEngine;
    using System.Collections.Generic;
    using UnityEngine.UI;

    public class ElementIconList : MonoBehaviour {

        [SerializeField]
        [Tooltip( "元になるPrefab" )]
        private ElementIcon m_Prefab = null;

        [SerializeField]
        private Vector2 m_IconSize;

        private List<ElementIcon> m_Icons = null;

        public void ApplyNowSelectedQuest() {
            QuestManager.SelectQuest questData = GameSystem.Inst.QuestMng.GetSelectQuest();
            Apply( questData.m_QuestID );
        }

        public void Apply( int QuestId ) {
            Apply(GameSystem.Inst.QuestMng.GetEnemyTypes( QuestId ));
        }

        public void Apply( bool[] elementsFlags ) {
            if (m_Icons != null) {
                for (int i = 0; i < m_Icons.Count; i++) {
                    Destroy(m_Icons[i].gameObject);
                }
            }

            m_Icons = new List<ElementIcon>();

            List<eElementType> elements = new List<eElementType>();
            // Flags are read at indexes 0 to 5 as eElementType values, so a non-null array needs
            // at least six entries.
            if (elementsFlags != null) {
                for (int i = 0; i < 6; i++) {
                    if (elementsFlags[i] == true) {
                        elements.Add((eElementType)i);
                    }
                }
            }


            // With no flags set, or with a null array, a single None icon is shown.
            if (elements.Count <= 0) {
                var icon = Instantiate(m_Prefab, this.transform);
                icon.Apply(eElementType.None);
                icon.GetComponent<RectTransform>().sizeDelta = m_IconSize;
                m_Icons.Add(icon);
            } else {
                // Selection sort by UIUtility.ElementEnumToSortIdx: each pass takes the element
                // with the smallest sort index, the earliest one winning a tie, and instantiates
                // it. Example: elements 0 and 2 with sort indices 4 and 1 are shown as 2, then 0.
                while (elements.Count > 0) {
                    int sortIdx = -1;
                    eElementType elementType = eElementType.None;

                    for (int i = 0; i < elements.Count; i++) {
                        int idx = UIUtility.ElementEnumToSortIdx(elements[i]);
                        if (sortIdx == -1 || idx < sortIdx) {
                            sortIdx = idx;
                            elementType = elements[i];
                        }
                    }
                    elements.Remove(elementType);

                    var icon = Instantiate(m_Prefab, this.transform);
                    icon.Apply(elementType);
                    icon.GetComponent<RectTransform>().sizeDelta = m_IconSize;
                    m_Icons.Add(icon);
                }
            }
        }
    }
}

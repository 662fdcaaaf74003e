/*
 * Row for the title-style list. It shows the entry's title and marks its button as decided when
 * the entry's m_IsSelected is set; Apply reapplies this after the selection changes.
 */
namespace Star {
    namespace UI {
        namespace Menu {
            using UnityEngine;
            using UnityEngine.UI;

            public class MenuLibraryTitleItem : ScrollItemIcon {
                [SerializeField]
                private Text m_TitleName;
                [SerializeField]
                private CustomButton m_Button;

                protected override void Awake()
                {
                    base.Awake();
                }

                public void Apply()
                {
                    ApplyData();
                }

                protected override void ApplyData(){
                    ITitleUIData titleUIData = (ITitleUIData)m_Data;
                    m_TitleName.text = titleUIData.m_TitleName;
                    // Mirroring m_IsSelected into IsDecided makes the chosen entry appear
                    // highlighted.
                    m_Button.IsDecided = titleUIData.m_IsSelected;
                }

                public override void Destroy()
                {
                    base.Destroy();
                }

                public void OnCallbackButton()
                {
                }
            }
        }
    }
}

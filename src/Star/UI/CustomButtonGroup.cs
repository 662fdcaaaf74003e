/*
 * Propagates an input flag and an interactable flag from one GameObject to every CustomButton
 * beneath it, inactive ones included. It also runs in edit mode, so OnValidate pushes inspector
 * changes at once. Input flags nest: each nested group combines its own flag with the one from
 * above and reapplies the result to its subtree.
 */
namespace Star.UI {
    using UnityEngine;

    /// <summary>
    /// Control的なコンポーネント
    /// </summary>
    [ExecuteInEditMode]
    public class CustomButtonGroup : MonoBehaviour {

        [SerializeField]
        private bool m_IsEnableInput = true;

        [SerializeField]
        private bool m_IsInteractable	= true;

        private bool m_IsEnableInputParent	= true;

        void OnValidate() {
            this.IsEnableInput = m_IsEnableInput;
            this.Interactable = m_IsInteractable;
        }

        void Start() {
            this.IsEnableInput = m_IsEnableInput;
            this.Interactable = m_IsInteractable;
        }

        public bool IsEnableInput{
            get{ return m_IsEnableInput && m_IsEnableInputParent; }
            set{
				m_IsEnableInput = value;
				this.UpdateInput();
            }
        }

        public bool IsEnableInputParent{
            set{ m_IsEnableInputParent = value; }
        }

		/// <summary>
		/// GetComponentsInChildren returns this object's own component first, so index 0 is
		/// skipped. Nested groups then overwrite their subtrees with their combined value, which is
		/// why they run after the buttons.
		/// </summary>
		private void UpdateInput()
		{
			CustomButton[] customButtons = this.GetComponentsInChildren<CustomButton>(true);
			for (int i = 0; i < customButtons.Length; i++)
			{
				customButtons[i].IsEnableInputParent = this.IsEnableInput;
			}

			CustomButtonGroup[] groups = this.GetComponentsInChildren<CustomButtonGroup>(true);
			for (int i = 1; i < groups.Length; i++)//0は自身なので抜かしている
			{
				groups[i].m_IsEnableInputParent = this.IsEnableInput;
				groups[i].UpdateInput();
			}
		}

        /// <summary>
        /// Unlike input, this does not nest: every descendant button that does not ignore the group
        /// gets this value directly.
        /// </summary>
        public bool Interactable {
			get{ return m_IsInteractable; }
			set{
				m_IsInteractable = value;
				CustomButton[] customButtons = this.GetComponentsInChildren<CustomButton>( true );
				for( int i=0; i<customButtons.Length; i++ ){
                    if (customButtons[i].IgnoreGroup) {
                        continue;
                    }
					customButtons[i].InteractableParent = value;
				}
			}
        }
    }
}

/*
 * One character icon in the gacha result list, with an optional item badge and a pop-in animation.
 * Load applies the character to the cloned framed icon and marks it new, SetItemID shows or clears
 * the badge, and PlayIn activates and animates the icon. A click looks up the owned character with
 * the same ID and opens its detail view over the global UI; OnCloseCharaDetail closes that again.
 */
using UnityEngine;

namespace Star.UI.GachaPlay
{
    public class GachaResultCharaIcon : MonoBehaviour
    {
        [SerializeField]
        PrefabCloner m_CharaIconWithFrameCloner;

        [SerializeField]
        private Animation m_Animation;

        GameObject m_GameObject;
        RectTransform m_RectTransform;
        CanvasGroup m_CanvasGroup;

        int m_CharaId;
        
        //初期コンポーネント取を取得.
        public GameObject GameObject
        {
            get
            {
                if (m_GameObject == null)
                {
                    m_GameObject = this.gameObject;
                }
                return m_GameObject;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = GetComponent<RectTransform>();
                }
                return m_RectTransform;
            }
        }

        public CanvasGroup CanvasGroup
        {
            get
            {
                if (m_CanvasGroup == null)
                {
                    m_CanvasGroup = GetComponent<CanvasGroup>();
                }
                return m_CanvasGroup;
            }
        }

        //使うキャラのIDを読み込み.
        public void Load(int charaID)
        {
            Debug.Log("GachaResultCharaIcon.Load() = " + charaID);
            // Kept for OnClickButton, which searches owned characters by this ID.
            m_CharaId = charaID;
            
            m_CharaIconWithFrameCloner.GetInst<CharaIconWithFrame>().ApplyCharaID(charaID);
            m_CharaIconWithFrameCloner.GetInst<CharaIconWithFrame>().SetNew(true);
        }

        [SerializeField]
        private GameObject m_ItemObj;
        [SerializeField]
        private ItemIcon m_ItemIcon;

        public void SetItemID(int itemID)
        {
            // -1 means no item: the badge is hidden and its icon released.
            if(itemID != -1)
            {
                m_ItemObj.SetActive(true);
                m_ItemIcon.Apply(itemID);
            }else
            {
                 m_ItemObj.SetActive(false);
                 m_ItemIcon.Destroy();

            }
        }

        public void PlayIn()
        {
            // Activates the object again in case it was hidden, then animates it.
            GameObject.SetActive(true);
            m_Animation.Play();
        }

        public void Destroy()
        {
             // Releases the framed icon and item icon content; the GameObject itself is kept.
             m_CharaIconWithFrameCloner.GetInst<CharaIconWithFrame>().Destroy();
             m_ItemIcon.Destroy();
        }

        public void OnClickButton()
        {
            UserCharacterData userCharaData = null;
            
            //UserDataからユーザーキャラを探索.
            var userCharaDatas = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserCharaDatas;
            // There is no break, so if several entries match, the last one is used.
            for (int i = 0; i < userCharaDatas.Count; i++)
            {
                if (userCharaDatas[i].Param.CharaID == m_CharaId)
                {
                    userCharaData = userCharaDatas[i];
                }
            }

            if (userCharaData == null)
            {
                // A character not found among the owned characters opens nothing.
                return; 
            }

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonOnly(true);
            // Opens the detail view in GachaResult mode, with the back button as the only global
            // button.
            SingletonMonoBehaviour<CharaDetailPlayer>.Inst.Open(new EquipWeaponUnmanagedUserCharacterDataController().Setup(userCharaData), Edit.CharaDetailUI.eMode.GachaResult, 0);
            SingletonMonoBehaviour<CharaDetailPlayer>.Inst.OnClose += OnCloseCharaDetail;
        }

        public void OnCloseCharaDetail()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
            // Undoes the back-only setting made when the detail view opened.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonOnly(false);
        }
    }
}

/*
 * Animates one upgrade material icon flying from its resting position to m_EndLocator with iTween,
 * fading out near the end of the flight, then plays an Animation on arrival. The first MoveTo
 * caches the transform and start position. SetStartPosition uses these to snap back and stop
 * tweens, and it does nothing before that first MoveTo. IsPlaying is true from MoveTo until iTween
 * calls OnCompleteMove.
 */
using System.Collections;
using UnityEngine;

namespace Star.UI.Shop
{
    public class WeaponMaterialIcon : MonoBehaviour
    {
        /// <summary>
        /// The flight lasts 0.4 seconds and the fade 0.2 seconds, so the fade covers the last half
        /// of the flight.
        /// </summary>
        private const float MOVEDURATION = 0.4f;
        private const float FADEDURATION = 0.2f;

        [SerializeField]
        private RectTransform m_EndLocator;
        [SerializeField]
        private ItemIcon m_ItemIcon;
        [SerializeField]
        private Animation m_Anim;

        private Vector3 m_StartPosition;
        private RectTransform m_RectTransform;
        private GameObject m_GameObject;

        /// <summary>
        /// Set by the first MoveTo once it has cached the components and the start position.
        /// </summary>
        private bool m_IsDonePrepare = false;
        private bool m_IsPlaying = false;

        public bool IsPlaying
        {
            get
            {
                return this.m_IsPlaying;
            }
        }

        public void SetEnableRender(bool flg)
        {
            this.gameObject.SetActive(flg);
        }

        public void SetStartPosition()
        {
            if (!this.m_IsDonePrepare)
            {
                return;
            }
            this.m_Anim.gameObject.SetActive(false);

            this.m_RectTransform.position = this.m_StartPosition;
            // Restores the item icon's scale so that each flight starts at full size.
            this.m_ItemIcon.GetComponent<RectTransform>().localScale = Vector3.one;

            this.m_IsPlaying = false;

            if (this.m_GameObject.GetComponent<iTween>() != null)
            {
                iTween.Stop(this.m_GameObject);
            }
            if (this.m_GameObject.GetComponent<iTween>() != null)
            {
                iTween.Stop(this.m_ItemIcon.gameObject);
            }
        }

        public void Apply(int itemID)
        {
            this.m_ItemIcon.Apply(itemID);
        }

        /// <summary>
        /// Starts the move after the given delay in seconds. The start position is recorded only on
        /// the first call, so later calls still treat that original spot as the start. The alpha is
        /// reset to opaque before the tweens begin.
        /// </summary>
        public void MoveTo(float delay)
        {
            if (!this.m_IsDonePrepare)
            {
                m_RectTransform = this.GetComponent<RectTransform>();
                m_GameObject = this.gameObject;
                m_StartPosition = this.m_RectTransform.position;

                this.m_IsDonePrepare = true;
            }
            this.m_ItemIcon.GetComponent<UnityEngine.UI.Image>().color = Color.white;

            Hashtable ht = new Hashtable();
            ht.Add("x", this.m_EndLocator.position.x);
            ht.Add("y", this.m_EndLocator.position.y);
            ht.Add("z", this.m_EndLocator.position.z);
            ht.Add("time", MOVEDURATION);
            ht.Add("easeType", iTween.EaseType.easeOutCubic);
            ht.Add("delay", delay);
            // iTween calls OnCompleteMove on this object by its method name, so renaming that
            // method would stop the arrival animation and leave IsPlaying true.
            ht.Add("oncomplete", "OnCompleteMove");
            ht.Add("oncompletetarget", this.m_GameObject);
            iTween.MoveTo(m_GameObject, ht);

            Hashtable ht2 = new Hashtable();
            ht2.Add("isLocal", true);
            ht2.Add("from", 1.0f);
            ht2.Add("to", 0.0f);
            ht2.Add("time", FADEDURATION);
            ht2.Add("easeType", iTween.EaseType.easeOutCubic);
            // The fade starts at delay + 0.4 - 0.2; with a delay of 0.2 it runs from 0.4 to 0.6
            // seconds and ends together with the move.
            ht2.Add("delay", delay + MOVEDURATION - FADEDURATION);
            // The ValueTo on the item icon reports each value from 1 down to 0 through
            // OnUpdateAlpha on this object.
            ht2.Add("onupdate", "OnUpdateAlpha");
            ht2.Add("onupdatetarget", this.m_GameObject);
            iTween.ValueTo(this.m_ItemIcon.gameObject, ht2);

            this.m_IsPlaying = true;
        }

        /// <summary>
        /// Shows and plays the arrival animation; clearing IsPlaying here is what lets the confirm
        /// group's Move stage finish.
        /// </summary>
        public void OnCompleteMove()
        {
            this.m_Anim.gameObject.SetActive(true);
            this.m_Anim.Play();
            this.m_IsPlaying = false;
        }

        public void OnUpdateAlpha(float value)
        {
            this.m_ItemIcon.GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, value);
        }
    }
}

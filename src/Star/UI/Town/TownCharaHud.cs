/*
 * Holds a character's HUD: it caches its RectTransform on Awake, starts with its speech bubble
 * hidden and hands the bubble out through GetCharaTweet.
 */
using UnityEngine;

namespace Star.UI.Town
{
    public class TownCharaHud : MonoBehaviour
    {
        [SerializeField] TownCharaTweet m_CharaTweet;

        private RectTransform m_Transform;
        public RectTransform CacheTransform
        {
            get { return m_Transform; }
        }

        private void Awake()
        {
            m_Transform = gameObject.GetComponent<RectTransform>();

            m_CharaTweet.gameObject.SetActive(false);
        }

        public TownCharaTweet GetCharaTweet()
        {
            return m_CharaTweet;
        }
    }
}

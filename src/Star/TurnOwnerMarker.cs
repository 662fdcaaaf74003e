/*
 * Marks the current turn owner with an image that bobs up and down along a sine wave. The marker's
 * own RectTransform is cached in Awake, and SetPosition uses it to place the marker, so it must
 * run after Awake.
 */
using Star.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    namespace UI
    {
        namespace Battle
        {
            public class TurnOwnerMarker : MonoBehaviour
            {
                [SerializeField]
                float m_Radius = 4.0f;
                [SerializeField]
                float m_AnimSpeed = 4.0f;
                [SerializeField]
                RectTransform m_ImageTransform = default;

                float m_Time;

                GameObject m_GameObject = null;
                RectTransform m_Transform = null;

                void Awake()
                {
                    m_GameObject = this.gameObject;
                    m_Transform = m_GameObject.GetComponent<RectTransform>();
                }

                void Update()
                {
                    // Only the child image moves, by Radius × sin(time × AnimSpeed). With the
                    // defaults, it swings ±4 units over a period of 2π / 4 ≈ 1.57 s. The marker's
                    // own position stays unchanged.
                    m_ImageTransform.localPosY( Mathf.Sin( m_Time * m_AnimSpeed ) * m_Radius );
                    m_Time += Time.deltaTime; // 雑に動かす
                }
                
                public void SetPosition( float x, float y )
                {
                    m_Transform.localPosition = new Vector3( x, y, 0.0f );
                }

                public void SetEnableRender( bool flg )
                {
                    this.gameObject.SetActive(flg);
                }

                public bool IsEnableRender()
                {
                    return this.gameObject.activeSelf;
                }
            }
        }
    }
}

/*
 * Turns exactly two simultaneous touches into a pinch gesture and calls OnPinch listeners on each
 * frame the state changes. Update opens a pinch when two fingers are down, then reports the
 * current distance as a ratio of the opening distance, and ends the pinch when the touch count is
 * anything other than two.
 */
using UnityEngine;

namespace Star
{
    public class PinchEventListener : MonoBehaviour
    {
        public event System.Action<PinchEventListener> OnPinch;
        public float InitialPinchDist { get; set; }
        public bool IsPinching { get; set; }
        public Vector2 FocusedPos { get; set; }
        public float PinchRatio { get; set; }
        private float m_CurrentPinchDist;
        private float m_OldPinchRatio;
        private void Update()
        {
            if (Input.touchCount == 2)
            {
                if (!IsPinching)
                {
                    // Start state: ratio 1 and focus at the midpoint between the two fingers;
                    // FocusedPos is not updated later in the pinch.
                    InitialPinchDist = CalcPinchDist();
                    m_CurrentPinchDist = InitialPinchDist;
                    PinchRatio = 1.0f;
                    FocusedPos = CalcFocusPos();
                    IsPinching = true;
                    if (OnPinch != null)
                    {
                        OnPinch.Invoke(this);
                    }
                }
                else
                {
                    m_OldPinchRatio = PinchRatio;
                    m_CurrentPinchDist = CalcPinchDist();
                    // Example: fingers 200 pixels apart at the start and 300 now give a ratio of
                    // 1.5; listeners are called only when the ratio differs from the previous
                    // frame.
                    PinchRatio = m_CurrentPinchDist / InitialPinchDist;
                    if (m_OldPinchRatio != PinchRatio && OnPinch != null)
                    {
                        OnPinch.Invoke(this);
                    }
                }
            }
            else
            {
				if (IsPinching)
                {
                    m_CurrentPinchDist = 1.0f;
                    InitialPinchDist = 1.0f;
                    // A ratio of -1 together with IsPinching false marks the end event for
                    // listeners.
                    PinchRatio = -1.0f;
                    IsPinching = false;
                    if (OnPinch != null)
                    {
                        OnPinch.Invoke(this);
                    }
                }
            }
        }

        private Vector2 CalcFocusPos()
        {
            if (Input.touchCount == 2)
            {
                // Uses the first two entries of Unity's touch list, whatever their finger IDs.
                var p0 = Input.touches[0].position;
                var p1 = Input.touches[1].position;
                return (p0 + p1) * 0.5f;
            }
            else
            {
                return Input.mousePosition;
            }
        }
        //ピンチによる距離を計算
        private float CalcPinchDist()
        {

            if (Input.touchCount == 2)
            {
                var p0 = Input.touches[0].position;
                var p1 = Input.touches[1].position;
                return (p0 - p1).magnitude;
            }
            return 0.0f;
        }
    }

}

/*
 * Base class for a looping tween animation on a UI element. Once Setup has found the
 * RectTransform, Update waits for the current iTween wrapper playback to finish and then moves to
 * the next state. Subclasses decide what each state plays and record the new state. The idle loop
 * alternates up and down. A tap jumps to Decided, which then runs down, then up, and then back
 * into the idle loop.
 */
using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVPenParentChild<iTweenWrapperType> : MonoBehaviour 
				where iTweenWrapperType : iTweenWrapper
			{
				protected ePenChildAnimationState m_State;
		
				[SerializeField]
				protected iTweenWrapperType m_iTweenWrapper = null;
		
				protected RectTransform m_RectTransform = null;

				public virtual void Setup()
				{	
					m_RectTransform = m_iTweenWrapper.GetComponent<RectTransform>();
				}

				void Update()
				{
					if(m_RectTransform == null)
					{
						return;
					}

					// Transitions fire only when no tween is playing, so each state lasts exactly
					// as long as the tween its subclass started.
					if((m_iTweenWrapper != null) && (m_iTweenWrapper.IsPlaying() == false))
					{
						if((m_State == ePenChildAnimationState.Start) || (m_State == ePenChildAnimationState.IdleDown))
						{
							ChangeStateIdleUp();
						}
						else if((m_State == ePenChildAnimationState.IdleUp) || (m_State == ePenChildAnimationState.DecideUp))
						{
							ChangeStateIdleDown();
						}
						else if(m_State == ePenChildAnimationState.Decided)
						{
							ChangeStateDecideDown();
						}
						else if(m_State == ePenChildAnimationState.DecideDown)
						{
							ChangeStateDecideUp();
						}
					}
				}

				public virtual void ChangeStateIdleUp()
				{}

				public virtual void ChangeStateIdleDown()
				{}

				public virtual void ChangeStateDecided()
				{}

				public virtual void ChangeStateDecideDown()
				{}

				public virtual void ChangeStateDecideUp()
				{}
				
				public void SetActive(bool active)
				{
					if(m_RectTransform != null)
					{
						m_RectTransform.gameObject.SetActive(active);
					}
				}

				public void OnClickScreen()
				{
					ChangeStateDecided();
				}
			}
		}
	}
}

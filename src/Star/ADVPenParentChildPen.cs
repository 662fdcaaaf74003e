/*
 * Bobs the pen graphic vertically by m_MoveY with an additive local move tween, following its base
 * class's state machine. For example, with m_MoveY 10 and a starting y of 0, IdleUp moves y from 0
 * to 10 and IdleDown from 10 to 0, over 1.2 seconds each. A tap snaps y to 10, and then DecideDown
 * and DecideUp run 10 to 0 to 10 in 0.05 seconds each.
 */
using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVPenParentChildPen : ADVPenParentChild<iTweenLocalMoveAddWrapper>
			{
				private Vector3 m_BeforeLocalPosition;
				private Vector3 m_AfterLocalPosition;
			
				[SerializeField]
				[Tooltip("Y移動量.")]
				private int m_MoveY = 0;

				public override void Setup()
				{
					base.Setup();
					
					// The rest position is captured only here, so Setup must run while the pen
					// sits at its resting anchored position; the raised position is that position
					// plus m_MoveY.
					m_BeforeLocalPosition = m_RectTransform.anchoredPosition;
					m_AfterLocalPosition  = new Vector3(m_BeforeLocalPosition.x, m_BeforeLocalPosition.y + m_MoveY, m_BeforeLocalPosition.z);
				}

				public override void ChangeStateIdleUp()
				{
					// Snapping to the start of the leg before each additive move keeps drift from
					// building up over repeated loops.
					m_RectTransform.anchoredPosition = m_BeforeLocalPosition;
					
					m_iTweenWrapper.Play(new iTweenWrapperPlayArgument(m_RectTransform.gameObject)
					{
						isLocal = true,
						time = 1.2f,
						easeType = iTween.EaseType.easeInOutQuad,
					}.AddYParameter(m_MoveY));
					m_State = ePenChildAnimationState.IdleUp;
				}

				public override void ChangeStateIdleDown()
				{
					m_RectTransform.anchoredPosition = m_AfterLocalPosition;
				
					m_iTweenWrapper.Play(new iTweenWrapperPlayArgument(m_RectTransform.gameObject)
					{
						isLocal = true,
						time = 1.2f,
						easeType = iTween.EaseType.easeInOutQuad,
					}.AddYParameter(-m_MoveY));
					m_State = ePenChildAnimationState.IdleDown;
				}

				public override void ChangeStateDecided()
				{
					m_RectTransform.anchoredPosition = m_AfterLocalPosition;
					
					m_iTweenWrapper.Stop();
					m_State = ePenChildAnimationState.Decided;
				}

				public override void ChangeStateDecideDown()
				{
					// 戻り処理
					m_iTweenWrapper.Play(new iTweenWrapperPlayArgument(m_RectTransform.gameObject)
					{
						isLocal = true,
						time = 0.05f,
						easeType = iTween.EaseType.linear,
					}.AddYParameter(-m_MoveY));
					m_State = ePenChildAnimationState.DecideDown;
				}

				public override void ChangeStateDecideUp()
				{
					// 戻り処理
					m_iTweenWrapper.Play(new iTweenWrapperPlayArgument(m_RectTransform.gameObject)
					{
						isLocal = true,
						time = 0.05f,
						easeType = iTween.EaseType.linear,
					}.AddYParameter(m_MoveY));
					m_State = ePenChildAnimationState.DecideUp;
				}
			}
		}
	}
}

/*
 * Stretches the pen shadow horizontally in step with the pen, tweening localScale.x between the
 * captured rest value and m_AfterLocalScaleX with absolute scale-to tweens. IdleUp and DecideUp
 * head toward the after value, and IdleDown and DecideDown head back to the rest value. Both use
 * the same 1.2 and 0.05 second timings as the pen, so the two stay in phase.
 */
using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVPenParentChildPenShadow : ADVPenParentChild<iTweenScaleToWrapper>
			{
				private Vector3 m_BeforeLocalScale;
				private Vector3 m_AfterLocalScale;
			
				[SerializeField]
				[Tooltip("X伸縮量.")]
				private float m_AfterLocalScaleX = 0;

				public override void Setup()
				{
					base.Setup();
					
					// Only x differs between the two scales; y and z keep their rest values. For
					// example, a rest scale of (1,1,1) with m_AfterLocalScaleX 0.8 gives an after
					// scale of (0.8,1,1).
					m_BeforeLocalScale = m_RectTransform.localScale;
					m_AfterLocalScale  = m_BeforeLocalScale;
					m_AfterLocalScale.x = m_AfterLocalScaleX;
				}

				public override void ChangeStateIdleUp()
				{
					m_RectTransform.localScale = m_BeforeLocalScale;
					
					m_iTweenWrapper.Play(new iTweenWrapperPlayArgument(m_RectTransform.gameObject)
					{
						isLocal = true,
						time = 1.2f,
						easeType = iTween.EaseType.easeInOutQuad,
					}.AddXParameter(m_AfterLocalScale.x));
					m_State = ePenChildAnimationState.IdleUp;
				}

				public override void ChangeStateIdleDown()
				{
					m_RectTransform.localScale = m_AfterLocalScale;
				
					m_iTweenWrapper.Play(new iTweenWrapperPlayArgument(m_RectTransform.gameObject)
					{
						isLocal = true,
						time = 1.2f,
						easeType = iTween.EaseType.easeInOutQuad,
					}.AddXParameter(m_BeforeLocalScale.x));
					m_State = ePenChildAnimationState.IdleDown;
				}

				public override void ChangeStateDecided()
				{
					// Decided snaps to the after scale, which matches the pen's raised position,
					// and stops any running tween.
					m_RectTransform.localScale = m_AfterLocalScale;
					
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
					}.AddXParameter(m_BeforeLocalScale.x));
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
					}.AddXParameter(m_AfterLocalScale.x));
					m_State = ePenChildAnimationState.DecideUp;
				}
			}
		}
	}
}

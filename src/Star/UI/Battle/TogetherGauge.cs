/*
 * Spreads one value over five gauge images in sequence. Each image takes a share of the value from
 * OCCUPATION and fills between OCCUPATION_START and OCCUPATION_END. Apply first clears every fill.
 * While the value exceeds a segment's share, that segment fills to its end and the share is
 * subtracted. The first segment the remainder does not exceed fills in proportion within its
 * range, and later segments stay empty.
 */
namespace Star.UI.Battle {
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// キラりん技の全体ゲージ.
	/// </summary>
	public class TogetherGauge : MonoBehaviour {

		//==========================================================================
		// property method
		//==========================================================================

		//==========================================================================
		// private/protected variable.
		//==========================================================================
		[SerializeField]
		private Image[]		m_GaugeMask			= null;

		/// <summary>
		/// The shares add up to 1.0, so values from 0 to 1 map across all five segments.
		/// </summary>
		private float[]		OCCUPATION			= new float[]		{ 0.1f, 0.1f, 0.6f, 0.1f, 0.1f };
		private float[]		OCCUPATION_START	= new float[]		{ 0f, 0.14f, 0.25f, 0.75f, 0.95f };
		private float[]		OCCUPATION_END		= new float[]		{ 0.05f, 0.25f, 0.75f, 0.86f, 1f };

		//==========================================================================
		// public/internal variable.
		//==========================================================================

		//==========================================================================
		// Mono.
		//==========================================================================

		/// <summary>
		/// 値を適用する.
		/// </summary>
		public void Apply( float value ) {
			for( int i=0; i<m_GaugeMask.Length; i++ ) {
				m_GaugeMask[i].fillAmount = 0f;
			}

			// For example, value 0.5: segments 0 and 1 each take 0.1 and fill to 0.05 and 0.25.
			// The remaining 0.3 in segment 2 gives 0.25 + (0.3 / 0.6) × 0.5 = 0.5.
			for( int i = 0; i < OCCUPATION.Length; i++ ) {

				// 占有割合よりも値が大きい時その分引いてその割合に合った値を引く.
				if( value > OCCUPATION[i] ) {
					value -= OCCUPATION[i];
					m_GaugeMask[i].fillAmount = OCCUPATION_END[i];
				} else {

					// CutInButtonの長さと端から端までの長さの割合
					// ゲージ端の割合 + (値 / 占有割合) * (開始から終わりの割合の長さ) 
					m_GaugeMask[i].fillAmount =
					( OCCUPATION_START[i] ) +
						( value / OCCUPATION[i] ) * ( OCCUPATION_END[i] - OCCUPATION_START[i] );

					// Segments after the partly filled one keep the zero fill set above.
					break;
				}
			}
		}
	}
}

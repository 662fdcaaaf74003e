/*
 * Drives a button with a three-step gauge. Apply sets a target clamped to 0..3, and Update raises
 * the shown value toward it at a fixed rate. Update fills the gauge image with the part past the
 * last whole step, lights one star per whole step and plays a charge sound each time a step is
 * crossed. A target of 1 or more makes the button executable. It takes input and flashes only
 * while that state and the flag from SetEnableInput are both true.
 */
namespace Star.UI.Battle {
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// キラりんこボタン.
	/// </summary>
	public class TogetherButton : MonoBehaviour {

		//==========================================================================
		// consting.
		//==========================================================================
		private const float GAUGE_INCREASE_SPEED_PER_SEC = 0.5f;

		//==========================================================================
		// property method
		//==========================================================================

		//==========================================================================
		// private/protected variable.
		//==========================================================================
		[SerializeField]
		private CustomButton		m_Button = null;
		[SerializeField]
		private Animation			m_InteractableAnimation	= null;

		[SerializeField]
		private GameObject			m_SelectedAnimObj		= null;

		[SerializeField]
		private Image				m_GaugeBody				= null;
		[SerializeField]
		private GameObject			m_GaugeMaxObj			= null;

		[SerializeField]
		private GameObject[]		m_StarObjs				= null;

		private bool				m_IsEnableInput			= false;

		private bool				m_Executable			= false;

		/// <summary>
		/// m_GoalGauge is the clamped target from Apply. m_DispGauge climbs toward it frame by
		/// frame, but drops straight to it when the target falls.
		/// </summary>
		private float				m_GoalGauge				= 0.0f;
		private float				m_DispGauge				= 0.0f;

		/// <summary>
		/// Gauge units added per second in Update. At 0.5, going from 1 to 2 takes two seconds, so
		/// filling all three steps from empty takes six.
		/// </summary>
		private float				m_GaugeSpeed			= GAUGE_INCREASE_SPEED_PER_SEC;

		//==========================================================================
		//  public/internal variable.
		//==========================================================================

		//==========================================================================
		// Mono.
		//==========================================================================
		void Awake() {
			// An immediate apply of zero sets both the target and the shown value, so no fill
			// animation or charge sound plays at start.
			Apply( 0.0f, true );

			for( int i=0;i<m_StarObjs.Length;i++ ) {
				m_StarObjs[i].SetActive( false );
			}

			SetEnableFlash( false );
		}

		// Update is called once per frame
		void Update () {
			// The whole step before this frame's rise, used to spot a crossed boundary. For
			// example, 1.9 rising to 2.05 turns 1 into 2.
			int dispGaugeBefore = (int)m_DispGauge;
			if( m_DispGauge < m_GoalGauge ) {
				m_DispGauge += m_GaugeSpeed * Time.deltaTime;
				// Clamps the rise so the shown value never passes the target within a frame.
				if( m_DispGauge > m_GoalGauge ) {
					m_DispGauge = m_GoalGauge;
				}

				// ゲージの段階によって音が変わる.
				if( dispGaugeBefore < (int)m_DispGauge ) {
					// Reaching step 1 or 2 plays the normal charge sound. Reaching 3 plays the max
					// sound.
					if( (int)m_DispGauge < 3 ) {
						GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_KIRARAJUMP_CHARGE );
					} else {
						GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_KIRARAJUMP_CHARGE_MAX );
					}			
				}
			}

			// The fill shows only progress inside the current step, so 2.4 gives 0.4. At exactly 3
			// the fraction is 0, so the next check forces a full bar.
			m_GaugeBody.fillAmount = m_DispGauge - (int)m_DispGauge;

			if( m_DispGauge >= 3 ) {
				m_GaugeBody.fillAmount = 1.0f;
			}

			if( m_DispGauge >= 3 ) {
				m_GaugeMaxObj.SetActive( true );
			} else {
				m_GaugeMaxObj.SetActive( false );
			}
			
			// Stars are refreshed only when the whole step changes. Star i is lit while i is below
			// the step, so at 2.x stars 0 and 1 are on.
			if( dispGaugeBefore != (int)m_DispGauge ) {
				for( int i=0;i<m_StarObjs.Length;i++ ) {
					m_StarObjs[i].SetActive( i<(int)m_DispGauge );
				}
			}
		}

		/// <summary>
		/// When the new target is below the shown value, or isImmediate is set, the stars and shown
		/// value snap to it at once. Otherwise Update animates the rise.
		/// </summary>
		public void Apply( float gauge, bool isImmediate = false ) {
			if( gauge < 0.0f ) {
				gauge = 0.0f;
			} else if( gauge > 3.0f ) {
				gauge = 3.0f;
			}

			m_GoalGauge = gauge;
			if( m_DispGauge > m_GoalGauge || isImmediate ) {
				for( int i=0;i<m_StarObjs.Length;i++ ) {
					bool isEnableObj = i<(int)gauge;
					if( m_StarObjs[i].activeSelf != isEnableObj ) {
						m_StarObjs[i].SetActive( isEnableObj );
					}

				}
				m_DispGauge = m_GoalGauge;
			}

			if( gauge >= 1 ) {
				SetExecutableTogetherAttack( true );
			} else {
				SetExecutableTogetherAttack( false );
			}
		}

		private void SetEnableFlash( bool flg ) {
			if( flg ) {
				// Speed 1 lets the clip run. The off branch rewinds to the first frame and sets
				// speed 0, freezing the clip instead of stopping it.
				m_InteractableAnimation[m_InteractableAnimation.clip.name].speed = 1.0f;
				m_InteractableAnimation.Play();
				m_SelectedAnimObj.SetActive( true );
			} else {
				m_InteractableAnimation[m_InteractableAnimation.clip.name].normalizedTime = 0.0f;
				m_InteractableAnimation[m_InteractableAnimation.clip.name].speed = 0.0f;
				m_SelectedAnimObj.SetActive( false );
			}
		}

		public void SetEnableRender( bool flag ) {
			this.gameObject.SetActive( flag );
		}

		/// <summary>
		/// This method and SetExecutableTogetherAttack combine the same two flags the same way, so
		/// either call order leaves the button in the same state.
		/// </summary>
		public void SetEnableInput( bool flag ) {
			m_IsEnableInput = flag;

			bool isEnable = m_Executable && m_IsEnableInput;

			m_Button.IsEnableInput = isEnable;
			m_Button.Interactable = m_Executable;	// 見た目は変えたいので準備中以外ではIsEnableInputは切る.

			if( isEnable ) {
				SetEnableFlash( true );
			} else {
				SetEnableFlash( false );
			}
		}

		/// <summary>
		/// Called from Apply with gauge &gt;= 1, so executability follows the gauge unless set here
		/// directly.
		/// </summary>
		public void SetExecutableTogetherAttack( bool flag ) {
			m_Executable = flag;

			bool isEnable = m_Executable && m_IsEnableInput;

			m_Button.IsEnableInput = isEnable;
			m_Button.Interactable = m_Executable;

			if( isEnable ) {
				SetEnableFlash( true );
			} else {
				SetEnableFlash( false );
			}
		}
	}
}

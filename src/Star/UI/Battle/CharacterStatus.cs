/*
 * Drives one character's battle status panel: HP and stun gauges, charge pips, element icon, and
 * two BuffIcon slots, one for ailments and one for other effects. The setters store target values
 * and mark the gauges dirty. Update then moves each gauge a fixed step per frame toward its target
 * until it arrives. HP has a second background gauge that follows the front one more slowly, so a
 * drop stays visible for a few frames. Setup has to run first because it caches the transform,
 * collects the charge pips and sets up both icon slots.
 */
using UnityEngine;
using UnityEngine.UI;
using static Star.BattleDefine;
using Star.BattleInfo;

namespace Star.UI.Battle
{
	//!	キャラクターのステータス表示.
	public class CharacterStatus: MonoBehaviour
	{
		//============================================================
		/**	
		*@brief 初期化処理
		*/
		public void	Setup()
		{
			m_GameObject	= this.gameObject;
			m_RectTransform	= this.GetComponent<RectTransform>();

			if( m_ChargeParent != null )
			{
				// Pips are collected in hierarchy order, and SetCharge maps its index i onto that
				// order.
				m_ChargeCounts = m_ChargeParent.GetComponentsInChildren<ChargeCountSignal>();
			}

			m_AbnormalIcon.Setup();
			m_BuffIcon.Setup();

			// Hiding is not immediate here, so the panel starts hidden through its out animation.
			SetEnableRender( false );
		}

		// Update
		void Update()
		{
			//HP計算
			if( m_IsDirtyHP )
			{
				// The front gauge moves 0.05 per frame toward m_HP and is clamped so it never
				// overshoots.
				if( m_HPGauge.fillAmount < m_HP )
				{
					m_HPGauge.fillAmount += HPSPEED;
					if( m_HPGauge.fillAmount > m_HP )
					{
						m_HPGauge.fillAmount = m_HP;
					}
				}
				else
				{
					m_HPGauge.fillAmount -= HPSPEED;
					if( m_HPGauge.fillAmount < m_HP )
					{
						m_HPGauge.fillAmount = m_HP;
					}
				}

				// The background gauge follows the front gauge at 0.02 per frame. On a fall from
				// 1.0 to 0.5, the front arrives after 10 frames and the background after 25.
				if( m_BGHPGauge.fillAmount < m_HPGauge.fillAmount )
				{
					m_BGHPGauge.fillAmount += BGHPSPEED;
					if( m_BGHPGauge.fillAmount > m_HPGauge.fillAmount )
					{
						m_BGHPGauge.fillAmount = m_HPGauge.fillAmount;
					}
				}
				else
				{
					m_BGHPGauge.fillAmount -= BGHPSPEED;
					if( m_BGHPGauge.fillAmount < m_HPGauge.fillAmount )
					{
						m_BGHPGauge.fillAmount = m_HPGauge.fillAmount;
					}
				}

				// Exact float equality is reached because every step is clamped to its target.
				if( m_HPGauge.fillAmount == m_HP && m_BGHPGauge.fillAmount == m_HPGauge.fillAmount )
				{
					m_IsDirtyHP = false;
				}
			}

			//スタン計算
			if( m_IsDirtyStun )
			{
				if( m_StunGauge.fillAmount < m_Stun )
				{
					m_StunGauge.fillAmount += STUNSPEED;
					if( m_StunGauge.fillAmount > m_Stun )
					{
						m_StunGauge.fillAmount = m_Stun;
					}
				}
				else
				{
					m_StunGauge.fillAmount -= STUNSPEED;
					if( m_StunGauge.fillAmount < m_Stun )
					{
						m_StunGauge.fillAmount = m_Stun;
					}
				}

				if( m_StunGauge.fillAmount == m_Stun )
				{
					m_IsDirtyStun = false;
				}
			}
		}
		//============================================================
		/**	
		*@brief	HP設定
		*/
		public void	SetHp( int hp, int maxhp, bool isMoveBar = false )
		{	
			// Stored as a ratio; for example, 450 of 600 gives 0.75.
			m_HP = (float)hp / (float)maxhp;
			if( m_HPText != null )
			{
				m_HPText.text	= hp.ToString();
			}

			// Without isMoveBar, both gauges jump to the new ratio; with it, they are left for
			// Update to animate.
			if( isMoveBar == false )
			{
				m_HPGauge.fillAmount = m_HP;
				m_BGHPGauge.fillAmount = m_HPGauge.fillAmount;
			}

			m_IsDirtyHP = true;
		}

		//============================================================
		/**	
		*@brief	残りスタン
		*/
		public void	SetStun( float ratio, bool isMoveBar = false )
		{
			// The stun effect plays only when the ratio reaches 1.0 from below: 0.8 to 1.0 plays
			// it, and 1.0 to 1.0 does not.
			if( ratio >= 1.0f )
			{
				if( m_Stun < ratio )
				{
					m_StunEffectAnim.PlayIn();
				}
			}

			m_Stun = ratio;

			// Blinking stays on for as long as the ratio is at or above 1.0.
			if( m_Stun >= 1.0f )
			{
				m_StunBlinkColor.enabled = true;
			}
			else
			{
				m_StunBlinkColor.enabled = false;
				m_StunBlinkColor.Reset();
			}
			
			if( isMoveBar == false )
			{
				m_StunGauge.fillAmount = ratio;
			}

			m_IsDirtyStun = true;
		}
		//============================================================
		/**	
		*@brief	チャージ設定.
		*/
		public void	SetCharge( int charge, int max )
		{
			if( m_ChargeCounts == null )
			{
				return;
			}

			for( int i = 0; i < m_ChargeCounts.Length; i++ )
			{
				// With 5 pips, charge 2 of max 3 gives Active, Active, Empty, None, None; a full 3
				// of 3 gives Effect for the first three and None for the rest.
				if( charge == max && i < charge )
				{
					m_ChargeCounts[i].Apply( ChargeCountSignal.eState.Effect );
				}
				else if( i < charge )
				{
					m_ChargeCounts[i].Apply( ChargeCountSignal.eState.Active );
				}
				else if( i < max )
				{
					m_ChargeCounts[i].Apply( ChargeCountSignal.eState.Empty );
				}
				else
				{
					m_ChargeCounts[i].Apply( ChargeCountSignal.eState.None );
				}
			}
		}
		//============================================================
		/**	
		*@brief	要素設定.
		*/
		public void	SetElementType( eElementType element )
		{
			m_ElementIcon.Apply( element );
		}

		//============================================================
		/**	
		*@brief	バフデバフ状態フラグ設定.
		*/
		public void SetIcons(sbyte[] flags)
		{
			// Each index of flags is an eFlagForUIStatusIcon value, and any nonzero entry counts
			// as active.
			for( int i = 0; i < flags.Length; i++ )
			{
				bool isActive = !(flags[i] == 0);
				
				if( i == 0 )
				{
					//バグってるかもしれないと想定して0番目は使わない
					continue;
				}

				eStateIconType icon;

				// The converted type depends on both the flag index and the raw flag value.
				icon = StateIcon.ConvertUIStatusIconToType(
						(eFlagForUIStatusIcon)i,
						flags[i],
						true);

				// Types from Confusion to Isolation go to the ailment icon; any other type goes
				// to the buff icon.
				if(icon >= eStateIconType.Confusion &&
				   icon <= eStateIconType.Isolation)
				{
					m_AbnormalIcon.SetIcon(icon, isActive);
				}
				else
				{
					// For other effects, both conversions of the same flag, with the last argument
					// true and then false, are set to the same state in the buff slot.
					m_BuffIcon.SetIcon(icon, isActive);

					icon = StateIcon.ConvertUIStatusIconToType(
						(eFlagForUIStatusIcon)i,
						flags[i],
						false);

					m_BuffIcon.SetIcon(icon, isActive);
				}


			}
		}
		//============================================================
		/**	
		*@brief	アクティブ設定
		*/
		public void	SetEnableRender( bool flag, bool immediate = false )
		{
			// Immediate toggles the object directly; otherwise showing or hiding is left to the in
			// and out animations.
			if( immediate )
			{
				if( m_GameObject != null )
				{
					m_GameObject.SetActive( flag );
				}
			}
			else
			{
				if( flag )
				{
					m_Anim.PlayIn();
				}
				else if( !flag )
				{
					m_Anim.PlayOut();
				}
			}
		}
		//============================================================
		/**	
		*@brief	位置設定
		*/
		public void	SetAnchoredPosition( Vector2 position )
		{
			m_RectTransform.anchoredPosition	= position;
		}

		[SerializeField]
		private ElementIcon m_ElementIcon;
		[SerializeField]
		private Image		m_BGHPGauge;
		[SerializeField]
		private Image		m_HPGauge;
		[SerializeField]
		private Text		m_HPText;

		[SerializeField]
		private GameObject      m_ChargeParent;
		private ChargeCountSignal[] m_ChargeCounts;

		[SerializeField]
		private Image		m_StunGauge;
		[SerializeField]
		private AnimUIPlayer m_StunEffectAnim;
		[SerializeField]
		private BlinkColor m_StunBlinkColor;

		[SerializeField]
		private BuffIcon m_BuffIcon;
		[SerializeField]
		private BuffIcon m_AbnormalIcon;

		[SerializeField]
		private AnimUIPlayer	m_Anim;
		
		/// <summary>
		/// Target HP ratio; it starts full.
		/// </summary>
		private float m_HP = 1.0f;
		private float m_Stun = 0.0f;
		private GameObject	m_GameObject;
		private RectTransform	m_RectTransform;

		/// <summary>
		/// Gauge speeds are steps per frame, so how long an animation takes depends on frame rate.
		/// </summary>
		private const float HPSPEED = 0.05f;
		private const float BGHPSPEED = 0.02f;

		/// <summary>
		/// Starts dirty, so the first Update settles the gauges.
		/// </summary>
		private bool m_IsDirtyHP = true;

		private const float STUNSPEED = 0.05f;

		private bool m_IsDirtyStun = true;
	}
};

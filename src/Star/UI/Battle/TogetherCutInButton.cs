/*
 * One character button on the selection screen. It shows a bust positioned per character, a frame
 * tinted by element, an optional order number 0 to 2 with its own colour, a fading flash and a
 * darkening overlay. Setup caches components and stores the slot index. OnClickButton and
 * OnHoldButton report that index, but not while the entry Animation is playing. Update fades the
 * flash using real time, so the fade does not depend on Time.timeScale.
 */
namespace Star.UI.Battle {
	using UnityEngine;
	using UnityEngine.UI;
	using System;

	/// <summary>
	/// きらりんジャンプ！のボタンクラス.
	/// </summary>
	public class TogetherCutInButton : MonoBehaviour {
		//==========================================================================
		// consting.
		//==========================================================================
		private const float FLASH_SEC = 0.2f;
		private const float FRAME_HEIGHT = 262f;
		private const float DEFAULT_FRAME_POSITION_Y = 250f;

		//==========================================================================
		// property method
		//==========================================================================
		public event Action<int>	OnClickButton;
		public event Action<int>	OnHoldButton;
		public GameObject GameObject {
			get { return m_GameObject; }
		}
		public RectTransform RectTransform {
			get { return m_RectTransform; }
		}

		//==========================================================================
		// private/protected variable.
		//==========================================================================
		[SerializeField]
		private CustomButton	m_Button				= null;

		[SerializeField]
		private Image			m_BackGroundImage		= null;
		[SerializeField]
		private ColorGroup		m_BackGroundEffect		= null;

		[SerializeField]
		private Sprite[]		m_NumberSprite			= null;
		[SerializeField]
		private Sprite[]		m_NumberExtendSprite	= null;

		[SerializeField]
		private GameObject		m_NumberObj				= null;
		[SerializeField]
		private ColorGroup		m_NumberColorGroup		= null;
		[SerializeField]
		private Image			m_NumberImage			= null;
		[SerializeField]
		private Image			m_NumberExtendImage		= null;

		[SerializeField]
		private BustImage		m_BustImage				= null;
		[SerializeField]
		private Image			m_FlashImage			= null;
		[SerializeField]
		private Image			m_DarkImage				= null;

		
		/// <summary>
		/// Slot index given by Setup and passed to the click and hold events.
		/// </summary>
		private int				m_Idx					= 0;
		/// <summary>
		/// Order number shown on the button. TogetherSelect treats -1 as not picked and uses 0 to 2
		/// as the pick's slot.
		/// </summary>
		private int				m_Number				= -1;	// -1以下なら表示しない. 0, 1, 2なら番号がつく.
		private Animation		m_Anim					= null;
		private RectTransform	m_RectTransform			= null;
		private GameObject		m_GameObject			= null;
		/// <summary>
		/// Real time at the last Update or Play. Gives the time gap the flash fade uses.
		/// </summary>
		private float			m_BeforeTime			= -1.0f;

		private readonly Color NUMCOLOR_1 = new Color( 0x07/255f, 0xe3/255f, 0xd1/255f );	// 0番目のキラボ
		private readonly Color NUMCOLOR_2 = new Color( 0xff/255f, 0xcc/255f, 0x00/255f );	// 1番目のキラボ
		private readonly Color NUMCOLOR_3 = new Color( 0xff/255f, 0x75/255f, 0x9c/255f );	// 2番目のキラボ


		//==========================================================================
		// public/internal variable.
		//==========================================================================

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup( int idx ) {
			m_Idx = idx;
			// Play, IsPlay and both callbacks use m_Anim, so Setup must run before any of them.
			m_Anim = this.GetComponent<Animation>();
			
			// 最初にセットしておく.
			SetNumber( -1 );

			m_RectTransform = GetComponent<RectTransform>();
			m_GameObject = gameObject;

			// 初期化時に見えないと思うのでここでenableにしておく.(実行速度UP)
			m_DarkImage.gameObject.SetActive( true );
			m_DarkImage.gameObject.SetActive( false );

			m_Button.IsEnableInput = true;
		}

		/// <summary>
		/// Update.
		/// </summary>
		private void Update () {
			// フレームの点滅
			if( m_FlashImage.color.a > 0f ) {
				Color col = m_FlashImage.color;
				// Alpha falls by 5 per second of real time, so a flash from 1 is gone after about
				// 0.2 seconds. It can drop below zero, which ends the fade.
				col.a -= 5f * ( Time.realtimeSinceStartup - m_BeforeTime );
				m_FlashImage.color = col;
			}
			m_BeforeTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// 再生.
		/// </summary>
		public void Play() {
			m_Anim.Play();
			// Resets the reference time so the first Update after Play does not count the idle
			// time before it.
			m_BeforeTime = Time.realtimeSinceStartup;
		}

		public bool IsPlay() {
			return m_Anim.isPlaying;
		}

		/// <summary>
		/// キャラを適用.
		/// </summary>
		public void SetChara( int charaID ) {
			// -1 is still passed to BustImage before the early return, so clearing a slot goes
			// through the same call as setting one.
			m_BustImage.Apply( charaID, BustImage.eBustImageType.Chara );

			if( charaID == -1 )	{
				// キャラが存在しない時は処理しない.
				return;
			}

			// キャラ別のY座標補正処理.
			RectTransform rt = m_BustImage.GetComponent<RectTransform>();
			float bustEyeOffsetY = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaIllustOffsetDB.GetParam( charaID ).m_BustEyeOffsetY;
			// Y = (250 − the character's eye offset) × local y scale. For example, an offset of 50
			// at scale 1 gives 200, and at scale 0.5 gives 100.
			rt.localPosY( ( DEFAULT_FRAME_POSITION_Y - bustEyeOffsetY ) * rt.localScale.y );
		}

		/// <summary>
		/// キャラのフレームのカラーを属性ごとに設定.
		/// </summary>
		public void SetCharaElement( eElementType element ){
			// Both colours start at zero. An element without a case therefore ends as opaque black
			// once alpha is set to 1.
			Color back		= new Color();
			Color effect	= new Color();

			back.a		= 1f;
			effect.a	= 1f;

			switch( element ){
			case eElementType.Fire:
				back.r	= 0xe3/255f;
				back.g	= 0x14/255f;
				back.b	= 0x02/255f;

				effect.r	= 0xe3/255f;
				effect.g	= 0xe5/255f;
				effect.b	= 0x00/255f;
				break;
			case eElementType.Water:
				back.r	= 0x49/255f;
				back.g	= 0x62/255f;
				back.b	= 0xb1/255f;

				effect.r	= 0xB3/255f;
				effect.g	= 0xC6/255f;
				effect.b	= 0xFA/255f;
				break;
			case eElementType.Earth:
				back.r	= 0xD3/255f;
				back.g	= 0x90/255f;
				back.b	= 0x5E/255f;

				effect.r	= 0xF4/255f;
				effect.g	= 0xE6/255f;
				effect.b	= 0x76/255f;
				break;
			case eElementType.Wind:
				back.r	= 0x39/255f;
				back.g	= 0x8A/255f;
				back.b	= 0x4A/255f;

				effect.r	= 0xD4/255f;
				effect.g	= 0xFB/255f;
				effect.b	= 1f;
				break;
			case eElementType.Sun:
				back.r	= 0xEB/255f;
				back.g	= 0xB9/255f;
				back.b	= 0x0F/255f;

				effect.r	= 1f;
				effect.g	= 0xF7/255f;
				effect.b	= 0xDA/255f;
				break;
			case eElementType.Moon:
				back.r	= 0x84/255f;
				back.g	= 0x4B/255f;
				back.b	= 0xBA/255f;

				effect.r	= 0xc6/255f;
				effect.g	= 0xd2/255f;
				effect.b	= 1f;
				break;
			}

			m_BackGroundImage.color		= back;
			// The effect colour is applied to the whole ColorGroup in multiply mode.
			m_BackGroundEffect.ChangeColor( effect, ColorGroup.eColorBlendMode.Mul, 1 );
		}

		/// <summary>
		/// 番号をセットする.
		/// </summary>
		public void SetNumber( int num ) {
			m_Number = num;

			// Any value outside 0 to 2 hides the number and makes the frame effect fully
			// transparent. A value in range shows the matching sprites and colour and makes the
			// effect opaque.
			if( num<0 || num>2 ) {
				m_NumberObj.SetActive( false );
				m_NumberImage.sprite = null;
				m_NumberExtendImage.sprite = null;

				m_BackGroundEffect.GetComponent<CanvasGroup>().alpha = 0.0f;
			} else {
				m_NumberObj.SetActive( true );
				m_NumberImage.sprite = m_NumberSprite[num];
				m_NumberExtendImage.sprite = m_NumberExtendSprite[num];

				switch( num ) {
				case 0:
				default:
					m_NumberColorGroup.ChangeColor( NUMCOLOR_1, ColorGroup.eColorBlendMode.Mul, 1 );
					break;
				case 1:
					m_NumberColorGroup.ChangeColor( NUMCOLOR_2, ColorGroup.eColorBlendMode.Mul, 1 );
					break;
				case 2:
					m_NumberColorGroup.ChangeColor( NUMCOLOR_3, ColorGroup.eColorBlendMode.Mul, 1 );
					break;
				}

				m_BackGroundEffect.GetComponent<CanvasGroup>().alpha = 1.0f;
			}
		}

		/// <summary>
		/// 番号を取得.
		/// </summary>
		public int GetNumber() {
			return m_Number;
		}

		/// <summary>
		/// ボタン押したときの処理.
		/// </summary>
		public void OnClickCallBack() {

			// Clicks during the entry animation are dropped, so nothing can be picked while the
			// buttons are still animating in.
			if( !m_Anim.isPlaying ) {
				OnClickButton.Call(m_Idx);
			}
		}
		/// <summary>
		/// ボタン長押ししたときの処理.
		/// </summary>
		public void OnHoldCallBack() {

			// Holds are dropped during the entry animation, the same as clicks.
			if( !m_Anim.isPlaying ) {
				OnHoldButton.Call(m_Idx);
			}
		}

		/// <summary>
		/// フラッシュ.
		/// </summary>
		public void Flash() {
			// Sets the flash fully opaque. Update then fades it out.
			Color col = m_FlashImage.color;
			col.a = 1f;
			m_FlashImage.color = col;
		}

		/// <summary>
		/// 暗くする.
		/// </summary>
		public void SetEnableDark( bool flg ) {
			// TogetherSelect darkens every button except the one whose description is shown.
			m_DarkImage.gameObject.SetActive( flg );
		}
	}
}

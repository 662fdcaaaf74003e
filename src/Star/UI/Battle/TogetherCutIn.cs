/*
 * Plays the full-screen group-attack cut-in as a step machine advanced in Update. Play shows the
 * slots for the given IDs, starts loading their busts and shows a white fade. Once that fade
 * stops, the cut-in sound starts and the selection UI hides. Characters appear only after every
 * active bust has loaded and ShowChara has been called; their animations then start one after
 * another and are held on screen. A white screen fade-out follows, ending in the Filled step that
 * IsFilledScreen reports. End stops the sound, hides everything and releases the busts. Setup must
 * supply the owner before Play runs.
 */
namespace Star.UI.Battle {
	using Star;
	using UnityEngine;

	/// <summary>
	/// きらりんカットイン.
	/// </summary>
	public class TogetherCutIn : MonoBehaviour {
		//==========================================================================
		// consting.
		//==========================================================================
		private const float CHARAIN_START_TIME = 0.1f;	// 最初のキャラ演出を再生するまでの時間.
		private const float CHARAIN_INTERVAL = 0.2f;	// キャラの演出を再生する間隔.
		private const float SHOWCHARA_TIME = 1.2f;		// キャラを見せてる時間.
		private const float ENDFADE_TIME = 0.2f;		// 終了時のフェードにかかる時間.

		//==========================================================================
		// private/protected variable.
		//==========================================================================
		[SerializeField]
		private GameObject			m_CharaObj		= null;
		[SerializeField]
		private GameObject[]		m_CharaObjs		= null;
		[SerializeField]
		private BustImage[]			m_BustImages	= null;
		[SerializeField]
		private Animation[]			m_CharaAnims	= null;

		[SerializeField]
		private BattleFade			m_Fade			= null;
		[SerializeField]
		private TogetherSelect		m_SelectUI		= null;

		// ローカル変数.
		private TogetherCutIn.eStep	m_Step			= TogetherCutIn.eStep.Hide;
		/// <summary>
		/// Set by ShowChara and consumed in WaitPrepare. Play clears it, so a request made before
		/// Play is dropped.
		/// </summary>
		private bool				m_IsReserveShowChara	= false;
		private float				m_Timer					= 0.0f;
		/// <summary>
		/// Number of slots Play filled with a valid ID. Used to pick the appear sound.
		/// </summary>
		private int					m_InCharaNum			= 0;
		private int					m_InCharaIdx			= 0;
		private BattleUI			m_Owner					= null;

		//==========================================================================
		// public/internal variable.
		//==========================================================================
		private enum eStep {
			Hide = 0,
			WaitStartFade,
			WaitPrepare,
			CharaIn,
			WaitCharaIn,
			ShowChara,
			WaitEndFadeOut,
			Filled,
		}

		//==========================================================================
		// Mono.
		//==========================================================================

		void Start () {
			// Play can run before Start. Checking the step keeps a cut-in that has already started
			// visible.
			if( m_Step == TogetherCutIn.eStep.Hide ) {
				this.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup( BattleUI owner ) {
			m_Owner = owner;
		}
		
		private void Destroy() {
			for( int i=0;i<m_BustImages.Length;i++ ) {
				m_BustImages[i].Destroy();
			}
		}

		/// <summary>
		/// キャラを見せるリクエスト.
		/// 表示準備が終わった時に見せる.
		/// </summary>
		public void ShowChara() {
			m_IsReserveShowChara = true;
		}

		/// <summary>
		/// 終了演出まで行った後、終了処理.
		/// </summary>
		public void End() {
			// 音を止める.
			m_Owner.BattleSystem.UniqueSkillCutIn.Stop();

			// カットインを完全に消す.
			m_CharaObj.SetActive( false );
			this.gameObject.SetActive( false );
			m_Step = TogetherCutIn.eStep.Hide;

			Destroy();
		}

		/// <summary>
		/// 完了したか. 一番最後に居るか.
		/// </summary>
		public bool IsFilledScreen() {
			return m_Step == eStep.Filled;
		}

		void Update () {
			switch( m_Step ) {
			case eStep.Hide:
			default:
				break;
			case eStep.WaitStartFade:
				if( !m_Fade.IsPlaying ) {
					m_Owner.BattleSystem.UniqueSkillCutIn.Play();
					m_SelectUI.Hide();
					
					m_Step = eStep.WaitPrepare;
				}
				break;
			case eStep.WaitPrepare:
				// いれるキャラのロードが終わるまで待つ.
				bool isLoadEnd = true;
				for( int i=0;i<m_BustImages.Length;i++ ) {
					// Only slots that Play activated are waited on, so hidden slots never block.
					if( m_CharaObjs[i].activeSelf && !m_BustImages[i].IsDoneLoad() ) {
						isLoadEnd = false;
						break;
					}
				}

				if( isLoadEnd && m_IsReserveShowChara ) {
					m_IsReserveShowChara = false;

					m_Fade.Hide();
					m_CharaObj.SetActive( true );

					for( int i=0;i<m_CharaAnims.Length;i++ ) {
						m_CharaAnims[i].gameObject.SetActive( false );
					}

					// The appear sound is offset by the character count: one character plays
					// APPEAR_1, two play the entry after it, and so on.
					GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_KIRARAJUMP_APPEAR_1 + (m_InCharaNum - 1) );
					
					m_InCharaIdx = 0;
					m_Timer = 0.0f;
					m_Step = eStep.CharaIn;
				}
				break;
			case eStep.CharaIn:
				// キャラのアニメーション準備ができたら順に再生していく.
				m_Timer += Time.deltaTime;
				// Animation n starts once the timer reaches 0.1 + 0.2 × n seconds, that is 0.1,
				// 0.3 and 0.5 for the first three. At most one starts per frame, and every entry
				// of m_CharaAnims is stepped through.
				if( m_Timer >= CHARAIN_INTERVAL * m_InCharaIdx + CHARAIN_START_TIME ) {
					m_CharaAnims[m_InCharaIdx].gameObject.SetActive( true );
					m_CharaAnims[m_InCharaIdx].Play();
					
					// ボイスは、キラりんジャンプが始まるときに鳴る.
					if( m_InCharaIdx == 0 ) {
						// The jump voice is requested once, with the first character's animation.
						m_Owner.BattleSystem.RequestDorrivikJumpVoice();
					}

					m_InCharaIdx++;
					if( m_InCharaIdx >= m_CharaAnims.Length ) {
						m_Step = eStep.WaitCharaIn;
					}
				}
				break;
			case eStep.WaitCharaIn:
				// 全員再生が終わったら、次に.
				bool isEndOut = true;
				// Moves on only when no character animation is still playing.
				for( int i=0;i<m_CharaAnims.Length;i++ ) {
					if( m_CharaAnims[i].isPlaying ) {
						isEndOut = false;
						break;
					}
				}

				if( isEndOut ) {
					m_Timer = 0.0f;
					m_Step = eStep.ShowChara;
				}
				break;

			case eStep.ShowChara:
				// 全員見せる.
				m_Timer += Time.deltaTime;
				// Holds the full line-up for 1.2 seconds, then fades to white over 0.2 seconds.
				if( m_Timer >= SHOWCHARA_TIME ) {
					
					// フェードアウト開始.
					GameSystem.Inst.FadeMng.FadeOut( Color.white, ENDFADE_TIME );
					
					m_Step = TogetherCutIn.eStep.WaitEndFadeOut;
				}
				break;

			case eStep.WaitEndFadeOut:
				// Filled stays set until End returns the step to Hide.
				if( GameSystem.Inst.FadeMng.IsComplete() ) {
					m_Step = eStep.Filled;	// 画面が白で埋まっている.
				}
				break;

			case eStep.Filled:
				// なにもしない.
				break;
			}
		}

		/// <summary>
		/// 再生 必要なキャラIDを配列で渡す.
		/// </summary>
		public void Play( int[] charaIDs ) {
			// 初期化.
			this.gameObject.SetActive( true );
			// The character layer stays hidden until WaitPrepare finds the busts loaded and a show
			// request made.
			m_CharaObj.SetActive( false );

			m_Fade.SetColor( Color.white );
			m_Fade.Show();

			// 再生.
			m_Step = eStep.WaitStartFade;
			m_IsReserveShowChara = false;

			// 必要なキャラを表示してあげる.
			m_InCharaNum = 0;
			for( int i=0;i<m_CharaObjs.Length;i++ ) {
				// Slot i is filled when charaIDs has an entry at i that is not -1. For example,
				// {5, -1} with three slots fills only slot 0, sets m_InCharaNum to 1 and releases
				// the busts of slots 1 and 2.
				if( i < charaIDs.Length && charaIDs[i] != -1 ) {
					m_InCharaNum++;
					m_CharaObjs[i].SetActive( true );
					m_BustImages[i].Apply( charaIDs[i], BustImage.eBustImageType.Full );
				} else {
					m_CharaObjs[i].SetActive( false );
					m_BustImages[i].Destroy();
				}
			}
		}
	}
}

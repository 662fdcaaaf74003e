/*
 * Plays an opening effect over a chosen chapter panel. SetChapterPanelObj must run before Play. It
 * copies the panel's sprite into the overlay images and puts a clone of the panel on the SaveArea
 * layer for the save-area camera. It also configures a PixelCrashWrapper and bloom on the UI
 * camera, and hides the original panel's images and texts. Play starts the effect and blocks
 * input. Update then walks Play, PlayInterval, PlaySecond, WaitTap and Out: it re-shows the panel,
 * dims the effect while the label animation runs, unblocks input and waits for
 * OnClickWaitTapCallBack. Once the out animation ends, it restores both cameras.
 */
using UnityEngine;
using Galvitia;
using UnityEngine.SceneManagement;
using System.Linq;

namespace Star.UI.Quest
{
	/// <summary>
	/// 章表示アニメ
	/// </summary>
	public class ChapterOpenAnim : MonoBehaviour
	{
		/// <summary>
		/// ステップ
		/// </summary>
		public enum eStep
		{
			/// <summary>
			/// None is the idle step; IsPlaying reports true for every other step, WaitTap
			/// included.
			/// </summary>
			None = 0,
			Play,
			PlayInterval,
			PlaySecond,
			WaitTap,
			Out
		};

		/// <summary>
		/// Set by SetChapterPanelObj, and its being non-null is what IsDoneSetTarget reports. Its
		/// Image and Text components are disabled during setup and re-enabled in the Play step.
		/// </summary>
		ChapterPanel m_TargetChapterPanel;

		[SerializeField]
		UnityEngine.UI.Image m_ImageDark;
		[SerializeField]
		UnityEngine.UI.Image m_ImageWhite;
		[SerializeField]
		UnityEngine.UI.Image m_ImageAdd;
		[SerializeField]
		[Tooltip("画面全体オブジェクト")]
		GameObject m_ScreenObj;
		[SerializeField]
		UnityEngine.UI.Image m_Fade;
		[SerializeField]
		GameObject m_LabelObj;
		[SerializeField]
		RectTransform m_PanelEffectRect;
		[SerializeField]
		AlphaAnimUI m_OutAnim;
		[SerializeField]
		Animation m_Anim;
		[SerializeField]
		Animation m_IdleAnim;

		/// <summary>
		/// While true, Update raises m_Fade's alpha every frame whatever the step; SetUpFirst sets
		/// it, Play and Initialize clear it.
		/// </summary>
		bool m_IsFirstFadeOut;

		[SerializeField]
		PixelCrashWrapper m_PixelCrashWrapperPrefab;
		/// <summary>
		/// Created from the prefab on the first SetChapterPanelObj, reused on later calls and
		/// destroyed in OnDestroy.
		/// </summary>
		PixelCrashWrapper m_PixelCrashWrapper;
		/// <summary>
		/// Starting additive color; PlayInterval multiplies its channels by the remaining fade so
		/// the effect's added color sinks to zero.
		/// </summary>
		readonly Color m_PixelCrashBaseColor = new Color(0.2f, 0.2f, 0.2f, 1.0f);

		/// <summary>
		/// Copy of the target panel parented to m_SaveAreasCanvas on the SaveArea layer; Update
		/// copies the original's transform onto it every frame.
		/// </summary>
		ChapterPanel m_ChapterPanelClone;

		[SerializeField]
		private Canvas m_SaveAreasCanvas;

		/// <summary>
		/// Bloom component on the UI camera, either found there or added during setup; the Out step
		/// destroys it in both cases.
		/// </summary>
		PostProcessRenderer m_PostProcessRenderer;

		/// <summary>
		/// PlayInterval progress from 0 to 1, driving the effect's dimming and mesh scale; reaching
		/// 1 ends that step.
		/// </summary>
		float m_FadeoutRate;

		eStep m_Step = eStep.None;

		public bool IsDoneSetTarget()
		{
			return m_TargetChapterPanel != null;
		}


		void Start()
		{
			m_LabelObj.SetActive(false);
		}

		/// <summary>
		/// Puts both cameras back to their normal settings even when the object goes away before
		/// the Out step ran, and destroys the effect instance this component created.
		/// </summary>
		void OnDestroy()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera.enabled = false;
			SingletonMonoBehaviour<GameSystem>.Inst.UICamera.clearFlags = CameraClearFlags.Skybox;

			m_PixelCrashWrapperPrefab = null;
			if (m_PixelCrashWrapper != null)
			{
				Helper.DestroyAll(m_PixelCrashWrapper.gameObject);
				m_PixelCrashWrapper = null;
			}

			if (m_ChapterPanelClone != null)
			{
				Destroy(m_ChapterPanelClone);
				m_ChapterPanelClone = null;
			}
			m_SaveAreasCanvas = null;
		}

		//	ここ以降はプロジェクトごとにカスタマイズしてください.
		/// <summary>
		/// 章表示パネルのセット.
		/// </summary>
		public void SetChapterPanelObj(ChapterPanel obj)
		{
			m_TargetChapterPanel = obj;
			// The effect rect is moved onto the panel and all three overlays take the panel's
			// title sprite.
			m_PanelEffectRect.position = m_TargetChapterPanel.GetComponent<RectTransform>().position;
			m_ImageDark.sprite = m_TargetChapterPanel.GetImage().sprite;
			m_ImageWhite.sprite = m_TargetChapterPanel.GetImage().sprite;
			m_ImageAdd.sprite = m_TargetChapterPanel.GetImage().sprite;

			// The save-area camera gets the UI camera's orthographic size and a fully transparent
			// clear color, so only what it renders (the clone) shows in its output.
			SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera.orthographicSize = SingletonMonoBehaviour<GameSystem>.Inst.UICamera.orthographicSize;
			SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera.enabled = true;
			SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera.clearFlags = CameraClearFlags.Color;
			SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

			// The clone is made only once; repeated calls reuse it but still re-parent it and
			// reset its layer.
			if (m_ChapterPanelClone == null)
			{
				m_ChapterPanelClone = Instantiate(obj);
			}
			m_ChapterPanelClone.transform.parent = m_SaveAreasCanvas.gameObject.transform;
			m_ChapterPanelClone.gameObject.SetLayer(LayerMask.NameToLayer("SaveArea"), true);

			//	座標はゼロポイント化して管理. 近い座標だとエフェクトのZ配置で描画から漏れるためエフェクトは座標でいえば後ろ面で表示します.
			if( m_PixelCrashWrapper == null )
			{
				m_PixelCrashWrapper = Instantiate( m_PixelCrashWrapperPrefab );
			}
			
			// Both cameras are assigned before Setup is called; the parameters below are written
			// after it.
			m_PixelCrashWrapper.enabled = true;
			m_PixelCrashWrapper.m_RenderCamera = SingletonMonoBehaviour<GameSystem>.Inst.UICamera;
			m_PixelCrashWrapper.m_CrashTargetCamera = SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera;
			m_PixelCrashWrapper.Setup();

			// PlayInterval later overwrites m_BaseAddColor from m_PixelCrashBaseColor, so changing
			// the base color field changes the start of that fade.
			m_PixelCrashWrapper.m_Param.m_HDRFactor = 1.0f;
			m_PixelCrashWrapper.m_Param.m_ChangeHDRFactor = 0.75f;
			m_PixelCrashWrapper.m_Param.m_BaseAddColor = m_PixelCrashBaseColor;
			m_PixelCrashWrapper.m_Param.m_ShapeArgment = new Vector4(0.5f, 0.1f, 0.0f, 1.0f);

			//	フェードを入れてピクセルクラッシュのシェーダーをUIRenderTex(UICamera)に描画するので、
			//	直前のフェードを引き継米完了後に解除するようにしています. その前の画像描画には影を入れています.
			//	そのため、画像描画、ピクセルクラッシュ描画間とピクセルクラッシュ描画が終わった際に勝手にフェードが抜けてしまいます.
			m_PostProcessRenderer = SingletonMonoBehaviour<GameSystem>.Inst.UICamera.gameObject.GetComponent<PostProcessRenderer>();
			// An existing PostProcessRenderer is reused rather than duplicated.
			if( m_PostProcessRenderer == null )
			{
				m_PostProcessRenderer = SingletonMonoBehaviour<GameSystem>.Inst.UICamera.gameObject.AddComponent<PostProcessRenderer>();
			}
			if (m_PostProcessRenderer != null)
			{
				// All color correction is switched off and only bloom is left on with fixed
				// strength.
				m_PostProcessRenderer.enableCorrectToneCurve = false;
				m_PostProcessRenderer.enableCorrectContrast = false;
				m_PostProcessRenderer.enableCorrectBrightness = false;
				m_PostProcessRenderer.enableCorrectChroma = false;
				m_PostProcessRenderer.enableCorrectColorBlend = false;
				m_PostProcessRenderer.enableBloom = true;
				m_PostProcessRenderer.bloomBrightThresholdOffset = 1.0f;
				m_PostProcessRenderer.bloomOffset = 2.0f;
				m_PostProcessRenderer.bloomIntensity = 2.0f;
			}

			// Restored to Skybox when Out finishes and in OnDestroy.
			SingletonMonoBehaviour<GameSystem>.Inst.UICamera.clearFlags = CameraClearFlags.Color;

			// Components are disabled rather than the object deactivated, including those on
			// inactive children, so the original stays in place while the clone is shown; the Play
			// step turns them back on.
			var images = m_TargetChapterPanel.GetComponentsInChildren<UnityEngine.UI.Image>(true);
			foreach (var image in images)
			{
				image.enabled = false;
			}
			var texts = m_TargetChapterPanel.GetComponentsInChildren<UnityEngine.UI.Text>(true);
			foreach (var text in texts)
			{
				text.enabled = false;
			}
		}

		/// <summary>
		/// 章表示パネルの取得.
		/// </summary>
		public ChapterPanel GetChapterPanelObj()
		{
			return m_TargetChapterPanel;
		}

		/// <summary>
		/// 再生.
		/// </summary>
		public void Play()
		{
			// Uses the clone and the wrapper with no null check, so SetChapterPanelObj must have
			// run first.
			m_ScreenObj.SetActive( false );
			m_LabelObj.SetActive( false );
			m_ChapterPanelClone.gameObject.SetActive(true);
			//	クリア解除方向に強調. もっと実装方法があったはず. カリングレイヤー処理とか.
			//	レイヤー処理に変えるのを推奨します. 複数カメラにもたせて、描画されるメッシュがわかるより分かりやすい.
			if (m_PixelCrashWrapper.m_Param.m_Type == PixelCrashWrapper.eType.Line)
			{
				if (m_PixelCrashWrapper.m_Param.m_RateMove == PixelCrashWrapper.eMove.Acceleration)
				{
					m_PixelCrashWrapper.Play(0.9f);
				}
				else if (m_PixelCrashWrapper.m_Param.m_RateMove == PixelCrashWrapper.eMove.Acceleration_x2)
				{
					m_PixelCrashWrapper.Play(1.0f);
				}
				else if(m_PixelCrashWrapper.m_Param.m_RateMove == PixelCrashWrapper.eMove.Slowdown)
				{
					m_PixelCrashWrapper.Play(0.5f);
				}
				else if(m_PixelCrashWrapper.m_Param.m_RateMove == PixelCrashWrapper.eMove.Standard)
				{
					m_PixelCrashWrapper.Play(0.6f);
				}
				else
				{
					m_PixelCrashWrapper.Play(0.6f);
				}
			}
			else
			{
				m_PixelCrashWrapper.Play(0.0f);
			}

			// Stops a SetUpFirst fade from rising further; m_Fade keeps the alpha it had reached.
			m_IsFirstFadeOut = false;
			
			// Input stays blocked through PlayInterval and until m_Anim stops during PlaySecond.
			SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj( base.gameObject, true );

			m_Step = eStep.Play;
		}

		public bool IsPlaying()
		{
			return ! ( m_Step == eStep.None );
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			// Hides the screen, effect rect and label only; step, cameras and effect objects are
			// left untouched.
			m_ScreenObj.SetActive(false);
			m_PanelEffectRect.gameObject.SetActive(false);
			m_LabelObj.SetActive(false);

			m_IsFirstFadeOut = false;
		}

		public void SetUpFirst()
		{
			m_PanelEffectRect.gameObject.SetActive( true );

			// Dark overlay opaque black, fade and white and additive overlays transparent. Update
			// then raises the fade at 2 per second up to 0.5, reaching the cap after 0.25 s.
			m_ImageDark.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			m_Fade.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			m_ImageWhite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			m_ImageAdd.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

			m_IsFirstFadeOut = true;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		void Update()
		{
			//	再生前からフェードをかける演出. Playで任意にタイミングをとるようにしてもよかったです.
			if (m_IsFirstFadeOut)
			{
				// At 60 fps deltaTime is about 0.0167, adding about 0.033 alpha per frame until
				// the clamp holds it at 0.5.
				float a = Mathf.Clamp(m_Fade.color.a + Time.deltaTime * 2.0f, 0.0f, 0.50f );
				
				m_Fade.color = new Color(0.0f, 0.0f, 0.0f, a);
			}

			switch (m_Step)
			{
				case eStep.None:
				{
					return;
				}
				//	再生.
				case eStep.Play:
				{
					// The original panel returns once the effect is no longer alive or its rate is
					// at or below 0.15, without waiting for the rate to reach zero.
					if (m_PixelCrashWrapper.isAlive == false || m_PixelCrashWrapper.rate <= 0.15f)
					{
						m_TargetChapterPanel.gameObject.SetActive(true);
						var images = m_TargetChapterPanel.GetComponentsInChildren<UnityEngine.UI.Image>(true);
						foreach(var image in images)
						{
							image.enabled = true;
						}
						var texts = m_TargetChapterPanel.GetComponentsInChildren<UnityEngine.UI.Text>(true);
						foreach (var text in texts)
						{
							text.enabled = true;
						}

						//	演出インターバルステートへ.
						m_FadeoutRate = 0.0f;
						m_Step = eStep.PlayInterval;
					}
				}
				break;

				//	演出インターバル.
				case eStep.PlayInterval:
				{
					//	A.アニメを流して、演出間のフェードアウトを任意で行うか、
					//	B.専用の演出間リカバリーステート下記のように暗転中ロードのように新規で挟む.

					//	フェードを入れる.
					m_FadeoutRate = Mathf.Min( m_FadeoutRate + Time.deltaTime * 1.5f, 1.0f );

					// At 1.5 per second the rate hits 1 after about 0.67 s. The step changes on
					// that frame, and the color and scale code below still runs once more with
					// rate 1.
					if( m_FadeoutRate >= 1.0f )
					{
						//	パネルアニメプレイ入+ クローンパネルの非表示化.
						m_ChapterPanelClone.gameObject.SetActive( false );
						m_ScreenObj.SetActive( true );
						m_LabelObj.SetActive( true );

						//	再生. WaitTapまで暗くして、たるんだ空気を締める演出.

						m_Anim[m_Anim.clip.name].speed = 1.0f;
						// PlaySecond polls this animation and moves on only when it stops.
						m_Anim.Play();

						m_Step = eStep.PlaySecond;
					}

					//	無くても良いかも. 流さずに変わるため早変わりする.
					float fadeRate = ( 1.0f - m_FadeoutRate );
					// fadeRate runs from 1 to 0; at rate 0.5 the color becomes (0.1, 0.1, 0.1,
					// 0.5). The mesh scale below grows linearly from 1.0 to 1.175 over the same
					// span.
					m_PixelCrashWrapper.m_Param.m_BaseAddColor.r = fadeRate * m_PixelCrashBaseColor.r;
					m_PixelCrashWrapper.m_Param.m_BaseAddColor.g = fadeRate * m_PixelCrashBaseColor.g;
					m_PixelCrashWrapper.m_Param.m_BaseAddColor.b = fadeRate * m_PixelCrashBaseColor.b;
					m_PixelCrashWrapper.m_Param.m_BaseAddColor.a = fadeRate;
					m_PixelCrashWrapper.SetBaseAddColor();
					
					//	リニアに広がります. リニアだと不均衡なのでとりあえずこれで. イージングの方が見栄えが広がっていきそうですが.
					//	ここでちょっと配置を直接的にしなくてはなりませんが広がるメッシュをt逆算してます. この数字変えたらメッシュが歪みます.
					m_PixelCrashWrapper.SetMeshScale( 1.0f + m_FadeoutRate * 0.175f );
				}
				break;

				//	演出.
				case eStep.PlaySecond:
				{
					// Input is released only here, so taps cannot reach OnClickWaitTapCallBack
					// before the label animation ends.
					if( m_Anim.isPlaying == false )
					{
						SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj( base.gameObject, false );
						m_Step = eStep.WaitTap;
					}
				}
				break;

				//	タップ待ち
				case eStep.WaitTap:
				{

				}
				// WaitTap changes nothing each frame; only OnClickWaitTapCallBack leaves it.
				break;

				//	アウト.
				case eStep.Out:
				{
					// After the out animation ends: cameras restored, bloom removed, screen
					// hidden. None makes IsPlaying false, while the clone and effect instance are
					// kept until OnDestroy.
					if( m_OutAnim.IsPlaying == false )
					{
						//	終了.
						SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera.enabled = false;
						SingletonMonoBehaviour<GameSystem>.Inst.UICamera.clearFlags = CameraClearFlags.Skybox;

						if( m_PostProcessRenderer != null )
						{
							Destroy( m_PostProcessRenderer );
						}

						m_ScreenObj.SetActive( false );

						m_Step = eStep.None;
					}
				}
				break;
			}

			//	Capture中に直接FGを開くアクション以外では、本来不要です.
			if( m_ChapterPanelClone != null )
			{
				// Runs on every frame, step None included, copying world position, rotation and
				// local scale so the clone follows the original wherever it moves.
				var origin = GetChapterPanelObj();
				if( origin != null )
				{
					var prefab = m_ChapterPanelClone.transform;
					var self = origin.transform;
					prefab.position = self.transform.position;
					prefab.rotation = self.transform.rotation;
					prefab.localScale = self.transform.localScale;
				}
			}
		}

		/// <summary>
		/// Idle再生.
		/// </summary>
		public void PlayIdle()
		{
			// Independent of the step machine; calling it has no effect on m_Step.
			m_IdleAnim.Play();
		}


		public void OnClickWaitTapCallBack()
		{
			// Taps during any other step are ignored; Out starts m_OutAnim, which the Out step
			// polls.
			if( m_Step == eStep.WaitTap )
			{
				m_Step = eStep.Out;
				m_OutAnim.PlayOut();
			}
		}
	}
}

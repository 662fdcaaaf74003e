/*
 * Runs a loading screen made of a touch-blocking sheet, a scene transition, tips and a progress
 * gauge. Open and Close turn the blocker on and start the transition. The UpdateIn and UpdateOut
 * overrides hold back the base steps until the transition completes, then open the loading
 * accessories on the way in and drop the blocker on the way out. NowLoadingOnly mode snaps the
 * transition out so nothing covers the screen, and it also turns tips off.
 */
using Star.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class LoadingUI : HaveTipsUI
	{
		public enum eDisplayMode
		{
			Default,
			NowLoadingOnly
		}

		/// <summary>切り替え演出.</summary>
		[SerializeField][Tooltip("切り替え演出.")]
		private SceneChange m_SceneChange = null;

		/// <summary>タッチ判定を無効化するためのシート.</summary>
		/// <remarks>強制終了した時に不正状態が残るので無効にしておく.</remarks>
		[SerializeField][Tooltip("タッチ判定を無効化するためのシート.")]
		private GameObject m_InvisibleGraphic = null;

		/// <summary>シーン固有のアニメーション演出など</summary>
		[SerializeField][Tooltip("シーン固有のアニメーション演出など")]
		private LoadingUIAccessories m_Accessories = null;

		/// <summary>進捗バー</summary>
		[SerializeField][Tooltip("進捗バー")]
		private GameObject m_ProgressBar = null;

		[SerializeField]
		private Image m_Gauge = null;

		/// <summary>
		/// Set by the last Open, and Close uses it to pick the matching exit transition.
		/// </summary>
		private eDisplayMode m_DisplayMode = eDisplayMode.Default;

		[SerializeField]
		private bool m_PlayChangeAnim = true;

		/// <summary>
		/// -1 means no value has been set yet; Open resets it to 0.
		/// </summary>
		private float m_Progress = -1f;

		protected override void Start()
		{
			base.Start();

			m_InvisibleGraphic.SetActive(false);
			m_Accessories.Setup();
		}

		/// <summary>
		/// True while touches are blocked, which lasts from Open or Close until UpdateOut runs
		/// after the exit transition.
		/// </summary>
		public bool IsOverlay()
		{
			if (m_InvisibleGraphic.activeSelf)
			{
				return true;
			}
			return false;
		}

		/// <summary>再起動や終了時の初期化チェック用.</summary>
		public override void Abort()
		{
			// 親処理.
			base.Abort();
			// このコンポーネントの固有処理.
			m_Accessories.Close();
			m_InvisibleGraphic.SetActive(false);
			// シーンの切り替え演出.
			if (m_PlayChangeAnim && m_SceneChange != null)
			{
				m_SceneChange.PlayQuick(SceneChange.eAnimType.Out);
			}
		}

		/// <summary>
		/// Default plays the full In transition, while NowLoadingOnly snaps the transition to Out.
		/// The gauge is reset to 0 and stays hidden until UpdateProgress first runs.
		/// </summary>
		public void Open(eDisplayMode displayMode = eDisplayMode.Default, eTipsCategory tipCategory = eTipsCategory.None)
		{
			m_DisplayMode = displayMode;

			m_InvisibleGraphic.SetActive(true);
			m_ProgressBar.SetActive(false);

			SetProgress(0f);

			base.Open(tipCategory);

			switch (m_DisplayMode)
			{
				case eDisplayMode.Default:
					{
						if (m_PlayChangeAnim && m_SceneChange != null)
						{
							m_SceneChange.Play(SceneChange.eAnimType.In);
						}
					}
					break;
				case eDisplayMode.NowLoadingOnly:
					{
						if (m_PlayChangeAnim && m_SceneChange != null)
						{
							m_SceneChange.PlayQuick(SceneChange.eAnimType.Out);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Unlike Open, this does nothing if the body is already shown and does not call base.Open;
		/// both modes snap the transition In.
		/// </summary>
		public virtual void OpenQuickIfNotDisplay(eDisplayMode displayMode = eDisplayMode.Default, eTipsCategory tipCategory = eTipsCategory.None)
		{
			// すでに表示しているならリターンする
			if (this.m_Body.activeSelf) return;

			m_DisplayMode = displayMode;

			m_InvisibleGraphic.SetActive(true);
			m_ProgressBar.SetActive(false);

			SetProgress(0f);

			switch (m_DisplayMode)
			{
				case eDisplayMode.Default:
					{
						if (m_PlayChangeAnim && m_SceneChange != null)
						{
							m_SceneChange.PlayQuick(SceneChange.eAnimType.In);
						}
					}
					break;
				case eDisplayMode.NowLoadingOnly:
					{
						if (m_PlayChangeAnim && m_SceneChange != null)
						{
							m_SceneChange.PlayQuick(SceneChange.eAnimType.In);
						}
					}
					break;
			}
		}

		/// <summary>
		/// The blocker goes back on for the exit transition, and UpdateOut turns it off once the
		/// transition completes.
		/// </summary>
		public override void Close()
		{
			m_InvisibleGraphic.SetActive(true);
			m_Accessories.Close();
			m_ProgressBar.SetActive(false);

			base.Close();

			switch (m_DisplayMode)
			{
				case eDisplayMode.Default:
					{
						if (m_PlayChangeAnim && m_SceneChange != null)
						{
							m_SceneChange.Play(SceneChange.eAnimType.Out);
						}
					}
					break;
				case eDisplayMode.NowLoadingOnly:
					{
						if (m_PlayChangeAnim && m_SceneChange != null)
						{
							m_SceneChange.PlayQuick(SceneChange.eAnimType.Out);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Until the transition completes, base UpdateIn is skipped, so the accessories open only
		/// after it.
		/// </summary>
		protected override void UpdateIn()
		{
			if( m_PlayChangeAnim && m_SceneChange != null )
			{
				if(!m_SceneChange.IsComplete())
				{
					return;
				}
			}

			base.UpdateIn();

			m_Accessories.Open();
		}

		protected override void UpdateOut()
		{
			if( m_PlayChangeAnim && m_SceneChange != null )
			{
				if(!m_SceneChange.IsComplete())
				{
					return;
				}
			}

			// タッチ無効化解除
			m_InvisibleGraphic.SetActive(false);

			// 親先行.
			base.UpdateOut();
		}

		/// <summary>
		/// The base result is still computed, but NowLoadingOnly always returns false.
		/// </summary>
		protected override bool IsOpenTips()
		{
			bool isBase = base.IsOpenTips();

			if (m_DisplayMode == eDisplayMode.NowLoadingOnly) return false;
			else return isBase;
		}

		/// <summary>
		/// Ignored until the transition completes; this check applies whenever m_SceneChange
		/// exists, even with m_PlayChangeAnim off. The first call that passes shows the bar.
		/// </summary>
		public void UpdateProgress(float progress)
		{
			if (m_SceneChange != null)
			{
				if (!m_SceneChange.IsComplete())
				{
					return;
				}
			}

			//フラグ処理.
			if (m_ProgressBar.activeSelf == false)
			{
				m_ProgressBar.SetActive(true);
			}

			// Clamping means 1.3 fills the gauge and -0.2 empties it, and an unchanged value skips
			// the write.
			progress = Mathf.Clamp(progress, 0f, 1f);
			if (m_Progress != progress)
			{
				SetProgress(progress);
			}
		}

		private void SetProgress(float progress)
		{
			m_Progress = progress;
			m_Gauge.fillAmount = m_Progress;
		}
	}
}

/*
 * Download screen menu. Setup picks one of two modes. Without a movie, it adds three scroll items,
 * and Update then loads the sprites Texture/Download/Download0 to Download2 one at a time through
 * Resources.LoadAsync. With a movie, it hides the background and overlays. PlayIn and PlayOut
 * start the animations and the main group, and Update advances In to Idle and Out to Unload to End
 * as they finish. IsMenuEnd reports End. The caller feeds progress into UpdateDownloadStatus,
 * which sets the gauge and percentage text, and TouchDisplay briefly shows an overlay while a
 * movie plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Download
{
	public class DownloadUI : MenuUIBase
	{
		/// <summary>
		/// Count of images and scroll items, and loading stops once m_LoadIdx reaches it.
		/// </summary>
		private const int SPRITE_MAX = 3;

		private enum eStep
		{
			Hide = 0,
			In,
			Idle,
			Out,
			Unload,
			End,
		}

		[SerializeField]
		private AnimUIPlayer[] m_AnimList;

		[SerializeField]
		private UIGroup m_MainGroup;

		[SerializeField]
		private GameObject m_BG;

		[SerializeField]
		private GameObject m_MovieObject;

		[SerializeField]
		private GameObject m_InvisibleOnPlayMoive;

		[SerializeField]
		private GameObject m_VisibleOnPlayMovie;

		[SerializeField]
		private InfiniteScroll m_Scroll;

		[SerializeField]
		private GameObject m_ScrObj;

		[SerializeField]
		private Image m_Gauge;

		[SerializeField]
		private Text m_Text;

		private eStep					m_Step;
		/// <summary>
		/// Starts at -1, so the first progress value, even 0, counts as a change and writes the
		/// text.
		/// </summary>
		private float					m_Progress = -1;
		private bool m_IsPlayMovie = false;
		private List<DownloadImageItemData> m_ItemList = new List<DownloadImageItemData>();
		/// <summary>
		/// -1 in movie mode means no loading, 0 to 2 is the next image, and 3 means all are loaded.
		/// GetLoadedSprNum returns this value directly.
		/// </summary>
		private int						m_LoadIdx = -1;
		/// <summary>
		/// At most one request is in flight, and the field is null when none is pending.
		/// </summary>
		private ResourceRequest			m_ResReq;
		private Coroutine				m_Coroutine_DiactivateVisibleOnPlayMovieObject;

		private System.Text.StringBuilder m_sb = new System.Text.StringBuilder();

		public void Setup(bool isPlayMovie)
		{
			m_GameObject = this.gameObject;

			m_Gauge.fillAmount = 0;
			m_Text.text = string.Empty;

			m_Scroll.Setup();

			m_IsPlayMovie = isPlayMovie;

			if (!m_IsPlayMovie)
			{
				m_LoadIdx = 0;
				for (int idx = 0; idx < SPRITE_MAX; idx++)
				{
					DownloadImageItemData add = new DownloadImageItemData();
					m_ItemList.Add(add);
					m_Scroll.AddItem(m_ItemList[idx]);
				}
				m_MovieObject.SetActive(false);
			}
			else
			{
				m_LoadIdx = -1;
				m_VisibleOnPlayMovie.SetActive(false);
				m_InvisibleOnPlayMoive.SetActive(false);
				m_BG.SetActive(false);
			}
		}

		private void Update()
		{
			if(m_LoadIdx >= 0 && m_LoadIdx < SPRITE_MAX)	//ロードを行う場合
			{
				// No new load starts once the gauge reaches 0.9, though a request already in
				// flight still completes below.
				if (m_Gauge.fillAmount < 0.9f
				&& m_ResReq == null
				&& m_LoadIdx < SPRITE_MAX
				)
				{
					// The index becomes part of the path, so index 1 loads
					// Texture/Download/Download1.
					m_ResReq = Resources.LoadAsync<Sprite>("Texture/Download/Download" + m_LoadIdx);
				}

				if (m_ResReq != null
				&& m_ResReq.isDone
				)
				{
					// Null when the asset is missing or not a Sprite, in which case
					// DownloadImageItem hides its image.
					Sprite spr = m_ResReq.asset as Sprite;
					m_ItemList[m_LoadIdx].m_Sprite = spr;
					// Makes the scroll redraw its items so the new sprite appears.
					m_Scroll.ForceApply();

					m_ResReq = null;
					m_LoadIdx++;
				}
			}

			switch (m_Step)
			{
			case eStep.Hide:	//何もしない
				break;

			case eStep.In://ダウンロード画面表示
				// In ends only when every anim player has finished and the main group's
				// in-animation is done.
				bool upInAnm = true;
				for (int i = 0; i < m_AnimList.Length; i++)
				{
					if (!m_AnimList[i].IsEnd)
					{
						upInAnm = false;
						break;
					}
				}

				if (!m_MainGroup.IsDonePlayIn)
				{
					upInAnm = false;
				}

				if (upInAnm)
				{
					ChangeStep(eStep.Idle);
				}
				break;

			case eStep.Idle:	//何もしない
				break;

			case eStep.Out:	//ダウンロード画面破棄
				bool upOutAnm = true;
				for (int i = 0; i < m_AnimList.Length; i++)
				{
					if (!m_AnimList[i].IsEnd)
					{
						upOutAnm = false;
						break;
					}
				}

				// Out also waits while the main group is still playing.
				if (m_MainGroup.IsPlayingInOut)
				{
					upOutAnm = false;
				}

				if (upOutAnm)
				{
					ChangeStep(eStep.Unload);
				}
				break;

			case eStep.Unload:
				// Waits until no load is pending. The loading block above clears m_ResReq when the
				// request finishes.
				if (m_ResReq == null)
				{
					m_Scroll.Destroy();
					for (int i = 0; i < m_ItemList.Count; i++)
					{
						// Releases each loaded sprite. Items that never loaded still hold null
						// here.
						Resources.UnloadAsset(m_ItemList[i].m_Sprite);
					}
					ChangeStep(eStep.End);
				}
				break;
			}
		}

		/// <summary>
		/// Sets the step, then applies that step's object and input state. Unload has no case here,
		/// so only the step changes.
		/// </summary>
		private void ChangeStep(eStep step)
		{
			m_Step = step;

			switch (m_Step)
			{
			case eStep.Hide:
				SetEnableInput(false);
				m_GameObject.SetActive(false);
				break;
			case eStep.In:
				m_GameObject.SetActive(true);
				SetEnableInput(false);
				m_MainGroup.Open();
				break;
			case eStep.Idle:
				m_GameObject.SetActive(true);
				SetEnableInput(true);
				break;
			case eStep.Out:
				m_GameObject.SetActive(true);
				SetEnableInput(false);
				m_MainGroup.Close();
				break;
			// The object stays active at End, and the menu owner reads IsMenuEnd to finish.
			case eStep.End:
				SetEnableInput(false);
				break;
			}
		}

		//--------------------------------------------------
		/*!
		* @param	nothing
		* @return	nothing
		* @brief	開始処理
		*/
		public override void PlayIn()
		{
			// ChangeStep already opens the main group, so Open runs twice on this path.
			ChangeStep(eStep.In);

			for (int i = 0; i < m_AnimList.Length; i++)
			{
				m_AnimList[i].PlayIn();
			}
			m_MainGroup.Open();
		}

		//--------------------------------------------------
		/*!
		* @param	nothing
		* @return	nothing
		* @brief	終了処理
		*/
		public override void PlayOut()
		{
			ChangeStep(eStep.Out);

			for (int i = 0; i < m_AnimList.Length; i++)
			{
				m_AnimList[i].PlayOut();
			}
			m_MainGroup.Close();
		}

		//--------------------------------------------------
		/*!
		* @param	nothing
		* @return	画面終了ならtrue
		* @brief	画面終了判定
		*/
		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		//--------------------------------------------------
		/*!
		* @param	nothing
		* @return	ロードした画像数
		* @brief	ロードした画像数取得
		*/
		public int GetLoadedSprNum()
		{
			return m_LoadIdx;
		}

		//--------------------------------------------------
		/*!
		* @param	progress	ダウンロードの進捗状況	
		* @return	nothing
		* @brief	ダウンロード進捗状況セット
		*/
		public void UpdateDownloadStatus(float progress)
		{
			// A value of 0.4567 becomes a fill of 0.4567 and the text 45.7％.
			progress = Mathf.Clamp(progress, 0.0f, 1.0f);

			// Skips the gauge and string work when progress has not changed since the last call.
			if (m_Progress != progress)
			{
				m_Progress = progress;

				m_Gauge.fillAmount = m_Progress;

				// Reuses one builder instead of concatenating a new string on each change.
				m_sb.Length = 0;
				m_sb.Append((m_Progress * 100).ToString("F1"));
				m_sb.Append("％");

				m_Text.text = m_sb.ToString();
			}
		}

		//DL中の画面タッチ時
		public void TouchDisplay()
		{
			// Only has an effect in movie mode.
			if (m_IsPlayMovie)
			{
				m_VisibleOnPlayMovie.SetActive(true);

				// 操作説明のオブジェクトを出ししばらくしてから非表示にする
				if (m_Coroutine_DiactivateVisibleOnPlayMovieObject != null)
				{
					StopCoroutine(m_Coroutine_DiactivateVisibleOnPlayMovieObject);
					m_Coroutine_DiactivateVisibleOnPlayMovieObject = null;
				}

				m_Coroutine_DiactivateVisibleOnPlayMovieObject = StartCoroutine(DiactivateVisibleOnPlayMovieObject(5));
			}
		}

		private IEnumerator DiactivateVisibleOnPlayMovieObject(float waitTime)
		{
			
			yield return new WaitForSeconds(waitTime);

			m_VisibleOnPlayMovie.SetActive(false);
		}
	}
}

/*
 * Shows a loading label whose dots fill in one by one, plus an animated icon. Setup hides
 * everything, Open shows the label and icon and restarts the dot cycle, and Close hides them
 * again. Update advances the dots while the label is visible and hides the icon once m_MatchAct
 * turns false.
 */
using Star.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class LoadingUIAccessories : MonoBehaviour
	{
		/// <summary>読み込み中表示本体.</summary>
		[SerializeField][Tooltip("読み込み中表示本体.")]
		private Image m_LabelImage = null;
		/// <summary>読み込み中表示本体.</summary>
		[SerializeField][Tooltip("読み込み中表示本体.")]
		private Image[] m_LabelDots = null;
		private const float LOOPTIME = 1f;	// ループ時間
		/// <summary>
		/// Runs from 0 up to 4 within each loop, then wraps back to 0.
		/// </summary>
		private float m_Count = 0f;			// ループ用のカウント

		/// <summary>アニメーションを行うキャラクタ.</summary>
		[SerializeField][Tooltip("アニメーションを行うキャラクタ.")]
		private GameObject m_MoveLoadIconGameObject = null;
		/// <summary>
		/// Open sets this true and Setup or Close set it false; Update hides the icon when it is
		/// false.
		/// </summary>
		private bool m_MatchAct = true;

		protected void Start()
		{
		}

		public void Setup()
		{
			// ロード開始前に非表示
			m_LabelImage.gameObject.SetActive(false);     // 読み込み中
			for (int i=0; i < m_LabelDots.Length; ++i)
			{
				m_LabelDots[i].gameObject.SetActive(false);// 読み込み中の…
			}
			m_MoveLoadIconGameObject.SetActive(false);
			m_MatchAct = false;
		}

		public void Open()
		{
			// ロード中表示に変更
			m_LabelImage.gameObject.SetActive(true);     // 読み込み中
			for (int i = 0; i < m_LabelDots.Length; ++i)
			{
				m_LabelDots[i].gameObject.SetActive(false);// 読み込み中の…
			}
			m_MoveLoadIconGameObject.SetActive(true);
			m_MatchAct = true;

			// ループ用のカウントをリセット
			m_Count = 0f;
		}

		public void Close()
		{
			m_LabelImage.gameObject.SetActive(false);     // 読み込み中
			for (int i = 0; i < m_LabelDots.Length; ++i)
			{
				m_LabelDots[i].gameObject.SetActive(false);// 読み込み中の…
			}
			m_MoveLoadIconGameObject.SetActive(false);
			m_MatchAct = false;
		}

		private void Update()
		{
			if (m_LabelImage.gameObject.activeSelf)
			{
				for (int i = 0; i < m_LabelDots.Length; ++i)
				{
					// The count grows by 4 per LOOPTIME second, so dot i shows once the count
					// passes i+1: the first dot after about 0.25 s, the second after 0.5 s and the
					// third after 0.75 s, and at 4 the count wraps for the next one-second loop.
					m_LabelDots[i].gameObject.SetActive((i + 1 < m_Count));
				}
				if (m_Count >= 4f)
				{
					m_Count = 0f;
				}
				m_Count += 4f / LOOPTIME * Time.deltaTime;	// 1秒で繰り上げ
			}

			if (m_MoveLoadIconGameObject.activeSelf)
			{
				m_MoveLoadIconGameObject.SetActive(m_MatchAct);
			}

		}
	}

	/// <summary>
	/// Plain pair of a current value and a maximum, both set by the constructor.
	/// </summary>
	public class Range
	{
		public float now;
		public float max;

		public Range(float in_now, float in_max)
		{
			now = in_now;
			max = in_max;
		}
	}
}

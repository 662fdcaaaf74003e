/*
 * Stacks text captions vertically under one RectTransform. Setup must run first so the
 * AnimUIPlayer, the RectTransform and the default anchor are in place. Each AddText spawns a
 * caption below the previous one and makes it the target of SetText. ClearText destroys all
 * captions and sends the next caption back to the start position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.ADV
{
	public class ADVNovel : UIGroup
	{
		/// <summary>
		/// Vertical gap AddText leaves between captions.
		/// </summary>
		private const float LINESPACE = 12f;

		[SerializeField]
		private ADVNovelCaption m_CaptionPrefab = null;
		[SerializeField]
		private ADVRubyPool m_RubyPool = null;

		private List<ADVNovelCaption> m_ADVNovelCaptionList;

		private Vector2 m_StartPosition;
		private Vector2 m_LastPosition;
		private eADVAnchor m_Anchor;
		private ADVNovelCaption m_LastCaption;
		private RectTransform m_RectTransform;

		private AnimUIPlayer m_Anim;

		public ADVNovelCaption LastCaption
		{
			get
			{
				return m_LastCaption;
			}
		}

		//----------------------------------------------------------------------------------
		// 初期化

		/// <summary>
		/// 初期化
		/// </summary>
		public void Setup()
		{
			m_Anim = GetComponent<AnimUIPlayer>();

			m_ADVNovelCaptionList = new List<ADVNovelCaption>();

			m_StartPosition = Vector2.zero;
			m_LastPosition = Vector2.zero;

			m_RectTransform = GetComponent<RectTransform>();

			m_LastCaption = null;

			SetAnchorPositionDefault();
		}

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			// Opens only when hidden or closing, so calls made while already shown or opening are
			// ignored.
			if (m_Anim.State == AnimUIPlayer.STATE_HIDE || m_Anim.State == AnimUIPlayer.STATE_OUT)
			{
				base.Open();
			}
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			// Closes only when shown or opening; in any other state the call is ignored.
			if (m_Anim.State == AnimUIPlayer.STATE_WAIT || m_Anim.State == AnimUIPlayer.STATE_IN)
			{
				base.Close();
			}
		}

		/// <summary>
		/// 設置場所を指定
		/// </summary>
		/// <param name="anchor">アンカー</param>
		/// <param name="pos">座標 Xは左から右に(0.0f - 1.0f), Yは上から下に(0.0f - 1.0f)</param>
		public void SetAnchorPosition(eADVAnchor anchor, Vector2 pos)
		{
			// Normalized input becomes a local offset with y negated so larger values go down; for
			// example, a 1000x600 rect with (0.5, 0.25) gives (500, -150).
			pos.x = m_RectTransform.rect.width * pos.x;
			pos.y = -m_RectTransform.rect.height * pos.y;

			m_StartPosition = pos;
			m_LastPosition = pos;
			m_Anchor = anchor;
		}

		/// <summary>
		/// 設置場所をデフォルトにリセットする
		/// </summary>
		public void SetAnchorPositionDefault()
		{
			Vector2 pos = new Vector2(0.1f, 0.1f);

			pos.x = m_RectTransform.rect.width * pos.x;
			pos.y = -m_RectTransform.rect.height * pos.y;

			m_StartPosition = pos;
			m_LastPosition = pos;
			m_Anchor = eADVAnchor.MiddleLeft;
		}

		//----------------------------------------------------------------------------------
		// テキスト制御

		/// <summary>
		/// テキストを消去
		/// </summary>
		public void ClearText()
		{
			m_LastPosition = m_StartPosition;
			for (int i = 0; i < m_ADVNovelCaptionList.Count; i++)
			{
				// Each caption's ruby objects are released before the caption is destroyed.
				m_ADVNovelCaptionList[i].ClearRuby();

				Destroy(m_ADVNovelCaptionList[i].gameObject);
			}
			m_ADVNovelCaptionList.Clear();

			m_LastCaption = null;
		}

		/// <summary>
		/// テキストを追加
		/// </summary>
		public ADVNovelCaption AddText()
		{
			ADVNovelCaption caption = Instantiate(m_CaptionPrefab, m_RectTransform, false);

			caption.Setup(m_RubyPool);
			caption.RectTransform.localScale = Vector2.one;

			if (m_LastCaption != null)
			{
				// A later caption goes below the previous one: its y is the previous y minus the
				// previous height minus LINESPACE, so -60 - 40 - 12 = -112. Only the first caption
				// is flagged for position adjustment.
				m_LastPosition.y = m_LastCaption.RectTransform.anchoredPosition.y - m_LastCaption.RectTransform.sizeDelta.y - LINESPACE;
				caption.IsNeedPositionAdjust = false;
			}
			else
			{
				caption.IsNeedPositionAdjust = true;
			}

			caption.SetPosition(m_LastPosition);

			caption.SetAnchor(m_Anchor);

			caption.SetText(string.Empty);

			m_ADVNovelCaptionList.Add(caption);

			m_LastCaption = caption;

			return m_LastCaption;
		}

		public void SetText(string text)
		{
			// AddText must come first, because m_LastCaption is null after Setup and ClearText.
			m_LastCaption.SetText(text);
		}
	}
}

/*
 * One row of the conversation log, showing the speaker name, the line text, ruby readings, and the
 * speaker's stand picture and face. ApplyData fills the labels from ADVBackLogScrollItemData,
 * borrowing ruby Text objects from the scroll's RubyPool and returning them on the next apply.
 * Sprites load asynchronously: Update notices a changed character ID and starts the loads, then on
 * later frames assigns the sprites and positions the body once they are ready. Destroy hides both
 * images and unloads both sprite handlers; it runs on destruction and before each new load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Star.UI.ADV
{
    // スクロールビュー内部に生成する、会話ログ１個ごとのアイテムの画像
    public class ADVBackLogItem : ScrollItemIcon
    {
		/// <summary>
		/// 立ち絵.
		/// </summary>
		[SerializeField] private Image m_BodyImage = null;
		/// <summary>
		/// 表情.
		/// </summary>
		[SerializeField] private Image m_FaceImage = null;
		
		[SerializeField] private RectTransform m_MaskImage = null;

        [SerializeField] private Text m_TalkerTextObj = null;
        [SerializeField] private Text m_TextObj = null;
		[SerializeField]
		private ADVCalcText m_CalcText = null;

		/// <summary>
		/// Cached on the first ApplyData; ruby labels are parented to it.
		/// </summary>
		private RectTransform m_TextRectTransform = null;

		SpriteHandler m_BodySpriteHandler;
		SpriteHandler m_FaceSpriteHandler;

		List<Text> m_RubyList = new List<Text>();

		/// <summary>
		/// Last character ID loaded; Update compares it with the data's ID to detect a new speaker.
		/// </summary>
		string m_ADVCharaID = string.Empty;

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			m_BodySpriteHandler = null;
			m_FaceSpriteHandler = null;
			m_ADVCharaID = string.Empty;
		}

		/// <summary>
		/// 表示情報の反映.
		/// </summary>
		protected override void ApplyData()
		{
			if( m_TextRectTransform == null )
			{
				m_TextRectTransform = m_TextObj.GetComponent<RectTransform>();
			}
			ADVBackLogScrollItemData bData = m_Data as ADVBackLogScrollItemData;
            m_TalkerTextObj.text = bData.Talker;
            m_TextObj.text = bData.Text;
			// Earlier ruby labels go back to the pool before new ones are taken, so a reused row
			// does not keep stale readings.
			this.ClearRuby();
			for (int i = 0; i < bData.RubyList.Count; i++)
			{
				this.AddRuby(
					bData.RubyList[i].m_Text,
					bData.RubyList[i].m_StartPos,
					bData.RubyList[i].m_EndPos);
			}
        }

		public void AddRuby(
			string text,
			 UnityEngine.Vector2 startPos,
			 UnityEngine.Vector2 endPos)
		{
			ADVBackLogScroll logScroll = (ADVBackLogScroll)m_Scroll;
			UnityEngine.UI.Text rudyObj = logScroll.RubyPool.ScoopRuby();
			rudyObj.text = text;
			rudyObj.color = Color.white;
			RectTransform rudyRectTransform = rudyObj.rectTransform;
			rudyRectTransform.SetParent( m_TextRectTransform, false);
			// Centers the ruby over its span. For example, start (10, 0) and end (30, 0) place it
			// at (20, 0) relative to the text.
			rudyRectTransform.anchoredPosition = (startPos + endPos) * 0.5f;

			m_RubyList.Add(rudyObj);
		}
		public void ClearRuby()
		{
			ADVBackLogScroll logScroll = (ADVBackLogScroll)m_Scroll;
			for (int i = 0; i < m_RubyList.Count; i++)
			{
				logScroll.RubyPool.SinkRuby(m_RubyList[i]);
			}
			m_RubyList.Clear();
		}

		protected void Update()
		{
			ADVBackLogScrollItemData bData = m_Data as ADVBackLogScrollItemData;
			if (bData == null)
			{
				return;
			}

			// A new or first ID triggers Load; sprite assignment only happens on later frames
			// where the ID is unchanged.
			if (m_ADVCharaID != bData.ADVCharaID)
			{
				m_ADVCharaID = bData.ADVCharaID;
				Load();
			}
			else if( m_BodyImage.sprite == null )
			{
				// Waits until the body is ready and the face is either not requested or loaded, so
				// both appear together. While the body image has no sprite, as with a dummy stand
				// picture, this block repeats each frame.
				if (this.IsBodyAvailable())
				{
					if (m_FaceSpriteHandler == null || m_FaceSpriteHandler.IsAvailable())
					{
						m_BodyImage.gameObject.SetActive(true);
						if (m_BodySpriteHandler != null && m_BodySpriteHandler.IsAvailable())
						{
							m_BodyImage.sprite = m_BodySpriteHandler.Obj;
						}
						if (m_FaceSpriteHandler != null && m_FaceSpriteHandler.IsAvailable())
						{
							m_FaceImage.gameObject.SetActive(true);
							m_FaceImage.sprite = m_FaceSpriteHandler.Obj;
						}

                        Star.ADVCharacterListDB_Param characterParam = ((ADVBackLogScroll)m_Scroll).Player.GetADVCharacterParam(m_ADVCharaID);

						// Type 0 positions the body from its own sprite size and m_FaceX/m_FaceY.
						// Example: width 400 and m_FaceX 150 give x = 200 - 150 = 50; height 600
						// and m_FaceY 200 give y = -(600 - 200) * 0.5 = -200. Other types use the
						// face sprite's size, pivot and placement, with the whole vector halved.
						if ( characterParam.m_Datas[0].m_FaceReferenceImageType == 0)
						{
							if (m_BodyImage.sprite != null)
							m_BodyImage.rectTransform.anchoredPosition = new Vector2(
								-(-m_BodyImage.sprite.rect.width* 0.5f +characterParam.m_Datas[0].m_FaceX),
								-( m_BodyImage.sprite.rect.height- characterParam.m_Datas[0].m_FaceY)* 0.5f);
						}
						else if (m_FaceImage.sprite != null)
						{
							m_BodyImage.rectTransform.anchoredPosition = new Vector2(
								-(characterParam.m_Datas[0].m_FacePicX - m_FaceImage.sprite.rect.width* characterParam.m_Datas[0].m_FacePivotX +characterParam.m_Datas[0].m_FaceX),
								-(characterParam.m_Datas[0].m_FacePicY +  m_FaceImage.sprite.rect.height*(1.0f-characterParam.m_Datas[0].m_FacePivotY) -characterParam.m_Datas[0].m_FaceY))* 0.5f;
						}
					}
				}
			}


		}

		void OnDestroy()
		{
			Destroy();
		}

		public override void Destroy()
		{
			// Handlers are set to null after unloading, so a second call unloads nothing more.
			base.Destroy();

			m_BodyImage.gameObject.SetActive(false);
			m_BodyImage.sprite = null;

			m_FaceImage.gameObject.SetActive(false);
			m_FaceImage.sprite = null;

			if (m_BodySpriteHandler != null)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_BodySpriteHandler);
				m_BodySpriteHandler = null;
			}

			if (m_FaceSpriteHandler != null)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_FaceSpriteHandler);
				m_FaceSpriteHandler = null;
			}
		}

		private void Load()
		{
			// Releases the previous speaker's sprites first; an empty ID leaves the row with both
			// images hidden.
			Destroy();
			if (string.IsNullOrEmpty(m_ADVCharaID))
			{
				return;
			}

            Star.ADVCharacterListDB_Param characterParam = ((ADVBackLogScroll)m_Scroll).Player.GetADVCharacterParam(m_ADVCharaID);
			if (characterParam.m_ResourceBaseName != null
				&& characterParam.m_ResourceBaseName != string.Empty)
			{
				// 立ち絵.
				if (characterParam.m_Datas[0].m_DummyStandPic == 0)
				{
					// A body sprite is loaded only when m_DummyStandPic is 0; IsBodyAvailable
					// treats dummy stand pictures as ready at once.
					m_BodySpriteHandler = 
						SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncADVStandPic(
						characterParam.m_ResourceBaseName,
								0);
				}
				// 表情
				if (characterParam.m_Datas[0].m_FacePattern != -1)
				{
					// A pattern of -1 skips the face load, so the face handler stays null and the
					// face image stays hidden.
					m_FaceSpriteHandler =
						SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncADVFace(
							characterParam.m_ResourceBaseName,
							characterParam.m_Datas[0].m_FacePattern,
							"Default");
					m_FaceImage.rectTransform.pivot = new Vector2(
						characterParam.m_Datas[0].m_FacePivotX,
						characterParam.m_Datas[0].m_FacePivotY);
					// The face uses the data's pivot and is placed at m_FacePicX and the negated
					// m_FacePicY.
					m_FaceImage.rectTransform.anchoredPosition = new Vector2(
						characterParam.m_Datas[0].m_FacePicX,
						-characterParam.m_Datas[0].m_FacePicY);

				}
			}
		}

		private bool IsBodyAvailable()
		{
			if (string.IsNullOrEmpty(m_ADVCharaID))
			{
				return false;
			}

			if (((ADVBackLogScroll)m_Scroll).Player.GetADVCharacterParam(m_ADVCharaID).m_Datas[0].m_DummyStandPic != 0)
			{
				return true;
			}
			else if (m_BodySpriteHandler != null && m_BodySpriteHandler.IsAvailable())
			{
				return true;
			}

			return false;
		}

		public ADVCalcText GetCalcTextObj()
		{
			return m_CalcText;
		}
    }
}

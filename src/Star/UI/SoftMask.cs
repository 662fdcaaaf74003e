/*
 * Feeds a soft-mask shader for an Image or Text on this object, passing the mask sprite and the
 * rectangle it covers. ApplyMaterial gives the graphic its own material copy and, when a mask
 * image is set, calls Init. From then on, each LateUpdate recomputes the mask bounds (_Min and
 * _Max), the sprite and mask atlas regions and the cut-off, and writes them into that copy. Images
 * get bounds normalised to their own rect, and Text gets bounds in canvas or world space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	[ExecuteInEditMode]
	public class SoftMask : MonoBehaviour
	{
		[SerializeField]
		Material m_SoftMaskMaterial;

		public Image m_maskImage;
		/// <summary>
		/// Per-object material copy, created in ApplyMaterial and destroyed in Destroy.
		/// </summary>
		Material m_mat;
		Material material { get { return m_mat; } }
		Sprite maskSprite { get { return m_maskImage.sprite; } }

		[Range(0, 1)]
		public float m_cutOff;

		Canvas m_canvas;
		RectTransform m_myRect;
		RectTransform m_maskArea;
		Vector2 m_alphaUV;
		Vector2 m_min = Vector2.zero;
		Vector2 m_max = Vector2.zero;
		Vector2 m_p;
		Vector2 m_siz;
		Rect m_maskRect;
		Rect m_contentRect;
		Vector4 m_atlasUV;
		Vector4 m_maskAtlasUV;
		Vector2 m_center;
		bool m_isText;
		Image m_image;

		/// <summary>
		/// Set by Init and cleared by Destroy. SetMask does nothing while it is false.
		/// </summary>
		bool m_init = false;

		void Start()
		{
			if (m_SoftMaskMaterial != null)
			{
				ApplyMaterial(m_SoftMaskMaterial);
			}
		}

		public void Destroy()
		{
			if (m_mat != null)
			{
				GameObject.Destroy(m_mat);
				m_mat = null;
			}
			m_init = false;
		}

		void OnDestory()
		{
			if (m_mat != null)
			{
				GameObject.Destroy(m_mat);
				m_mat = null;
				m_image.material = null;
			}
			m_init = false;
		}

		public void ApplyMaterial(Material softMaskMaterial)
		{
			m_myRect = GetComponent<RectTransform>();
			m_image = GetComponent<Image>();

			// Each masked graphic gets its own material copy, so the per-object values written in
			// SetMask stay separate.
			if (m_image)
			{
				//マスクを適用したいImage
				m_image.material = m_mat = new Material(softMaskMaterial);
			}


			if (GetComponent<Text>())
			{
				//マスクを適用したいText
				m_isText = true;
				GetComponent<Text>().material = m_mat = new Material(softMaskMaterial);
				GetCanvas();

				//Textのmaskを無効にするScriptをあてる
				if (transform.parent.GetComponent<Mask>() == null)
				{
					// Adds a Mask to the parent when one is missing. In either case the parent's
					// Mask ends up disabled.
					transform.parent.gameObject.AddComponent<Mask>();
				}
				transform.parent.GetComponent<Mask>().enabled = false;
			}

			// Without a mask image Init is not called, so SetMask stays inactive until Init is
			// called directly.
			if (m_maskImage != null)
			{
				Init(m_maskImage);
			}
		}

		/// <summary>
		/// キャンバスを取得する
		/// </summary>
		void GetCanvas()
		{
			var findTransform = transform;
			// Climbs at most 100 levels from this object and stops at the first Canvas found. An
			// already assigned m_canvas skips the search.
			for (int loop = 100, i = 0; m_canvas == null && i < loop; i++)
			{
				m_canvas = findTransform.gameObject.GetComponent<Canvas>();

				if (m_canvas == null)
				{
					findTransform = GetParentTransform(findTransform);
				}
			}
		}

		/// <summary>
		/// 一つ上の親の階層のTransform
		/// </summary>
		/// <returns>The parent transform.</returns>
		/// <param name="t">T.</param>
		Transform GetParentTransform(Transform t)
		{
			return t.parent;
		}

		/// <summary>
		/// マスク画像のセット.
		/// </summary>
		public void Init(Image img)
		{
			m_maskImage = img;
			m_maskArea = img.GetComponent<RectTransform>();
			m_init = true;
		}

		void LateUpdate()
		{
			SetMask();
		}

		/// <summary>
		/// マスク画像の情報をShaderに受け渡します.
		/// </summary>
		void SetMask()
		{
			if (!m_init)
			{
				return;
			}
			m_maskRect = m_maskArea.rect;
			m_contentRect = m_myRect.rect;

			// For overlay canvases, Text uses the mask's canvas-local position and rect size. For
			// other modes it uses the world position and the span from world corner 0 to corner 2.
			// Either way the bounds are offset by half the size each way plus this rect's pivot.
			if (m_isText)
			{
				//子供Text用のマスク位置計算
				if (m_canvas.renderMode == RenderMode.ScreenSpaceOverlay)
				{
					m_p = m_canvas.transform.InverseTransformPoint(m_maskArea.transform.position);
					m_siz = new Vector2(m_maskRect.width, m_maskRect.height);
				}
				else
				{
					Vector3[] v = new Vector3[4];
					m_maskArea.GetWorldCorners(v);
					m_siz = v[2] - v[0];
					m_p = m_maskArea.transform.position;
				}

				m_min = m_p - new Vector2(m_siz.x, m_siz.y) * 0.5f + m_myRect.pivot;
				m_max = m_p + new Vector2(m_siz.x, m_siz.y) * 0.5f + m_myRect.pivot;
			}
			else
			{
				//親のマスク用位置計算
				m_center = m_myRect.transform.InverseTransformPoint(m_maskArea.transform.position);

				// Ratio of mask size to content size: a 100x50 mask over a 200x100 image gives
				// (0.5, 0.5).
				m_alphaUV = new Vector2(m_maskRect.width / m_contentRect.width, m_maskRect.height / m_contentRect.height);

				m_min = m_center;
				m_max = m_min;
				m_siz = new Vector2(m_maskRect.width, m_maskRect.height) * 0.5f;
				m_min -= m_siz;
				m_max += m_siz;
				// Local coordinates are divided by the content size and shifted by 0.5. With that
				// 100x50 mask centred on the 200x100 image, min (-50, -25) becomes (0.25, 0.25)
				// and max becomes (0.75, 0.75).
				m_min = new Vector2(m_min.x / m_contentRect.width, m_min.y / m_contentRect.height) + new Vector2(0.5f, 0.5f);
				m_max = new Vector2(m_max.x / m_contentRect.width, m_max.y / m_contentRect.height) + new Vector2(0.5f, 0.5f);

				//Spriteシート関係
				if (m_image.sprite != null)
				{
					// The sprite rect in pixels divided by texture size gives its normalised atlas
					// region: a 128x128 sprite at (256, 0) in a 1024 texture yields (0.25, 0,
					// 0.125, 0.125). Without a sprite, the whole texture (0, 0, 1, 1) is used.
					m_atlasUV.x = m_image.sprite.rect.x / m_image.mainTexture.width;
					m_atlasUV.y = m_image.sprite.rect.y / m_image.mainTexture.height;
					m_atlasUV.z = m_image.sprite.rect.width / m_image.mainTexture.width;
					m_atlasUV.w = m_image.sprite.rect.height / m_image.mainTexture.height;
				}
				else
				{
					m_atlasUV.x = 0;
					m_atlasUV.y = 0;
					m_atlasUV.z = 1;
					m_atlasUV.w = 1;
				}
			}

			//マスク画像Spriteシート関係
			m_maskAtlasUV.x = maskSprite.rect.x / maskSprite.texture.width;
			// Applies the same normalisation to the mask sprite, which has to be non-null once
			// Init has run.
			m_maskAtlasUV.y = maskSprite.rect.y / maskSprite.texture.height;
			m_maskAtlasUV.z = maskSprite.rect.width / maskSprite.texture.width;
			m_maskAtlasUV.w = maskSprite.rect.height / maskSprite.texture.height;


			m_mat.SetVector("_Min", m_min);
			m_mat.SetVector("_Max", m_max);
			m_mat.SetTexture("_AlphaMask", maskSprite.texture);

			// AlphaUV and AtlasUV are computed only on the Image branch. Text materials receive
			// just the bounds, mask texture, mask atlas region and cut-off.
			if (!m_isText)
			{
				m_mat.SetVector("_AlphaUV", m_alphaUV);
				m_mat.SetVector("_AtlasUV", m_atlasUV);//Spriteシート関係
			}
			m_mat.SetVector("_MaskAtlasUV", m_maskAtlasUV);//Spriteシート関係

			m_mat.SetFloat("_CutOff", m_cutOff);
		}
	}
}

/*
 * Moving UI image that sizes itself from its sprite, a constant or its parent rect, then moves
 * along X and Y by two tweens and destroys itself when the X tween completes. The setters only
 * store values into the serialized fields; nothing is applied until Play, which runs
 * ApplyBeforePlay to set the sprite and size and then starts both tweens with the same duration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    /// UIパーティクル.
    /// </summary>
    public class UIParticle : MonoBehaviour
    {
		/// <summary>
		/// Chooses how ApplyBeforePlay sizes the image: the content size fitter's preferred size,
		/// m_X and m_Y, or the parent rect; Error leaves the size alone.
		/// </summary>
		[Serializable]
		public enum eImageAxisDefaultSizeType
		{
			Error,
			SpriteSize,
			Constant,
			ParentSize,
		}

		[Serializable]
		public class UIParticleActionInformation
		{
			[SerializeField]
			public iTweenMoveToWrapper m_Tween;

			[SerializeField]
			public float m_Move;
			[SerializeField]
			public iTween.LoopType m_LoopType;
			[SerializeField]
			public iTween.EaseType m_EaseType = iTween.EaseType.linear;
		}

		[Serializable]
		public class ImageAxisDefaultSizeInformation
		{
			[SerializeField]
			public RectTransform m_ParentRectTransform;
			[SerializeField]
			public Sprite m_Sprite;
			[SerializeField]
			public ImageAxisDefaultSizeInformationValue m_Value;
		}
		[Serializable]
		public class ImageAxisDefaultSizeInformationValue
		{
			[SerializeField]
			public float m_X;
			[SerializeField]
			public float m_Y;
			[SerializeField]
			public eImageAxisDefaultSizeType m_ImageDefaultSizeType = eImageAxisDefaultSizeType.SpriteSize;
		}

		[SerializeField, Tooltip("表示画像.")]
		private Image m_Image;

		[SerializeField, Tooltip("自動レイアウトコンポーネント")]
		private ContentSizeFitter m_SizeFitter;

		[SerializeField]
		private float m_ActionTime;

		[SerializeField]
		private UIParticleActionInformation m_MoveX;
		[SerializeField]
		private UIParticleActionInformation m_MoveY;

		[SerializeField]
		private ImageAxisDefaultSizeInformation m_ImageDefaultSizeInformation;

		/// <summary>
		/// Drops sprite and settings references when the particle is destroyed, including the
		/// image's sprite.
		/// </summary>
		private void OnDestroy()
		{
			m_ImageDefaultSizeInformation.m_Value = null;
			m_ImageDefaultSizeInformation.m_Sprite = null;
			m_ImageDefaultSizeInformation = null;

			m_MoveX = null;
			m_MoveY = null;

			m_Image.sprite = null;
		}

		/// <summary>
		/// Replaces the whole information object, so a sprite or parent set earlier is dropped if
		/// the new one lacks them.
		/// </summary>
		public void SetImageDefaultSizeInformation(ImageAxisDefaultSizeInformation imageDefaultSizeInformation)
		{
			m_ImageDefaultSizeInformation = imageDefaultSizeInformation;
		}

		/// <summary>
		/// Reuses the current size information when there is one, otherwise creates one with no
		/// sprite or parent, and replaces only its value.
		/// </summary>
		public void SetImageDefaultSizeInformationValue(ImageAxisDefaultSizeInformationValue imageDefaultSizeInformationValue)
		{
			ImageAxisDefaultSizeInformation imageAxisDefaultSizeInformation = m_ImageDefaultSizeInformation;

			if (imageAxisDefaultSizeInformation == null)
			{
				imageAxisDefaultSizeInformation = new ImageAxisDefaultSizeInformation();
			}

			imageAxisDefaultSizeInformation.m_Value = imageDefaultSizeInformationValue;

			SetImageDefaultSizeInformation(imageAxisDefaultSizeInformation);
		}

		public void SetSprite(Sprite sprite)
		{
			ImageAxisDefaultSizeInformation imageAxisDefaultSizeInformation = m_ImageDefaultSizeInformation;

			if (imageAxisDefaultSizeInformation == null)
			{
				imageAxisDefaultSizeInformation = new ImageAxisDefaultSizeInformation();
			}

			imageAxisDefaultSizeInformation.m_Sprite = sprite;

			SetImageDefaultSizeInformation(imageAxisDefaultSizeInformation);
		}

		public void SetDefaultImageSizeType(eImageAxisDefaultSizeType defaultSizeType)
		{
			// The existing value object is changed in place, so the change also reaches any other
			// holder of it; a new one starts from SpriteSize and zero sizes.
			ImageAxisDefaultSizeInformationValue imageAxisDefaultSizeInformationValue = null;

			if (m_ImageDefaultSizeInformation != null && m_ImageDefaultSizeInformation.m_Value != null)
			{
				imageAxisDefaultSizeInformationValue = m_ImageDefaultSizeInformation.m_Value;
			}

			if (imageAxisDefaultSizeInformationValue == null)
			{
				imageAxisDefaultSizeInformationValue = new ImageAxisDefaultSizeInformationValue();
			}

			imageAxisDefaultSizeInformationValue.m_ImageDefaultSizeType = defaultSizeType;

			SetImageDefaultSizeInformationValue(imageAxisDefaultSizeInformationValue);
		}

		/// <summary>
		/// Like SetDefaultImageSizeType but writes m_X and m_Y, which take effect only in Constant
		/// mode.
		/// </summary>
		public void SetDefaultImageSize(float x, float y)
		{
			ImageAxisDefaultSizeInformationValue imageAxisDefaultSizeInformationValue = null;

			if (m_ImageDefaultSizeInformation != null && m_ImageDefaultSizeInformation.m_Value != null)
			{
				imageAxisDefaultSizeInformationValue = m_ImageDefaultSizeInformation.m_Value;
			}

			if (imageAxisDefaultSizeInformationValue == null)
			{
				imageAxisDefaultSizeInformationValue = new ImageAxisDefaultSizeInformationValue();
			}

			imageAxisDefaultSizeInformationValue.m_X = x;
			imageAxisDefaultSizeInformationValue.m_Y = y;

			SetImageDefaultSizeInformationValue(imageAxisDefaultSizeInformationValue);
		}

		public void SetActionTime( float actionTime)
		{
			m_ActionTime = actionTime;
		}

		/// <summary>
		/// The move setters write into the serialized m_MoveX and m_MoveY instances.
		/// </summary>
		public void SetMoveX(float move)
		{
			m_MoveX.m_Move = move;
		}

		public void SetMoveY(float move)
		{
			m_MoveY.m_Move = move;
		}

		public void SetMoveEaseTypeX(iTween.EaseType easeType)
		{
			m_MoveX.m_EaseType = easeType;
		}

		public void SetMoveEaseTypeY(iTween.EaseType easeType)
		{
			m_MoveY.m_EaseType = easeType;
		}

		public void SetMoveLoopTypeX(iTween.LoopType loopType)
		{
			m_MoveX.m_LoopType = loopType;
		}

		public void SetMoveLoopTypeY(iTween.LoopType loopType)
		{
			m_MoveY.m_LoopType = loopType;
		}

		public void Play()
		{
			ApplyBeforePlay();
			// Both tweens run in local space for m_ActionTime seconds; only the X tween's
			// completion destroys the particle, while the Y tween's callback does nothing.
			m_MoveX.m_Tween.Play(new iTweenWrapperPlayArgument(m_MoveX.m_Tween.gameObject)
			{
				isLocal = true,
				time = m_ActionTime,
				easeType = m_MoveX.m_EaseType,
				loopType = m_MoveX.m_LoopType,
				oncompletecallback = (object obj) =>
				{
					Destroy(this.gameObject);
				},
			}.AddXParameter(m_MoveX.m_Move));
			m_MoveY.m_Tween.Play(new iTweenWrapperPlayArgument(m_MoveY.m_Tween.gameObject)
			{
				isLocal = true,
				time = m_ActionTime,
				easeType = m_MoveY.m_EaseType,
				loopType = m_MoveY.m_LoopType,
				oncompletecallback = (object obj) =>
				{
				},
			}.AddYParameter(m_MoveY.m_Move));
		}

		private void ApplyBeforePlay()
		{
			// Without size information or an image nothing is applied, not even the sprite.
			if (m_ImageDefaultSizeInformation == null)
			{
				return;
			}

			if (m_Image == null)
			{
				return;
			}

			m_Image.sprite = m_ImageDefaultSizeInformation.m_Sprite;

			var defaultSizeInformationValue = m_ImageDefaultSizeInformation.m_Value;

			// A sprite with no value object is shown but its size is left unchanged.
			if (defaultSizeInformationValue == null)
			{
				return;
			}
			
			switch (defaultSizeInformationValue.m_ImageDefaultSizeType)
			{
				case eImageAxisDefaultSizeType.Error:
					break;
				case eImageAxisDefaultSizeType.SpriteSize:
					// Both fitter axes use the preferred size, which for an Image comes from its
					// sprite.
					SetSizeFitterFitMode(eAxis.Vertical, ContentSizeFitter.FitMode.PreferredSize);
					SetSizeFitterFitMode(eAxis.Horizontal, ContentSizeFitter.FitMode.PreferredSize);
					break;
				case eImageAxisDefaultSizeType.Constant:
					SetImageAxisDefaultSizeConstant(eAxis.Vertical, defaultSizeInformationValue.m_Y);
					SetImageAxisDefaultSizeConstant(eAxis.Horizontal, defaultSizeInformationValue.m_X);
					break;
				case eImageAxisDefaultSizeType.ParentSize:
					// Without a parent rect neither axis changes; the emitter passes its own
					// RectTransform, so emitted particles take the emitter's size.
					if( m_ImageDefaultSizeInformation.m_ParentRectTransform == null)
					{
						break;
					}

					SetImageAxisDefaultSizeConstant(eAxis.Vertical,m_ImageDefaultSizeInformation.m_ParentRectTransform.rect.height);
					SetImageAxisDefaultSizeConstant(eAxis.Horizontal,m_ImageDefaultSizeInformation.m_ParentRectTransform.rect.width);
					break;
			}
		}

		private void SetImageAxisDefaultSizeConstant(eAxis axis, float value)
		{
			// The fitter axis is freed first, otherwise it would keep driving that axis and
			// overwrite the size written next.
			SetSizeFitterFitMode(axis, ContentSizeFitter.FitMode.Unconstrained);

			SetImageSize(axis, value);
		}

		private void SetSizeFitterActive(bool active)
		{
			if (m_SizeFitter == null)
			{
				return;
			}

			m_SizeFitter.enabled = active;
		}

		private void SetSizeFitterFitMode(eAxis axis, ContentSizeFitter.FitMode fitMode)
		{
			if (m_SizeFitter == null)
			{
				return;
			}

			switch (axis)
			{
				case eAxis.Error:
					break;
				case eAxis.Vertical:
					m_SizeFitter.verticalFit = fitMode;
					break;
				case eAxis.Horizontal:
					m_SizeFitter.horizontalFit = fitMode;
					break;
			}
		}

		private void SetImageSize(eAxis axis, float value)
		{
			if( m_Image == null)
			{
				return;
			}

			if(m_Image.rectTransform == null)
			{
				return;
			}

			// Changes one component of sizeDelta: a delta of (100, 50) set on Vertical to 80
			// becomes (100, 80).
			switch (axis)
			{
				case eAxis.Error:
					break;
				case eAxis.Vertical:
					m_Image.rectTransform.sizeDelta = new Vector2(m_Image.rectTransform.sizeDelta.x, value);
					break;
				case eAxis.Horizontal:
					m_Image.rectTransform.sizeDelta = new Vector2(value, m_Image.rectTransform.sizeDelta.y);
					break;
			}
		}
	}
}

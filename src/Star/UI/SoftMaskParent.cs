/*
 * Makes this object's Image a soft mask for its descendants. On Start it adds or reuses a SoftMask
 * on each child Image and each active child Text, points that SoftMask at this Image, and applies
 * the image or text material. RemoveChild takes a SoftMask off a child and clears its Image
 * material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Image))]
	public class SoftMaskParent : MonoBehaviour
	{
		[SerializeField]
		Material m_SoftMaskMaterial;
		[SerializeField]
		Material m_SoftMaskMaterialText;
		Image m_Image;

		void Start()
		{
			ApplyAllChildren();
		}

		/// <summary>
		/// すべての子供にマスクプロパティを追加する
		/// </summary>
		public void ApplyAllChildren()
		{
			if (m_Image == null)
			{
				m_Image = GetComponent<Image>();
			}

			if (m_Image == null)
			{
				return;
			}

			Image[] images = GetComponentsInChildren<Image>(true);
			// Index 0 is skipped because GetComponentsInChildren lists this object's own Image,
			// the mask itself, first. Inactive images are included here, while the texts below are
			// collected only when active.
			for (int i = 1; i < images.Length; i++)
			{
				AddChild(images[i]);
			}

			Text[] texts = GetComponentsInChildren<Text>();
			for (int i = 0; i < texts.Length; i++)
			{
				AddChild(texts[i]);
			}
		}


		/// <summary>
		/// マスクが適応されていない子供にマスクプロパティをつける
		/// </summary>
		/// <param name="child"> マスクを適用する物 </param>
		public void AddChild(Image child)
		{
			// Reusing an existing SoftMask stops repeated calls from stacking components, though
			// each call still creates a fresh material copy.
			SoftMask _SoftMask = child.GetComponent<SoftMask>();
			if (_SoftMask == null)
			{
				_SoftMask = child.gameObject.AddComponent<SoftMask>();
			}
			_SoftMask.m_maskImage = m_Image;

			_SoftMask.ApplyMaterial(m_SoftMaskMaterial);
		}

		public void AddChild(Text child)
		{
			SoftMask _SoftMask = child.GetComponent<SoftMask>();
			if (_SoftMask == null)
			{
				_SoftMask = child.gameObject.AddComponent<SoftMask>();
			}
			_SoftMask.m_maskImage = m_Image;
			_SoftMask.ApplyMaterial(m_SoftMaskMaterialText);
		}

		/// <summary>
		/// 指定した子供から、マスクを消す
		/// </summary>
		/// <param name="removeChild"> マスクを剥がしたい物 </param>
		public void RemoveChild(SoftMask removeChild)
		{
			// The Image is fetched before the component is removed, so its material can be reset
			// afterwards.
			var graph = removeChild.GetComponent<Image>();
			removeChild.RemoveComponent<SoftMask>();
			graph.material = null;
		}

	}
}

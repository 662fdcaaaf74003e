// Stand-in for Unity's UnityEngine.UI.Graphic: keeps its colour and material; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private Material m_Material;

		private Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			// Null until set; Unity gives its default UI material instead.
			get { return m_Material; }
			set { m_Material = value; }
		}

		public bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual Texture mainTexture
		{
			get { return null; }
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}
	}
}

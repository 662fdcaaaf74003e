// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps its settings and scroll position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField]
		private RectTransform m_Content;

		[SerializeField]
		private RectTransform m_Viewport;

		private Vector2 m_NormalizedPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public RectTransform viewport
		{
			get { return m_Viewport; }
			set { m_Viewport = value; }
		}

		public bool horizontal { get; set; } = true;

		public bool vertical { get; set; } = true;

		public MovementType movementType { get; set; } = MovementType.Elastic;

		public bool inertia { get; set; } = true;

		public Vector2 velocity { get; set; }

		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		/// <summary>
		/// Only stored; Unity moves the content to match and raises onValueChanged.
		/// </summary>
		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { m_NormalizedPosition.x = value; }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { m_NormalizedPosition.y = value; }
		}
	}
}

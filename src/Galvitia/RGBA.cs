/*
 * Wraps a Color in a serializable struct that converts implicitly to and from Color.
 */
using System;
using UnityEngine;

namespace Galvitia
{
	[Serializable]
	public struct RGBA
	{
		[SerializeField]
		public Color m_Value;

		public RGBA(Color value)
		{
			m_Value = value;
		}

		public static implicit operator RGBA(Color v)
		{
			return new RGBA(v);
		}

		public static implicit operator Color(RGBA v)
		{
			return v.m_Value;
		}
	}
}

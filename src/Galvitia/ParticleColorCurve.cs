/*
 * Serializable holder for a public array of colors.
 */
using UnityEngine;

namespace Galvitia
{
	[System.Serializable]
	public class ParticleColorCurve
	{
		public Color[] m_Color;
	}
}

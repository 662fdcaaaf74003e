using UnityEngine;

/// <summary>
/// Pairs a Unity clip with a Galvitia clip so both can play under one name.
/// </summary>
public class GalvitiaAnimClipHolder : MonoBehaviour
{
	public AnimationClip	m_UnityAnimClip;	// UnityのAnimationClip
	public MabHandler		m_GalvitiaAnimClip;	// MeigeのAnimationClip
}

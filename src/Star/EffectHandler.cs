/*
 * Controls one spawned effect. Setup caches the transform, finds the model handler and emitters
 * among the children, and builds an animation controller from every clip holder found. Play runs
 * Setup on first use, places the object, and restarts the first clip and all emitters. Update
 * drives a mesh color fade and a delayed mesh hide. For non-looping playback, Update also turns
 * the emitters off once the clip time reaches the longest clip length and ends playback when no
 * particle remains. Visibility and color presets can be applied by index.
 */
using UnityEngine;
using Galvitia;

namespace Star
{
	/// <summary>
	/// One effect instance: its model (MsbHandler), the clips played on it through
	/// GalvitiaAnimCtrl and its particle emitters; it plays until the clip ends and the
	/// particles are gone (a looping clip plays until stopped).
	/// </summary>
	public class EffectHandler : MonoBehaviour
	{
		[System.Serializable]
		public class ControllParam_Visible
		{
			public string[] m_VisibleObjectNames;	// 表示するメッシュ名(他は非表示)
		}

		[System.Serializable]
		public class ControllParam_Color
		{
			public Color m_Color = Color.white;		// メッシュの乗算色
		}

		public MsbHandler m_MsbHndl;
		public GalvitiaAnimCtrl m_GalvitiaAnimCtrl;
		public ControllParam_Visible[] m_ControllParam_Visible;
		public ControllParam_Color[] m_ControllParam_Color;

		/// <summary>
		/// Starts empty so emitter loops work before Setup has run.
		/// </summary>
		private GalvitiaParticleEmitter[] m_Emitters = new GalvitiaParticleEmitter[0];
		private bool m_IsPlaying;
		private WrapMode m_WrapMode;
		/// <summary>
		/// Seconds left before the meshes are hidden; a negative value means no hide is pending.
		/// </summary>
		private float m_DisableSec = -1.0f;

		private Color m_StartColor;
		private Color m_EndColor;
		private float m_MeshColorTime;
		/// <summary>
		/// Fade length and elapsed time; the fade factor is their ratio, clamped to 1.
		/// </summary>
		private float m_MeshColorTimer;
		private bool m_IsUpdateMeshColor;

		public string EffectID { get; set; }

		public Transform CacheTransform { get; private set; }

		public void Setup()
		{
			CacheTransform = transform;
			m_MsbHndl = GetComponentInChildren<MsbHandler>(true);
			m_Emitters = GetComponentsInChildren<GalvitiaParticleEmitter>(true);

			GalvitiaAnimClipHolder[] clips = GetComponentsInChildren<GalvitiaAnimClipHolder>(true);
			// The controller is added only when both a model and at least one clip exist. Without
			// it, animation calls are skipped and both GetMaxSec and GetPlayingSec return 0.
			if (m_MsbHndl != null && clips.Length > 0)
			{
				m_GalvitiaAnimCtrl = m_MsbHndl.gameObject.AddComponent<GalvitiaAnimCtrl>();
				m_GalvitiaAnimCtrl.Open();
				for (int i = 0; i < clips.Length; i++)
				{
					m_GalvitiaAnimCtrl.AddClip(m_MsbHndl, clips[i]);
				}
				m_GalvitiaAnimCtrl.Close();
			}
		}

		public void Play(Vector3 pos, Quaternion rot, Vector3 scale, Transform parent, bool isLocalPosition, WrapMode wrapMode, float animSpeed)
		{
			if (CacheTransform == null)
			{
				Setup();
			}
			// Passing false keeps the local values, and the pose is then written in parent space
			// or world space as requested.
			CacheTransform.SetParent(parent, false);
			if (isLocalPosition)
			{
				CacheTransform.localPosition = pos;
				CacheTransform.localRotation = rot;
			}
			else
			{
				CacheTransform.position = pos;
				CacheTransform.rotation = rot;
			}
			CacheTransform.localScale = scale;

			m_WrapMode = wrapMode;
			// Cancels any hide still pending from an earlier play.
			m_DisableSec = -1.0f;
			if (m_GalvitiaAnimCtrl != null)
			{
				m_GalvitiaAnimCtrl.SetAnimationPlaySpeed(animSpeed);
				// Always starts the first registered clip from time 0.
				m_GalvitiaAnimCtrl.Play(m_GalvitiaAnimCtrl.m_ReferenceAnimHandlerList[0].m_ClipName, 0.0f, wrapMode);
			}
			for (int i = 0; i < m_Emitters.Length; i++)
			{
				// Kill and then reactivate restarts every emitter from empty.
				m_Emitters[i].Kill();
				m_Emitters[i].isActive = true;
			}
			m_IsPlaying = true;
		}

		public bool IsPlaying()
		{
			return m_IsPlaying;
		}

		/// <summary>
		/// Longest clip length among the registered clips, or 0 without a controller; used as the
		/// end time of non-looping playback.
		/// </summary>
		public float GetMaxSec()
		{
			float sec = 0.0f;
			if (m_GalvitiaAnimCtrl != null)
			{
				for (int i = 0; i < m_GalvitiaAnimCtrl.m_ReferenceAnimHandlerList.Count; i++)
				{
					sec = Mathf.Max(sec, m_GalvitiaAnimCtrl.m_ReferenceAnimHandlerList[i].m_AnimationTime);
				}
			}
			return sec;
		}

		public float GetPlayingSec()
		{
			return m_GalvitiaAnimCtrl != null ? m_GalvitiaAnimCtrl.m_AnimationPlayTime : 0.0f;
		}

		void Update()
		{
			UpdateMeshColor();

			if (m_DisableSec >= 0.0f)
			{
				m_DisableSec -= Time.deltaTime;
				if (m_DisableSec < 0.0f)
				{
					SetMeshVisible(null);
				}
			}

			// Looping playback is never ended by this method.
			if (!m_IsPlaying || m_WrapMode == WrapMode.Loop)
			{
				return;
			}
			// クリップが終わったら放出を止め、粒子が消えたら終了
			if (GetPlayingSec() < GetMaxSec())
			{
				return;
			}
			bool isAlive = false;
			for (int i = 0; i < m_Emitters.Length; i++)
			{
				m_Emitters[i].isActive = false;
				// Playing continues while any emitter still has live particles; with no emitters
				// it ends at once.
				isAlive |= m_Emitters[i].isAlive;
			}
			m_IsPlaying = isAlive;
		}

		// 指定秒後にパーティクル以外(メッシュ)を非表示にする
		public void DisableOtherThanParticles(float sec)
		{
			m_DisableSec = sec;
			// Zero or negative hides the meshes immediately instead of counting down.
			if (sec <= 0.0f)
			{
				m_DisableSec = -1.0f;
				SetMeshVisible(null);
			}
		}

		// names が null なら全メッシュ非表示、それ以外は names にあるものだけ表示
		private void SetMeshVisible(string[] names)
		{
			if (m_MsbHndl == null)
			{
				return;
			}
			for (int i = 0; i < m_MsbHndl.GetMsbObjectHandlerNum(); i++)
			{
				MsbObjectHandler hndl = m_MsbHndl.GetMsbObjectHandler(i);
				// A mesh is visible only when its name appears in names; null hides every mesh.
				hndl.GetWork().m_bVisibility = names != null && System.Array.IndexOf(names, hndl.m_Name) >= 0;
			}
		}

		public void ApplyControllParam_Visible(int idx)
		{
			// Indices at or past the end of the array are ignored.
			if (m_ControllParam_Visible != null && idx < m_ControllParam_Visible.Length)
			{
				SetMeshVisible(m_ControllParam_Visible[idx].m_VisibleObjectNames);
			}
		}

		public void ApplyControllParam_Color(int idx)
		{
			if (m_ControllParam_Color != null && idx < m_ControllParam_Color.Length)
			{
				SetMeshColor(m_ControllParam_Color[idx].m_Color);
			}
		}

		public void SetLayer(int layer, bool isChildren)
		{
			SetLayer(transform, layer, isChildren);
		}

		private static void SetLayer(Transform t, int layer, bool isChildren)
		{
			t.gameObject.layer = layer;
			if (isChildren)
			{
				for (int i = 0; i < t.childCount; i++)
				{
					SetLayer(t.GetChild(i), layer, true);
				}
			}
		}

		public void SetScale(float scale)
		{
			// Needs Setup or Play to have run first, since CacheTransform is set there.
			CacheTransform.localScale = Vector3.one * scale;
		}

		public void ChangeMeshColor(Color startColor, Color endColor, float sec)
		{
			m_StartColor = startColor;
			m_EndColor = endColor;
			m_MeshColorTime = sec;
			m_MeshColorTimer = 0.0f;
			// A zero or negative duration applies the end color at once and starts no fade.
			SetMeshColor(sec <= 0.0f ? endColor : startColor);
			m_IsUpdateMeshColor = sec > 0.0f;
		}

		public void ResetMeshColor()
		{
			m_IsUpdateMeshColor = false;
			SetMeshColor(Color.white);
		}

		private void UpdateMeshColor()
		{
			if (!m_IsUpdateMeshColor)
			{
				return;
			}
			m_MeshColorTimer += Time.deltaTime;
			// For a 0.5 s fade, after 0.25 s t is 0.5, halfway between the colors. t is clamped to
			// 1, and the fade stops once it reaches 1.
			float t = Mathf.Min(m_MeshColorTimer / m_MeshColorTime, 1.0f);
			SetMeshColor(Color.Lerp(m_StartColor, m_EndColor, t));
			m_IsUpdateMeshColor = t < 1.0f;
		}

		// RGBのみ変える(αは各メッシュのまま)
		private void SetMeshColor(Color color)
		{
			if (m_MsbHndl == null)
			{
				return;
			}
			for (int i = 0; i < m_MsbHndl.GetMsbObjectHandlerNum(); i++)
			{
				MsbObjectHandler.MsbObjectParam param = m_MsbHndl.GetMsbObjectHandler(i).GetWork();
				if (param != null)
				{
					param.m_MeshColor = new Color(color.r, color.g, color.b, param.m_MeshColor.a);
				}
			}
		}
	}
}

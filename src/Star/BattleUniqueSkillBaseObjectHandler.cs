/*
 * Drives a skill cutscene model. Setup finds the animated model under this object, registers its
 * clip and a timeline-cue callback, and groups locator-tagged meshes, emitters and renderers. It
 * then parents the owner and both character lists under the model root. Play restarts the clip.
 * Each cue reaches OnGalvitiaAnimEvent, which dispatches on its first integer to handlers that
 * place characters on locator transforms, show or hide them, tint meshes, fade the screen, and
 * toggle weapons and shadows. Handlers record occupants in a per-locator status table that Update
 * reads every frame. Setup must run before Play, AttachCamera or any cue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	public class BattleUniqueSkillBaseObjectHandler : MonoBehaviour
	{
		/// <summary>
		/// Values 0 to 5 are also indexes into the per-locator emitter and mesh arrays and keys of
		/// the status dictionary; Num (6) sizes those arrays, and None falls through GetLocator to
		/// null.
		/// </summary>
		public enum eLocatorType
		{
			None = -1,

			LOC_TGT_0,
			LOC_TGT_1,
			LOC_TGT_2,
			LOC_MY_0,
			LOC_MY_1,
			LOC_MY_2,

			Num,
		}

		/// <summary>
		/// Names of direct children of the base transform that GetLocator looks up; characters are
		/// reparented onto these.
		/// </summary>
		private const string LOCATOR_TGT_0 = "loc_TGT_0";
		private const string LOCATOR_TGT_1 = "loc_TGT_1";
		private const string LOCATOR_TGT_2 = "loc_TGT_2";
		private const string LOCATOR_MY_0 = "loc_MY_0";
		private const string LOCATOR_MY_1 = "loc_MY_1";
		private const string LOCATOR_MY_2 = "loc_MY_2";
		/// <summary>
		/// Substrings matched against mesh and emitter names in Setup; the entry at index i belongs
		/// to eLocatorType i, so this order must follow the enum.
		/// </summary>
		private readonly string[] ASSOCIATED_LOCATOR_MESH_NAMES =
		{
			"_loc_TGT_0_", "_loc_TGT_1_", "_loc_TGT_2_", "_loc_MY_0_", "_loc_MY_1_", "_loc_MY_2_",
		};

		/// <summary>
		/// Clip key handed to the animation controller by Play.
		/// </summary>
		private const string PLAY_KEY = "Take 001";

		/// <summary>
		/// Blend time in seconds passed to RequestIdleMode whenever a handler shows a character on
		/// a locator.
		/// </summary>
		private const float IDLE_BLEND_SEC = 0.3f;

		/// <summary>
		/// Clip planes that AttachCamera writes onto the camera it attaches.
		/// </summary>
		private const float NEAR_CLIP = 0.1f;
		private const float FAR_CLIP = 200.0f;

		/// <summary>
		/// Cue codes carried in the first integer parameter of a timeline event; the remaining
		/// parameters mean different things per cue, as unpacked in OnGalvitiaAnimEvent.
		/// </summary>
		public enum eAnimEvent
		{
			FadeIn = 101,
			FadeOut = 102,

			TgtSingle_OnOff = 110,
			TgtAll_OnOff = 111,
			Tgt_OnOff = 112,

			MySingle_OnOff = 120,
			MyAll_OnOff = 121,
			My_OnOff = 122,

			DamageAnim = 130,

			WeaponVisible = 140,

			MeshColor_TgtSingle_Change = 150,
			MeshColor_TgtSingle_Revert = 151,
			MeshColor_TgtAll_Change = 152,
			MeshColor_TgtAll_Revert = 153,

			MeshColor_MySingle_Change = 160,
			MeshColor_MySingle_Revert = 161,
			MeshColor_MyAll_Change = 162,
			MeshColor_MyAll_Revert = 163,

			MeshColor_Self_Change = 170,
			MeshColor_Self_Revert = 171,

			ShadowVisible_Owner = 180,
			ShadowVisible_TgtAll = 181,
			ShadowVisible_MyAll = 182,
		}

		/// <summary>
		/// Root of the animated model, found by Setup; it stays null if the derived path finds
		/// nothing, and every locator lookup searches its children.
		/// </summary>
		private Transform m_BaseTransform = null;

		private Animation m_Anim = null;
		private GalvitiaAnimCtrl m_GalvitiaAnimCtrl = null;
		private GalvitiaAnimEventNotifier m_GalvitiaAnimEvNotify = null;

		/// <summary>
		/// Model handler taken from the base object; AttachCamera, DetachCamera and Play return
		/// early while it is null.
		/// </summary>
		private MsbHandler m_MsbHndl = null;
		public MsbHandler MsbHndl
		{
			get
			{
				return m_MsbHndl;
			}
		}

		/// <summary>
		/// Character using the skill; the My cues treat it apart from the rest of its side, and
		/// they never toggle its renderers.
		/// </summary>
		private CharacterHandler m_Owner = null;

		/// <summary>
		/// One status per locator, all six added off and empty by Setup; each records whether the
		/// locator is on and which character sits there, and the damage cue reads the occupant
		/// back.
		/// </summary>
		private Dictionary<eLocatorType, LocatorStatus> m_CharaHndlsInLocator = new Dictionary<eLocatorType, LocatorStatus>();
		private List<CharacterHandler> m_TgtCharaHndls = null;
		/// <summary>
		/// Character the TgtSingle cues act on; when it is null those handlers return at once.
		/// </summary>
		private CharacterHandler m_TgtSingleCharaHndl = null;

		private List<CharacterHandler> m_MyCharaHndls = null;
		/// <summary>
		/// Character the MySingle cues act on; when it is null those handlers return at once.
		/// </summary>
		private CharacterHandler m_MySingleCharaHndl = null;

		/// <summary>
		/// Per-locator lists, indexed by eLocatorType, of meshes and emitters whose names carry
		/// that locator's tag; UpdateVisiblity kills or hides them while their locator is off.
		/// </summary>
		private List<MsbObjectHandler>[] m_AssociatedLocatorObjs = null;
		private List<Galvitia.GalvitiaParticleEmitter>[] m_AssociatedEmmiters = null;

		public void Setup(
			string resourceName,
			GalvitiaAnimClipHolder galvitiaAnimClipHolder,
			CharacterHandler owner,
			List<CharacterHandler> tgtCharaHndls, CharacterHandler tgtSingleCharaHndl,
			List<CharacterHandler> myCharaHndls, CharacterHandler mySingleCharaHndl)
		{
			// When nothing is found at the derived path, Setup returns with every field unset, and
			// the null guards make Play, Pause, the camera calls and Update do nothing.
			string path = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(resourceName, false);
			m_BaseTransform = this.transform.Find(path);

			if (m_BaseTransform == null) return;

			// Animation.
			m_Anim = m_BaseTransform.gameObject.GetComponent<Animation>();
			// AlwaysAnimate keeps the clip advancing even when the model is off screen, so cues
			// keep firing on time.
			m_Anim.cullingType = AnimationCullingType.AlwaysAnimate;

			// GalvitiaAnimCtrl.
			m_GalvitiaAnimCtrl = m_BaseTransform.gameObject.AddComponent<GalvitiaAnimCtrl>();
			m_MsbHndl = m_BaseTransform.gameObject.GetComponent<MsbHandler>();

			// The clip is registered between Open and Close on the controller.
			m_GalvitiaAnimCtrl.Open();
			m_GalvitiaAnimCtrl.AddClip(m_MsbHndl, galvitiaAnimClipHolder);
			m_GalvitiaAnimCtrl.Close();

			// MeigAnimEvent
			m_GalvitiaAnimEvNotify = m_BaseTransform.gameObject.GetComponent<GalvitiaAnimEventNotifier>();
			// The notifier is optional; without it no timeline cue ever reaches OnGalvitiaAnimEvent.
			if (m_GalvitiaAnimEvNotify != null)
				m_GalvitiaAnimEvNotify.AddNotify(OnGalvitiaAnimEvent);

			// Locator.
			for (int i = 0; i < (int)eLocatorType.Num; ++i)
			{
				// The status objects are references held by the dictionary, so SetLocatorStatus
				// changes them in place rather than replacing entries.
				LocatorStatus status = new LocatorStatus();
				status.m_IsOn = false;
				status.m_CharaHndl = null;

				m_CharaHndlsInLocator.Add((eLocatorType)i, status);
			}

			m_AssociatedLocatorObjs = new List<MsbObjectHandler>[(int)eLocatorType.Num];
			m_AssociatedEmmiters = new List<Galvitia.GalvitiaParticleEmitter>[(int)eLocatorType.Num];
			// Every mesh and emitter is tested against each tag in turn; a name containing two
			// tags lands in both lists, and a name with no tag is never managed by
			// UpdateVisiblity.
			for (int i = 0; i < ASSOCIATED_LOCATOR_MESH_NAMES.Length; ++i)
			{
				m_AssociatedLocatorObjs[i] = new List<MsbObjectHandler>();
				m_AssociatedEmmiters[i] = new List<Galvitia.GalvitiaParticleEmitter>();

				int objNum = m_MsbHndl.GetMsbObjectHandlerNum();
				for (int j = 0; j < objNum; ++j)
				{
					MsbObjectHandler objHndl = m_MsbHndl.GetMsbObjectHandler(j);
					if (objHndl == null) continue;

					if (objHndl.m_Name.Contains(ASSOCIATED_LOCATOR_MESH_NAMES[i]))
					{
						m_AssociatedLocatorObjs[i].Add(objHndl);
					}
				}

				int emitterNum = m_MsbHndl.GetParticleEmitterNum();
				for (int j = 0; j < emitterNum; ++j)
				{
					Galvitia.GalvitiaParticleEmitter emitter = m_MsbHndl.GetParticleEmitter(j);
					if (emitter == null) continue;

					if (emitter.name.Contains(ASSOCIATED_LOCATOR_MESH_NAMES[i]))
					{
						m_AssociatedEmmiters[i].Add(emitter);
					}
				}
			}

			// Renderer.
			m_RenderCache = new List<Renderer>();

			Transform[] allTransforms = this.gameObject.GetComponentsInChildren<Transform>();
			m_CharaRenderCache = new List<CharaRender>();
			// Builds up to three character slots, one per transform whose name starts with
			// "eff_body_N_root" for N from 1 to 3; a slot with no match is stored as null, so
			// indexes 0 to 2 always map to N 1 to 3.
			for (int i = 1; i <= 3; ++i)
			{
				// eff_body_X_root
				string tagHeader = string.Format("eff_body_{0}_root", i);

				CharaRender render = null;
				for (int j = 0; j < allTransforms.Length; ++j)
				{
					// The header is exactly 15 characters, so testing the first 15 is a prefix
					// match: "eff_body_2_root_a" fills slot 2, and any name shorter than 15 never
					// matches.
					if (allTransforms[j].name.Length >= 15) 
					{
						string check = allTransforms[j].name.Substring(0, 15);
						if (check.Contains(tagHeader))
						{
							render = new CharaRender();
							render.m_Transform = allTransforms[j];
							render.m_RenderCache = new List<Renderer>();
							break;
						}
					}
				}
				m_CharaRenderCache.Add(render);
			}

			Renderer[] renderCache = m_MsbHndl.GetRendererCache();
			if (renderCache != null)
			{
				for (int j = 0; j < renderCache.Length; ++j)
				{
					Renderer renderer = renderCache[j];

					// A renderer whose first 11 characters are "eff_head_N_" or "eff_body_N_" goes
					// to slot N-1, but only if that slot exists; "eff_head_3_hair" with no
					// eff_body_3_root transform falls through to the general list.
					int charaRenderIndex = -1;
					for (int i = 1; i <= 3; ++i)
					{
						CharaRender charaRender = m_CharaRenderCache[i - 1];
						if (charaRender == null) continue;

						if (renderer.name.Length >= 11)
						{
							string checkHead = string.Format("eff_head_{0}_", i);
							string checkBody = string.Format("eff_body_{0}_", i);
							string check = renderer.name.Substring(0, 11);
							if (check.Contains(checkHead) || check.Contains(checkBody))
							{
								charaRenderIndex = i - 1;
								break;
							}
						}
					}

					if (charaRenderIndex != -1)
					{
						m_CharaRenderCache[charaRenderIndex].m_RenderCache.Add(renderer);
					}
					else
					{
						m_RenderCache.Add(renderer);
					}
				}
			}

			// Everyone starts under the model root at zero local position; all targets start
			// hidden and, on the caster's side, only the owner stays visible until OnOff cues
			// place and show the rest. Both lists must be non-null here.
			m_Owner = owner;
			SetCharaParent(m_Owner, m_BaseTransform);
			m_TgtCharaHndls = tgtCharaHndls;
			for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
			{
				SetCharaParent(m_TgtCharaHndls[i], m_BaseTransform);
				m_TgtCharaHndls[i].SetEnableRender(false);
			}
			m_TgtSingleCharaHndl = tgtSingleCharaHndl;
			m_MyCharaHndls = myCharaHndls;
			for (int i = 0; i < m_MyCharaHndls.Count; ++i)
			{
				SetCharaParent(m_MyCharaHndls[i], m_BaseTransform);
				if (m_MyCharaHndls[i] != m_Owner)
				{
					m_MyCharaHndls[i].SetEnableRender(false);
				}
			}
			m_MySingleCharaHndl = mySingleCharaHndl;
		}

		/// <summary>
		/// Characters and camera are released first because DetachCamera returns early once
		/// m_MsbHndl is cleared at the end; clearing the notifier's callbacks stops further cues
		/// reaching this object.
		/// </summary>
		public void Destroy()
		{
			DetachAllCharas();
			DetachCamera();

			m_AssociatedLocatorObjs = null;
			m_AssociatedEmmiters = null;
			m_CharaHndlsInLocator.Clear();

			m_BaseTransform = null;

			m_GalvitiaAnimCtrl = null;
			if (m_GalvitiaAnimEvNotify != null)
			{
				m_GalvitiaAnimEvNotify.ClearNotify();
				m_GalvitiaAnimEvNotify = null;
			}

			m_MsbHndl = null;
		}

		/// <summary>
		/// Called by Unity each frame; before Setup the locator arrays are null, so UpdateVisiblity
		/// does nothing.
		/// </summary>
		public void Update()
		{
			// Locatorの状態によって、エミッターやメッシュのビジビリティを更新.
			UpdateVisiblity();
		}

		private const int CHECK_CHARA_MESH_NUM = 3;
		private List<CharaRender> m_CharaRenderCache = null;
		private List<Renderer> m_RenderCache = null;
		/// <summary>
		/// Both getters hand back the lists built in Setup, not copies, and return null before
		/// Setup runs.
		/// </summary>
		public List<CharaRender> GetCharaRenderCache()
		{
			return m_CharaRenderCache;
		}
		public List<Renderer> GetRenderCache()
		{
			return m_RenderCache;
		}

		/// <summary>
		/// Unparents with worldPositionStays false, so each character keeps its local position and
		/// scale values as world values at the scene root; the references are cleared, so a second
		/// call does nothing.
		/// </summary>
		public void DetachAllCharas()
		{
			if (m_Owner != null)
			{
				m_Owner.CacheTransform.SetParent(null, false);
				m_Owner = null;
			}

			if (m_TgtCharaHndls != null)
			{
				for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
				{
					m_TgtCharaHndls[i].CacheTransform.SetParent(null, false);
				}
				m_TgtCharaHndls = null;
			}

			if (m_MyCharaHndls != null)
			{
				for (int i = 0; i < m_MyCharaHndls.Count; ++i)
				{
					m_MyCharaHndls[i].CacheTransform.SetParent(null, false);
				}
				m_MyCharaHndls = null;
			}
		}

		/// <summary>
		/// Returns the direct child of the base transform for the locator, or null for None, Num or
		/// any other value and when the model has no child of that name; the base transform must
		/// have been found by Setup.
		/// </summary>
		public Transform GetLocator(eLocatorType locatorType)
		{
			switch (locatorType)
			{
				case eLocatorType.LOC_TGT_0:
					return m_BaseTransform.Find(LOCATOR_TGT_0);

				case eLocatorType.LOC_TGT_1:
					return m_BaseTransform.Find(LOCATOR_TGT_1);

				case eLocatorType.LOC_TGT_2:
					return m_BaseTransform.Find(LOCATOR_TGT_2);

				case eLocatorType.LOC_MY_0:
					return m_BaseTransform.Find(LOCATOR_MY_0);

				case eLocatorType.LOC_MY_1:
					return m_BaseTransform.Find(LOCATOR_MY_1);

				case eLocatorType.LOC_MY_2:
					return m_BaseTransform.Find(LOCATOR_MY_2);

				default:
					return null;
			}
		}
		/// <summary>
		/// Both helpers index the dictionary directly, so the key must be one of the six real
		/// locators; None or Num raises KeyNotFoundException.
		/// </summary>
		private void SetLocatorStatus(eLocatorType locatorType, bool isOn, CharacterHandler charaHndl)
		{
			m_CharaHndlsInLocator[locatorType].m_IsOn		= isOn;
			m_CharaHndlsInLocator[locatorType].m_CharaHndl	= charaHndl;
		}
		private bool IsLocatorStatus(eLocatorType locatorType)
		{
			return m_CharaHndlsInLocator[locatorType].m_IsOn;
		}

		/// <summary>
		/// The camera goes into slot 0 of the model handler, and its clip planes are overwritten
		/// with 0.1 and 200.
		/// </summary>
		public void AttachCamera(Camera camera)
		{
			if (m_MsbHndl == null) return;

			m_MsbHndl.AttachCamera(0, camera);

			camera.nearClipPlane = NEAR_CLIP;
			camera.farClipPlane = FAR_CLIP;
		}
		public void DetachCamera()
		{
			if (m_MsbHndl == null) return;

			m_MsbHndl.DetachCamera();
		}

		/// <summary>
		/// All emitters are killed before the clip restarts at time 0, so particles from an earlier
		/// run don't carry into the new one; ClampForever holds the last frame when the clip ends.
		/// </summary>
		public void Play()
		{
			if (m_MsbHndl == null) return;

			if (m_GalvitiaAnimCtrl == null) return;

			// Stop.
			int emitterNum = m_MsbHndl.GetParticleEmitterNum();
			for (int i = 0; i < emitterNum; ++i)
			{
				m_MsbHndl.GetParticleEmitter(i).Kill();
			}
			// Play.
			m_GalvitiaAnimCtrl.Play(PLAY_KEY, 0.0f, WrapMode.ClampForever);
		}
		public void Pause()
		{
			if (m_GalvitiaAnimCtrl == null) return;

			m_GalvitiaAnimCtrl.Pause();
		}
		/// <summary>
		/// With ClampForever the clip never stops on its own, so it counts as playing while
		/// normalized time is below 1.0: 0.75 gives true, 1.0 gives false. Other wrap modes ask the
		/// controller for its play state.
		/// </summary>
		public bool IsPlaying()
		{
			if (m_GalvitiaAnimCtrl == null) return false;

			WrapMode wm = m_GalvitiaAnimCtrl.m_WrapMode;
			if (wm == WrapMode.ClampForever)
			{
				if (m_GalvitiaAnimCtrl.m_NormalizedPlayTime < 1.0f)
				{
					return true;
				}
			}
			else
			{
				if (m_GalvitiaAnimCtrl.GetPlayState() == GalvitiaAnimCtrl.ePlayState.ePlayState_Play)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// For each locator that is off, its emitters are killed and its meshes' visibility flag is
		/// AND-ed with false, every frame; a locator that is on leaves both alone, so this method
		/// can clear visibility but never sets it.
		/// </summary>
		private void UpdateVisiblity()
		{
			if (m_AssociatedEmmiters != null)
			{
				// エミッターの制御 ^_^
				for (int i = 0; i < m_AssociatedEmmiters.Length; ++i)
				{
					bool isActive = IsLocatorStatus((eLocatorType)i);

					List<Galvitia.GalvitiaParticleEmitter> emitters = m_AssociatedEmmiters[i];
					for (int j = 0; j < emitters.Count; ++j)
					{
						if (isActive == true) continue;

						emitters[j].Kill();
					}
				}
			}

			if (m_AssociatedLocatorObjs != null)
			{
				// メッシュの制御 ^_^
				for (int i = 0; i < m_AssociatedLocatorObjs.Length; ++i)
				{
					bool isActive = IsLocatorStatus((eLocatorType)i);

					List<MsbObjectHandler> objHndls = m_AssociatedLocatorObjs[i];
					for (int j = 0; j < objHndls.Count; ++j)
					{
						objHndls[j].GetWork().m_bVisibility &= isActive;
					}
				}
			}
		}

		/// <summary>
		/// Parameter 0 picks the handler and parameters 1 to 3 are passed on as each handler
		/// expects; unknown codes are ignored. For example {130, 3} sends a damage request to the
		/// occupants of all three target locators.
		/// </summary>
		public void OnGalvitiaAnimEvent(MabHandler.MabAnimEvent ev)
		{
			switch ((eAnimEvent)ev.m_iParam[0])
			{
				case eAnimEvent.FadeIn:
					OnGalvitiaAnimEvent_FadeIn(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.FadeOut:
					OnGalvitiaAnimEvent_FadeOut(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				////////////////////////////////////////////////////////////////////////

				case eAnimEvent.TgtSingle_OnOff:
					OnGalvitiaAnimEvent_TgtSingle_OnOff(ev.m_iParam[1]);
					break;

				case eAnimEvent.TgtAll_OnOff:
					OnGalvitiaAnimEvent_TgtAll_OnOff(ev.m_iParam[1]);
					break;

				case eAnimEvent.Tgt_OnOff:
					OnGalvitiaAnimEvent_Tgt_OnOff(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				////////////////////////////////////////////////////////////////////////

				case eAnimEvent.MySingle_OnOff:
					OnGalvitiaAnimEvent_MySingle_OnOff(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.MyAll_OnOff:
					OnGalvitiaAnimEvent_MyAll_OnOff(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.My_OnOff:
					OnGalvitiaAnimEvent_My_OnOff(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				////////////////////////////////////////////////////////////////////////

				case eAnimEvent.DamageAnim:
					OnGalvitiaAnimEvent_DamageAnim(ev.m_iParam[1]);
					break;

				case eAnimEvent.WeaponVisible:
					OnGalvitiaAnimEvent_WeaponVisible(ev.m_iParam[1], ev.m_iParam[2], ev.m_iParam[3]);
					break;

				////////////////////////////////////////////////////////////////////////

				case eAnimEvent.MeshColor_TgtSingle_Change:
					OnGalvitiaAnimEvent_MeshColor_TgtSingle_Change(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.MeshColor_TgtSingle_Revert:
					OnGalvitiaAnimEvent_MeshColor_TgtSingle_Revert(ev.m_iParam[1]);
					break;

				case eAnimEvent.MeshColor_TgtAll_Change:
					OnGalvitiaAnimEvent_MeshColor_TgtAll_Change(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.MeshColor_TgtAll_Revert:
					OnGalvitiaAnimEvent_MeshColor_TgtAll_Revert(ev.m_iParam[1]);
					break;

				////////////////////////////////////////////////////////////////////////

				case eAnimEvent.MeshColor_MySingle_Change:
					OnGalvitiaAnimEvent_MeshColor_MySingle_Change(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.MeshColor_MySingle_Revert:
					OnGalvitiaAnimEvent_MeshColor_MySingle_Revert(ev.m_iParam[1]);
					break;

				case eAnimEvent.MeshColor_MyAll_Change:
					OnGalvitiaAnimEvent_MeshColor_MyAll_Change(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.MeshColor_MyAll_Revert:
					OnGalvitiaAnimEvent_MeshColor_MyAll_Revert(ev.m_iParam[1]);
					break;

				////////////////////////////////////////////////////////////////////////

				case eAnimEvent.MeshColor_Self_Change:
					OnGalvitiaAnimEvent_MeshColor_Self_Change(ev.m_iParam[1], ev.m_iParam[2]);
					break;

				case eAnimEvent.MeshColor_Self_Revert:
					OnGalvitiaAnimEvent_MeshColor_Self_Revert(ev.m_iParam[1]);
					break;

				////////////////////////////////////////////////////////////////////////

				case eAnimEvent.ShadowVisible_Owner:
					OnGalvitiaAnimEvent_ShadowVisible_Owner(ev.m_iParam[1]);
					break;

				case eAnimEvent.ShadowVisible_TgtAll:
					OnGalvitiaAnimEvent_ShadowVisible_TgtAll(ev.m_iParam[1]);
					break;

				case eAnimEvent.ShadowVisible_MyAll:
					OnGalvitiaAnimEvent_ShadowVisible_MyAll(ev.m_iParam[1]);
					break;

				////////////////////////////////////////////////////////////////////////

				default:
					break;
			}
		}
		/// <summary>
		/// Parameter 1 is milliseconds and parameter 2 the colour: 500 and 0 fade in from black
		/// over 0.5 s; any colour code other than 0 gives white.
		/// </summary>
		private void OnGalvitiaAnimEvent_FadeIn(int miliSec, int colorType)
		{
			// ミリ秒 -> 秒.
			float sec = (float)miliSec / 1000.0f;

			// 色の取得.
			Color color = Color.white;
			switch (colorType)
			{
				case 0: color = Color.black;	break;
				case 1: color = Color.white;	break;
				default: color = Color.white;	break;
			}

			// フェード.
			GameSystem.Inst.FadeMng.FadeIn(color, sec, null);
		}
		/// <summary>
		/// Same conversion as FadeIn: 1200 and 1 fade out to white over 1.2 s.
		/// </summary>
		private void OnGalvitiaAnimEvent_FadeOut(int miliSec, int colorType)
		{
			// ミリ秒 -> 秒.
			float sec = (float)miliSec / 1000.0f;

			// 色の取得.
			Color color = Color.white;
			switch (colorType)
			{
				case 0: color = Color.black;	break;
				case 1: color = Color.white;	break;
				default: color = Color.white;	break;
			}

			// フェード.
			GameSystem.Inst.FadeMng.FadeOut(color, sec, null);
		}

		/// <summary>
		/// The single target always goes to LOC_TGT_0 whatever its join slot, after every target is
		/// hidden so only it shows. Off moves it back to the root and clears LOC_TGT_0 only while
		/// it is still the occupant, so it never empties a locator another character now holds.
		/// </summary>
		private void OnGalvitiaAnimEvent_TgtSingle_OnOff(int onOff)
		{
			if (m_TgtSingleCharaHndl == null) return;

			for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
			{
				m_TgtCharaHndls[i].SetEnableRender(false);
			}

			bool isOn = onOff == 0 ? false : true;

			CharacterHandler charaHndl	= m_TgtSingleCharaHndl;
			eLocatorType targetLocator	= eLocatorType.LOC_TGT_0;
			if (isOn == true)
			{
				Transform locator = GetLocator(targetLocator);
				SetCharaParent(charaHndl, locator);
				SetLocatorStatus(targetLocator, true, charaHndl);

				charaHndl.SetEnableRender(true);
				charaHndl.CharaBattle.RequestIdleMode(IDLE_BLEND_SEC, 0, false);
			}
			else
			{
				SetCharaParent(charaHndl, m_BaseTransform);
				if (m_CharaHndlsInLocator[targetLocator].m_CharaHndl == charaHndl)
				{
					SetLocatorStatus(targetLocator, false, null);
				}

				charaHndl.SetEnableRender(false);
			}
		}

		/// <summary>
		/// Targets go to LOC_TGT_0, 1 or 2 by join slot Join_1, 2 or 3; any other join value gives
		/// None, GetLocator returns null and that target is skipped. Unlike the single cue, off
		/// leaves the character parented at its locator and only hides it.
		/// </summary>
		private void OnGalvitiaAnimEvent_TgtAll_OnOff(int onOff)
		{
			bool isOn = onOff == 0 ? false : true;

			CharacterHandler charaHndl = null;
			for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
			{
				charaHndl = m_TgtCharaHndls[i];
				eLocatorType targetLocator		= eLocatorType.None;
				switch (charaHndl.CharaBattle.Join)
				{
					case BattleDefine.eJoinMember.Join_1: targetLocator = eLocatorType.LOC_TGT_0; break;
					case BattleDefine.eJoinMember.Join_2: targetLocator = eLocatorType.LOC_TGT_1; break;
					case BattleDefine.eJoinMember.Join_3: targetLocator = eLocatorType.LOC_TGT_2; break;
				}

				Transform locator = GetLocator(targetLocator);
				if (locator == null) continue;

				SetCharaParent(charaHndl, locator);
				if (isOn == true)
				{
					charaHndl.SetEnableRender(true);
					charaHndl.CharaBattle.RequestIdleMode(IDLE_BLEND_SEC, 0, false);
					SetLocatorStatus(targetLocator, true, charaHndl);
				}
				else
				{
					charaHndl.SetEnableRender(false);
					if (m_CharaHndlsInLocator[targetLocator].m_CharaHndl == charaHndl)
					{
						SetLocatorStatus(targetLocator, false, null);
					}
				}
			}
		}

		/// <summary>
		/// Index 0 to 2 selects the locator, and the first target whose Join equals that index cast
		/// to eJoinMember is moved there; any other index, or no matching target, returns without
		/// change.
		/// </summary>
		private void OnGalvitiaAnimEvent_Tgt_OnOff(int targetLocator, int onOff)
		{
			eLocatorType locator = eLocatorType.None;
			switch (targetLocator)
			{
				case 0: locator = eLocatorType.LOC_TGT_0; break;
				case 1: locator = eLocatorType.LOC_TGT_1; break;
				case 2: locator = eLocatorType.LOC_TGT_2; break;
			}

			Transform locatorTransform = GetLocator(locator);
			if (locatorTransform == null) return;

			CharacterHandler charaHndl = null;
			for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
			{
				if (m_TgtCharaHndls[i].CharaBattle.Join == (BattleDefine.eJoinMember)targetLocator)
				{
					charaHndl = m_TgtCharaHndls[i];
					break;
				}
			}

			if (charaHndl == null) return;

			SetCharaParent(charaHndl, locatorTransform);
			bool isOn = onOff == 0 ? false : true;
			if (isOn == true)
			{
				charaHndl.SetEnableRender(true);
				charaHndl.CharaBattle.RequestIdleMode(IDLE_BLEND_SEC, 0, false);
				SetLocatorStatus(locator, true, charaHndl);
			}
			else
			{
				charaHndl.SetEnableRender(false);
				if (m_CharaHndlsInLocator[locator].m_CharaHndl == charaHndl)
				{
					SetLocatorStatus(locator, false, null);
				}
			}
		}

		/// <summary>
		/// A nonzero fix flag moves the owner onto LOC_MY_0 like any other character; when zero,
		/// the owner only marks LOC_MY_0 as on and stays where it is. Off for the owner releases
		/// its root-bone fix instead of hiding it.
		/// </summary>
		private void OnGalvitiaAnimEvent_MySingle_OnOff(int onOff, int fixOwnerRootBoneTransform)
		{
			if (m_MySingleCharaHndl == null) return;

			for (int i = 0; i < m_MyCharaHndls.Count; ++i)
			{
				m_MyCharaHndls[i].SetEnableRender(false);
			}

			bool isOn				= onOff == 0 ? false : true;
			bool isFixCenterPos		= fixOwnerRootBoneTransform == 0 ? false : true;


			CharacterHandler charaHndl	= m_MySingleCharaHndl;
			bool isOwner				= charaHndl == m_Owner;
			eLocatorType targetLocator	= eLocatorType.LOC_MY_0;
			if (isOn == true)
			{
				if (isOwner == true && isFixCenterPos == false)
				{
					SetLocatorStatus(eLocatorType.LOC_MY_0, true, charaHndl);
				}
				else
				{
					Transform locator = GetLocator(targetLocator);
					SetCharaParent(charaHndl, locator);
					SetLocatorStatus(targetLocator, true, charaHndl);
				}

				if (isOwner == false)
				{
					charaHndl.SetEnableRender(true);
					charaHndl.CharaBattle.RequestIdleMode(IDLE_BLEND_SEC, 0, false);
				}
			}
			else
			{
				SetCharaParent(charaHndl, m_BaseTransform);
				if (m_CharaHndlsInLocator[targetLocator].m_CharaHndl == charaHndl)
				{
					SetLocatorStatus(targetLocator, false, null);
				}

				if (isOwner == true)
				{
					charaHndl.CharaBattle.SetFixRootBoneTransform(false);
				}
				else
				{
					charaHndl.SetEnableRender(false);
				}
			}
		}

		/// <summary>
		/// Without the fix flag the owner only marks LOC_MY_0, while the others fill LOC_MY_1 and
		/// LOC_MY_2 in list order: for [owner, B, C], B gets LOC_MY_1 and C gets LOC_MY_2, and a
		/// fourth non-owner reaches Num, gets no locator and is skipped. With the flag, everyone
		/// goes by join slot and the owner's root bone is fixed.
		/// </summary>
		private void OnGalvitiaAnimEvent_MyAll_OnOff(int onOff, int fixOwnerRootBoneTransform)
		{
			bool isOn				= onOff == 0 ? false : true;
			bool isFixCenterPos		= fixOwnerRootBoneTransform == 0 ? false : true;

			int locatorIndex = 0;
			CharacterHandler charaHndl = null;
			for (int i = 0; i < m_MyCharaHndls.Count; ++i)
			{
				charaHndl = m_MyCharaHndls[i];
				bool isOwner = charaHndl == m_Owner;
				if (isOn == true)
				{
					eLocatorType targetLocator = eLocatorType.None;
					if (isFixCenterPos == false)
					{
						if (isOwner == false)
						{
							targetLocator = eLocatorType.LOC_MY_1 + locatorIndex;
							++locatorIndex;
						}
					}
					else
					{
						switch (charaHndl.CharaBattle.Join)
						{
							case BattleDefine.eJoinMember.Join_1: targetLocator = eLocatorType.LOC_MY_0; break;
							case BattleDefine.eJoinMember.Join_2: targetLocator = eLocatorType.LOC_MY_1; break;
							case BattleDefine.eJoinMember.Join_3: targetLocator = eLocatorType.LOC_MY_2; break;
						}
					}

					if (isOwner == true && isFixCenterPos == false)
					{
						SetLocatorStatus(eLocatorType.LOC_MY_0, true, charaHndl);
					}
					else
					{
						Transform locator = GetLocator(targetLocator);
						if (locator == null) continue;

						SetCharaParent(charaHndl, locator);
						SetLocatorStatus(targetLocator, true, charaHndl);
					}

					if (isOwner == true)
					{
						if (isFixCenterPos == true)
						{
							charaHndl.CharaBattle.SetFixRootBoneTransform(true);
						}
					}
					else
					{
						charaHndl.SetEnableRender(true);
						charaHndl.CharaBattle.RequestIdleMode(IDLE_BLEND_SEC, 0, false);
					}
				}
				else
				{
					SetCharaParent(charaHndl, m_BaseTransform);
					// Off clears the first locator found holding this character, wherever the on
					// cue placed it.
					foreach (var status in m_CharaHndlsInLocator)
					{
						if (status.Value.m_CharaHndl == charaHndl)
						{
							SetLocatorStatus(status.Key, false, null);
							break;
						}
					}

					if (isOwner == true)
					{
						charaHndl.CharaBattle.SetFixRootBoneTransform(false);
					}
					else
					{
						charaHndl.SetEnableRender(false);
					}
				}
			}
		}

		/// <summary>
		/// Same scheme as Tgt_OnOff on the caster's side: index 0 to 2 picks LOC_MY_0 to LOC_MY_2,
		/// the first member whose Join equals the index is moved there, and off clears the locator
		/// only while that member still occupies it.
		/// </summary>
		private void OnGalvitiaAnimEvent_My_OnOff(int targetLocator, int onOff)
		{
			eLocatorType locator = eLocatorType.None;
			switch (targetLocator)
			{
				case 0: locator = eLocatorType.LOC_MY_0; break;
				case 1: locator = eLocatorType.LOC_MY_1; break;
				case 2: locator = eLocatorType.LOC_MY_2; break;
			}

			Transform locatorTransform = GetLocator(locator);
			if (locatorTransform == null) return;

			CharacterHandler charaHndl = null;
			for (int i = 0; i < m_MyCharaHndls.Count; ++i)
			{
				if (m_MyCharaHndls[i].CharaBattle.Join == (BattleDefine.eJoinMember)targetLocator)
				{
					charaHndl = m_MyCharaHndls[i];
					break;
				}
			}

			if (charaHndl == null) return;

			SetCharaParent(charaHndl, locatorTransform);
			bool isOn = onOff == 0 ? false : true;
			if (isOn == true)
			{
				charaHndl.SetEnableRender(true);
				charaHndl.CharaBattle.RequestIdleMode(IDLE_BLEND_SEC, 0, false);
				SetLocatorStatus(locator, true, charaHndl);
			}
			else
			{
				charaHndl.SetEnableRender(false);
				if (m_CharaHndlsInLocator[locator].m_CharaHndl == charaHndl)
				{
					SetLocatorStatus(locator, false, null);
				}
			}
		}

		/// <summary>
		/// Victims come from the status table, so only characters placed by an OnOff cue are hit; 0
		/// to 2 pick one target locator, 3 picks all three, and other values none. An empty locator
		/// yields null and is skipped.
		/// </summary>
		private void OnGalvitiaAnimEvent_DamageAnim(int targetLocator)
		{
			List<CharacterHandler> charaHndls = new List<CharacterHandler>();
			switch (targetLocator)
			{
				// ターゲットSINGLE
				case 0:
					{
						LocatorStatus status = null;
						if (m_CharaHndlsInLocator.TryGetValue(eLocatorType.LOC_TGT_0, out status))
						{
							charaHndls.Add(status.m_CharaHndl);
						}
					}
					break;

				// ターゲットロケータ_1
				case 1:
					{
						LocatorStatus status = null;
						if (m_CharaHndlsInLocator.TryGetValue(eLocatorType.LOC_TGT_1, out status))
						{
							charaHndls.Add(status.m_CharaHndl);
						}
					}
					break;

				// ターゲットロケータ_2
				case 2:
					{
						LocatorStatus status = null;
						if (m_CharaHndlsInLocator.TryGetValue(eLocatorType.LOC_TGT_2, out status))
						{
							charaHndls.Add(status.m_CharaHndl);
						}
					}
					break;

				// ターゲットALL
				case 3:
					{
						LocatorStatus status = null;
						if (m_CharaHndlsInLocator.TryGetValue(eLocatorType.LOC_TGT_0, out status))
						{
							charaHndls.Add(status.m_CharaHndl);
						}
						if (m_CharaHndlsInLocator.TryGetValue(eLocatorType.LOC_TGT_1, out status))
						{
							charaHndls.Add(status.m_CharaHndl);
						}
						if (m_CharaHndlsInLocator.TryGetValue(eLocatorType.LOC_TGT_2, out status))
						{
							charaHndls.Add(status.m_CharaHndl);
						}
					}
					break;
			}

			for (int i = 0; i < charaHndls.Count; ++i)
			{
				if (charaHndls[i] != null)
				{
					charaHndls[i].CharaBattle.RequestDamageMode();
				}
			}
		}

		/// <summary>
		/// With option0 1, an Alchemist or Knight owner toggles its left weapon when option1 is 0
		/// and its right otherwise, and other classes are untouched; option0 2 hides a Knight's
		/// left weapon whatever onOff says; any other option0 toggles all of the owner's weapons.
		/// </summary>
		private void OnGalvitiaAnimEvent_WeaponVisible(int onOff, int option0, int option1)
		{
			bool isOn = onOff == 0 ? false : true;
			switch (option0)
			{
				// 職業ごとにパーツ切り替え.
				case 1:
					{
						if (m_Owner.CharaParam.ClassType == eClassType.Alchemist ||
							m_Owner.CharaParam.ClassType == eClassType.Knight)
						{
							if (option1 == 0)
							{
								m_Owner.SetEnableRenderWeapon(CharacterDefine.eWeaponIndex.L, isOn, true);
							}
							else
							{
								m_Owner.SetEnableRenderWeapon(CharacterDefine.eWeaponIndex.R, isOn, true);
							}
						}
					}
					break;

				// ナイトは左武器が盾のため不可視.
				case 2:
					{
						if (m_Owner.CharaParam.ClassType == eClassType.Knight)
						{
							m_Owner.SetEnableRenderWeapon(CharacterDefine.eWeaponIndex.L, false, true);
						}
					}
					break;

				default:
					{
						m_Owner.SetEnableRenderWeapon(isOn);
					}
					break;
			}
		}

		/// <summary>
		/// The colour cues share one scheme: tween from the character's current mesh colour to the
		/// target over miliSec/1000 seconds, e.g. 250 gives 0.25 s; the Revert cues tween back to
		/// white.
		/// </summary>
		private void OnGalvitiaAnimEvent_MeshColor_TgtSingle_Change(int miliSec, int colorType)
		{
			if (m_TgtSingleCharaHndl == null) return;

			float sec = (float)miliSec / 1000.0f;

			CharacterHandler charaHndl	= m_TgtSingleCharaHndl;
			Color srcColor				= charaHndl.CharaAnim.GetCurrentMeshColor();
			Color dstColor				= GetMeshColorChangeType(colorType);

			charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
		}
		private void OnGalvitiaAnimEvent_MeshColor_TgtSingle_Revert(int miliSec)
		{
			if (m_TgtSingleCharaHndl == null) return;

			float sec = (float)miliSec / 1000.0f;

			CharacterHandler charaHndl	= m_TgtSingleCharaHndl;
			Color srcColor				= charaHndl.CharaAnim.GetCurrentMeshColor();
			Color dstColor				= Color.white;

			charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
		}

		/// <summary>
		/// The target colour is computed once, while each member tweens from its own current
		/// colour.
		/// </summary>
		private void OnGalvitiaAnimEvent_MeshColor_TgtAll_Change(int miliSec, int colorType)
		{
			float sec = (float)miliSec / 1000.0f;
			Color dstColor = GetMeshColorChangeType(colorType);

			for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
			{
				CharacterHandler charaHndl	= m_TgtCharaHndls[i];
				Color srcColor				= charaHndl.CharaAnim.GetCurrentMeshColor();

				charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
			}
		}
		private void OnGalvitiaAnimEvent_MeshColor_TgtAll_Revert(int miliSec)
		{
			float sec = (float)miliSec / 1000.0f;
			Color dstColor = Color.white;

			for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
			{
				CharacterHandler charaHndl = m_TgtCharaHndls[i];
				Color srcColor = charaHndl.CharaAnim.GetCurrentMeshColor();

				charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
			}
		}

		private void OnGalvitiaAnimEvent_MeshColor_MySingle_Change(int miliSec, int colorType)
		{
			if (m_MySingleCharaHndl == null) return;

			float sec = (float)miliSec / 1000.0f;

			CharacterHandler charaHndl	= m_MySingleCharaHndl;
			Color srcColor				= charaHndl.CharaAnim.GetCurrentMeshColor();
			Color dstColor				= GetMeshColorChangeType(colorType);

			charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
		}
		private void OnGalvitiaAnimEvent_MeshColor_MySingle_Revert(int miliSec)
		{
			if (m_MySingleCharaHndl == null) return;

			float sec = (float)miliSec / 1000.0f;

			CharacterHandler charaHndl	= m_MySingleCharaHndl;
			Color srcColor				= charaHndl.CharaAnim.GetCurrentMeshColor();
			Color dstColor				= Color.white;

			charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
		}

		private void OnGalvitiaAnimEvent_MeshColor_MyAll_Change(int miliSec, int colorType)
		{
			float sec = (float)miliSec / 1000.0f;
			Color dstColor = GetMeshColorChangeType(colorType);

			for (int i = 0; i < m_MyCharaHndls.Count; ++i)
			{
				CharacterHandler charaHndl = m_MyCharaHndls[i];
				Color srcColor = charaHndl.CharaAnim.GetCurrentMeshColor();

				charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
			}
		}
		private void OnGalvitiaAnimEvent_MeshColor_MyAll_Revert(int miliSec)
		{
			float sec = (float)miliSec / 1000.0f;
			Color dstColor = Color.white;

			for (int i = 0; i < m_MyCharaHndls.Count; ++i)
			{
				CharacterHandler charaHndl = m_MyCharaHndls[i];
				Color srcColor = charaHndl.CharaAnim.GetCurrentMeshColor();

				charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
			}
		}

		/// <summary>
		/// Acts on the owner, which Setup stores and only DetachAllCharas clears.
		/// </summary>
		private void OnGalvitiaAnimEvent_MeshColor_Self_Change(int miliSec, int colorType)
		{
			float sec = (float)miliSec / 1000.0f;

			CharacterHandler charaHndl	= m_Owner;
			Color srcColor				= charaHndl.CharaAnim.GetCurrentMeshColor();
			Color dstColor				= GetMeshColorChangeType(colorType);

			charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
		}

		private void OnGalvitiaAnimEvent_MeshColor_Self_Revert(int miliSec)
		{
			float sec = (float)miliSec / 1000.0f;

			CharacterHandler charaHndl	= m_Owner;
			Color srcColor				= charaHndl.CharaAnim.GetCurrentMeshColor();
			Color dstColor				= Color.white;

			charaHndl.CharaAnim.ChangeMeshColor(srcColor, dstColor, sec);
		}

		/// <summary>
		/// Every colorType, 0 included, yields black.
		/// </summary>
		private Color GetMeshColorChangeType(int colorType)
		{
			switch (colorType)
			{
				case 0:
					return Color.black;
			}
			return Color.black;
		}

		// 影の可視不可視.
		private void OnGalvitiaAnimEvent_ShadowVisible_Owner(int onOff)
		{
			bool isOn = onOff == 0 ? false : true;

			CharacterHandler charaHndl	= m_Owner;
			charaHndl.SetEnableRenderShadow(isOn);
		}
		/// <summary>
		/// For the shadow cues, a nonzero parameter shows shadows and zero hides them, for the
		/// owner, every target, or the whole caster's side.
		/// </summary>
		private void OnGalvitiaAnimEvent_ShadowVisible_TgtAll(int onOff)
		{
			bool isOn = onOff == 0 ? false : true;

			for (int i = 0; i < m_TgtCharaHndls.Count; ++i)
			{
				CharacterHandler charaHndl = m_TgtCharaHndls[i];
				charaHndl.SetEnableRenderShadow(isOn);
			}
		}
		private void OnGalvitiaAnimEvent_ShadowVisible_MyAll(int onOff)
		{
			bool isOn = onOff == 0 ? false : true;

			for (int i = 0; i < m_MyCharaHndls.Count; ++i)
			{
				CharacterHandler charaHndl = m_MyCharaHndls[i];
				charaHndl.SetEnableRenderShadow(isOn);
			}
		}

		/// <summary>
		/// SetParent with worldPositionStays false keeps local values, then position and scale are
		/// reset so the character sits on the parent's origin at unit scale; local rotation is left
		/// as it was, and a null character is ignored.
		/// </summary>
		private void SetCharaParent(CharacterHandler charaHndl, Transform parent)
		{
			if (charaHndl != null)
			{
				charaHndl.CacheTransform.SetParent(parent, false);
				charaHndl.CacheTransform.localScale		= Vector3.one;
				charaHndl.CacheTransform.localPosition	= Vector3.zero;
			}
		}

		/// <summary>
		/// m_IsOn can be true while the occupant is not a child of the locator, as when the owner
		/// marks LOC_MY_0 without being moved.
		/// </summary>
		private class LocatorStatus
		{
			public bool m_IsOn = false;
			public CharacterHandler m_CharaHndl = null;
		};

		/// <summary>
		/// One per eff_body_N_root slot: the slot's transform and the renderers assigned to it by
		/// name prefix in Setup.
		/// </summary>
		public class CharaRender
		{
			public List<Renderer> m_RenderCache = null;
			public Transform m_Transform = null;
		};
	}
}

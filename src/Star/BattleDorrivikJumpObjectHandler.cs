/*
 * Drives an instantiated jump object for a battle scene. Setup must run first: it finds the
 * model's base child, registers the animation clips on a newly added controller, and parents each
 * given character to a locator chosen by party size and position. Play clears any live particles,
 * starts the take held on its last frame, and asks every character to start its own jump motion
 * with its index so the motions stay in step. IsPlaying reports whether the take is still running.
 * Destroy unparents the characters, detaches the camera and drops the references, but does not
 * destroy the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using Galvitia;

namespace Star
{ 
	public class BattleDorrivikJumpObjectHandler : MonoBehaviour
	{
		// ==================================================================================================================================
		// public 定数(const)宣言

		private const string LOCATOR_KEY = "loc_{0}_{1}";

		/// <summary>
		/// Clip name that Play passes to the animation controller.
		/// </summary>
		private const string PLAY_KEY = "Take 001";

		// ==================================================================================================================================
		// public static class

		// ==================================================================================================================================
		// const define 

		// ==================================================================================================================================
		// public 変数宣言

		// ==================================================================================================================================
		// SerializeField 変数宣言

		// ==================================================================================================================================
		// private 変数宣言

		private Transform m_BaseTransform;

		/// <summary>
		/// Stays null, along with the controller and handler fields, when Setup cannot find the
		/// base child. The guards in Play, Pause, IsPlaying and the camera methods then return
		/// early.
		/// </summary>
		private Animation m_Anim;

		private GalvitiaAnimCtrl m_GalvitiaAnimCtrl;

		private MsbHandler m_MsbHndl;

		private List<CharacterHandler> m_CharaHndls;

		// ==================================================================================================================================
		// MonoBehaviour functions

		// ==================================================================================================================================
		// public メソッド

		public MsbHandler MsbHndl { get { return m_MsbHndl; } }

		/// <summary>
		/// If the converted path finds no child under this object, Setup returns at once and
		/// nothing is set up, not even the character list.
		/// </summary>
		public void Setup(string resourceName, GalvitiaAnimClipHolder galvitiaAnimClipHolder, List<CharacterHandler> charaHndls)
		{
			string objPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(resourceName);
			m_BaseTransform = transform.Find(objPath);
			if(m_BaseTransform == null)
			{
				return;
			}

			m_Anim = m_BaseTransform.gameObject.GetComponent<Animation>();
			// AlwaysAnimate keeps Unity's legacy Animation running even when its renderers are off
			// screen.
			m_Anim.cullingType = AnimationCullingType.AlwaysAnimate;

			// The controller is added here rather than taken from the prefab, and the clips are
			// registered between Open and Close.
			m_GalvitiaAnimCtrl = m_BaseTransform.gameObject.AddComponent<GalvitiaAnimCtrl>();
			m_MsbHndl = m_BaseTransform.gameObject.GetComponent<MsbHandler>();
			
			m_GalvitiaAnimCtrl.Open();
			m_GalvitiaAnimCtrl.AddClip(m_MsbHndl, galvitiaAnimClipHolder);
			m_GalvitiaAnimCtrl.Close();

			// ロケータにキャラを取り付け
			m_CharaHndls = charaHndls;
			// Each character i of n goes to the locator "loc_n_i". For example, the second of
			// three characters goes to "loc_3_1".
			for(int i = 0 ; i < m_CharaHndls.Count ; i++)
			{
				Transform locator = GetLocator(m_CharaHndls.Count, i);
				SetCharaParent(m_CharaHndls[i], locator);
			}
		}

		public void Destroy()
		{
			// Characters are unparented before the references are cleared, so they survive when
			// the owner destroys this object afterwards.
			DetachAllCharas();
			DetachCamera();
			m_BaseTransform = null;
			m_GalvitiaAnimCtrl = null;
			m_MsbHndl = null;
		}

		public void DetachAllCharas()
		{
			if (m_CharaHndls != null)
			{
				for (int i = 0; i < m_CharaHndls.Count; i++)
				{
					// With worldPositionStays false, the local transform values are kept and
					// become world values.
					m_CharaHndls[i].CacheTransform.SetParent(null, false);
				}
				// Nulling the list makes a second call do nothing.
				m_CharaHndls = null;
			}
		}

		/// <summary>
		/// A Find miss returns null, and SetCharaParent then moves the character to the scene root.
		/// </summary>
		private Transform GetLocator(int totalCharaNum, int index)
		{
			string locatorName = string.Format(LOCATOR_KEY, totalCharaNum, index);
			return m_BaseTransform.Find(locatorName);
		}

		/// <summary>
		/// The camera always goes into slot 0 of the handler.
		/// </summary>
		public void AttachCamera(Camera camera)
		{
			if(m_MsbHndl == null)
			{
				return;
			}

			// カメラに描かせる
			m_MsbHndl.AttachCamera(0, camera);
		}

		public void DetachCamera()
		{
			if(m_MsbHndl == null)
			{
				return;
			}

			m_MsbHndl.DetachCamera();
		}

		public void Play()
		{
			if (m_MsbHndl == null)
			{
				return;
			}

			if(m_GalvitiaAnimCtrl == null)
			{
				return;
			}

			// Killing every emitter first means a replay does not show particles left over from an
			// earlier run.
			int emitterNum = m_MsbHndl.GetParticleEmitterNum();
			for (int i = 0; i < emitterNum; i++)
			{
				m_MsbHndl.GetParticleEmitter(i).Kill();
			}

			// ClampForever holds the last frame, and IsPlaying then judges the end by normalized
			// time instead of play state.
			m_GalvitiaAnimCtrl.Play(PLAY_KEY, 0f, WrapMode.ClampForever);

			// 同行モーションもタイミング合わせる
			for (int i = 0; i < m_CharaHndls.Count; i++)
			{
				// Each character gets its list index, the same index that chose its locator in
				// Setup.
				m_CharaHndls[i].CharaBattle.RequestDorrivikJump(i);
			}
		}

		public void Pause()
		{
			if(m_GalvitiaAnimCtrl == null)
			{
				return;
			}

			m_GalvitiaAnimCtrl.Pause();
		}

		/// <summary>
		/// Returns false when Setup did not complete. For the ClampForever mode that Play uses, the
		/// take counts as finished once normalized time reaches 1. Any other mode asks the
		/// controller whether its play state is still Play.
		/// </summary>
		public bool IsPlaying()
		{
			if(m_GalvitiaAnimCtrl == null)
			{
				return false;
			}

			WrapMode warpMode = m_GalvitiaAnimCtrl.m_WrapMode;
			switch(warpMode)
			{
				case WrapMode.ClampForever:
					//ClampForeverの場合は正規化した再生時間で判定
					if (m_GalvitiaAnimCtrl.m_NormalizedPlayTime < 1f)
					{
						//終了していない場合
						return true;// 終了していない
					}
					break;
				default:
					//それ以外はPlayStateで再生しているかどうかで判定
					if (m_GalvitiaAnimCtrl.GetPlayState() == GalvitiaAnimCtrl.ePlayState.ePlayState_Play)
					{
						//終了していない場合
						return true;// 終了していない
					}
					break;
			}
			return false;
		}

		// ==================================================================================================================================
		// private メソッド

		private void SetCharaParent(CharacterHandler charaHndl, Transform parent)
		{
			// Local scale 1 and position 0 put the character exactly on the locator. Local
			// rotation is left as it was.
			charaHndl.CacheTransform.SetParent(parent, false);
			charaHndl.CacheTransform.localScale = Vector3.one;
			charaHndl.CacheTransform.localPosition = Vector3.zero;
		}
	}
}

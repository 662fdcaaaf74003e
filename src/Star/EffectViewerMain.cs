/*
 * Lets one effect from EffectListDB be chosen, by arrow buttons or by a typed ID, and played
 * looping at the origin for inspection. On startup, Update loads each distinct effect pack named
 * in the database plus two sound cue sheets, then selects the first database entry. Applying a
 * selection runs Destroy_0, Prepare and Prepare_Wait in turn: the playing effect is destroyed,
 * effects outside packs are unloaded and loaded again, and the new effect is played. Buttons act
 * only in the Main step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	/// <summary>
	/// エフェクトビュワーのメイン処理.
	/// </summary>
	public class EffectViewerMain : MonoBehaviour
	{
		/// <summary>
		/// Pack names held as a set: names shared by many entries collapse to one key, so each pack
		/// is loaded once.
		/// </summary>
		private Dictionary<string, bool> m_PackNames;

		[SerializeField]
		private GameObject m_BG;

		[SerializeField]
		private InputField m_EffectIDText;

		[SerializeField]
		private Toggle m_ToggleBG;

		[SerializeField]
		private Camera m_Camera;

		[SerializeField]
		private float m_CameraSizeMin = 0.5f;

		[SerializeField]
		private float m_CameraSizeMax = 1.3f;

		//-------------------------------

		private EffectHandler m_EffectHndl;
		private string m_EffectID;

		/// <summary>
		/// Flipped by the P key in Update.
		/// </summary>
		public bool m_IsDisplayProfileStatus = false;

		private ProfileStatus m_ProfileStatus;

		private eStep m_Step = eStep.None;

		// Use this for initialization
		void Start()
		{
			m_ProfileStatus = new ProfileStatus();
			m_Step = eStep.First;
		}

		// Update is called once per frame
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				Debug.Break();
			}

			if (Input.GetKeyDown(KeyCode.P))
			{
				m_IsDisplayProfileStatus = !m_IsDisplayProfileStatus;
			}

			switch (m_Step)
			{
				case eStep.First:
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst == null)
						{
							break;
						}
						if (SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
						{
							break;
						}

						this.m_PackNames = new Dictionary<string, bool>();
						var effDb = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.EffectListDB;
						for (int i = 0; i < effDb.m_Params.Length; i++)
						{
							this.m_PackNames.AddOrReplace(effDb.m_Params[i].m_PackName, true);
						}

						foreach (string key in this.m_PackNames.Keys)
						{
							SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.LoadPack(key);
						}

						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.Battle);
						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.ADV);

						// Only selects the ID shown in the input field; nothing plays until Apply
						// is pressed.
						this.ApplyEffectID(0);

						m_Step = eStep.First_Wait;
					}
					break;

				case eStep.First_Wait:
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny())
						{
							break;
						}

						m_Step = eStep.Main;
					}
					break;

				case eStep.Prepare:
					{
						var effMng = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng;
						// An empty result from CheckPackEffect is treated as the effect not
						// belonging to a pack, so the effect is loaded on its own.
						if (string.IsNullOrEmpty(effMng.CheckPackEffect(this.m_EffectID)))
						{
							SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.LoadSingleEffect(this.m_EffectID, false);
						}

						m_Step = eStep.Prepare_Wait;
					}
					break;

				case eStep.Prepare_Wait:
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny() == true) { break; }

						// Played as an unmanaged looping handle and kept in m_EffectHndl, so
						// Destroy_0 can release it on the next Apply.
						this.m_EffectHndl = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.PlayUnManaged(this.m_EffectID, Vector3.zero, Quaternion.Euler(0f, 180f, 0f), null, false, WrapMode.Loop, 100, 1f, true);
						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					{
						//…特になし…
					}
					break;

				case eStep.Destroy_0:
					{
						string usingEffectID = (m_EffectHndl != null) ? m_EffectHndl.EffectID : string.Empty;

						EffectManager effMng = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng;
						// Releases the current effect to the cache before any unload.
						effMng.DestroyToCache(this.m_EffectHndl);
						this.m_EffectHndl = null;

						//パックに含まれないエフェクトなら、破棄して再読み込み.
						if (string.IsNullOrEmpty(effMng.CheckPackEffect(usingEffectID)))
						{
							effMng.UnloadSingleEffect(usingEffectID);
							SingletonMonoBehaviour<GameSystem>.Inst.RequesetUnloadUnusedAssets(true);
						}

						m_Step = eStep.Prepare;
					}
					break;
			}

			// Profiling runs every frame, whatever the step.
			m_ProfileStatus.Profile();
		}

		/// <summary>
		/// Finds the current ID's position in the database and moves one entry, wrapping at both
		/// ends. If the current ID is not in the database, for example a mistyped one, nothing
		/// happens.
		/// </summary>
		private void ToggleEffectIndex(bool isRight)
		{
			var effDb = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.EffectListDB;
			int paramIndex = -1;
			for (int i = 0; i < effDb.m_Params.Length; i++)
			{
				if (effDb.m_Params[i].m_EffectID == this.m_EffectID)
				{
					paramIndex = i;
					break;
				}
			}
			if (paramIndex == -1)
			{
				return;
			}

			//-------------------

			if (isRight)
			{
				paramIndex++;
				if (paramIndex >= effDb.m_Params.Length)
				{
					paramIndex = 0;
				}
			}
			else
			{
				paramIndex--;
				if (paramIndex < 0)
				{
					paramIndex = effDb.m_Params.Length - 1;
				}
			}
			this.ApplyEffectID(paramIndex);
		}

		private void ApplyEffectID(int paramIndex)
		{
			var dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			this.m_EffectID = dbMng.EffectListDB.m_Params[paramIndex].m_EffectID;
			this.m_EffectIDText.text = this.m_EffectID;
		}

		/// <summary>
		/// Checks that the typed or selected ID exists in the database before starting the
		/// destroy-and-reload sequence; unknown IDs are logged and ignored.
		/// </summary>
		public void OnDecideApplyButton()
		{
			if (this.m_Step != eStep.Main)
			{
				return;
			}

			bool isHit = false;
			var effDB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.EffectListDB;
			for (int i = 0; i < effDB.m_Params.Length; i++)
			{
				if (effDB.m_Params[i].m_EffectID == this.m_EffectID)
				{
					isHit = true;
					break;
				}
			}

			if (isHit == false)
			{
				Debug.LogErrorFormat("Error!!! >>> EffectID:{0} is not exist.", this.m_EffectID);
				return;
			}

			m_Step = eStep.Destroy_0;
		}

		public void OnValueChangedEffect()
		{
			var dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// Typed text becomes the current ID immediately, so the arrow buttons and Apply work
			// from it.
			this.m_EffectID = this.m_EffectIDText.text;

			bool isHit = false;
			var effDB = dbMng.EffectListDB;
			for (int i = 0; i < effDB.m_Params.Length; i++)
			{
				if (effDB.m_Params[i].m_EffectID == this.m_EffectID)
				{
					isHit = true;
					break;
				}
			}

			if (isHit == false)
			{
				return;
			}
		}

		public void OnDecideEffect_L()
		{
			if (this.m_Step != eStep.Main)
			{
				return;
			}
			this.ToggleEffectIndex(false);
		}

		public void OnDecideEffect_R()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}
			this.ToggleEffectIndex(true);
		}

		public void OnToggleBG(bool value)
		{
			m_BG.SetActive(m_ToggleBG.isOn);
		}

		public void OnChangedZoom(float value)
		{
			// Same linear mapping as the other viewers: slider 0 gives m_CameraSizeMin and slider
			// 1 gives m_CameraSizeMax.
			m_Camera.orthographicSize = m_CameraSizeMin + (m_CameraSizeMax - m_CameraSizeMin) * value;
		}

		//-------------------------------

		private enum eStep
		{
			None = -1,

			First,
			First_Wait,
			Prepare,
			Prepare_Wait,

			Main,

			Destroy_0,
		}
	}
}

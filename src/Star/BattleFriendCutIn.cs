/*
 * Plays a friend cut-in with a character illustration. The first Play loads a bundle and the
 * illustration, instantiates the model under this object turned 180° about Y, and registers its
 * clips on the serialized controller. It then moves the model and its emitters to the Graphic2D
 * layer and puts the illustration's texture on the model's "chara" renderer. Update walks through
 * Prepare, Prepare_Wait, Play and Play_Wait, then back to None. Later Play calls reuse the model
 * and reload only the illustration when the character ID changes. Destroy releases the sprite and
 * clears the prepared flag, so the next Play goes through the full load again.
 */
using UnityEngine;
using Galvitia;

namespace Star
{
	public class BattleFriendCutIn : MonoBehaviour
	{
		// ==================================================================================================================================
		// public 定数(const)宣言

		private const string LAYER_MASK = "Graphic2D";

		/// <summary>
		/// Name of the model part whose material receives the character illustration.
		/// </summary>
		private const string OBJ_CHARA_ILLUST = "chara";

		private const string PLAY_KEY = "Take 001";

		private const string RESOURCE_PATH = "battle/friendcutin/friendcutin.muast";

		private const string OBJ_MODEL_PATH = "FriendCutIn";

		private const string OBJ_ANIM_PATH = "GalvitiaAC_FriendCutIn@Take 001";

		// ==================================================================================================================================
		// public static class

		// ==================================================================================================================================
		// const define 

		// ==================================================================================================================================
		// public 変数宣言

		// ==================================================================================================================================
		// SerializeField 変数宣言

		[SerializeField] private Camera m_Camera;

		[SerializeField] private AdjustOrthographicCamera m_AdjustOrthographicCamera;

		[SerializeField] private GalvitiaAnimCtrl m_GalvitiaAnimCtrl;

		// ==================================================================================================================================
		// private 変数宣言

		private eStep m_Step = eStep.None;

		/// <summary>
		/// True once the model is built. While it is set, Prepare loads only the illustration.
		/// </summary>
		private bool m_IsDonePrepare;

		private ABResourceObjectHandler m_LoadingHndl;

		private ABResourceLoader m_Loader = new ABResourceLoader(-1);

		private SpriteHandler m_SpriteHndl;

		private Transform m_BaseTransform;

		private MsbHandler m_MsbHndl;

		private GameObject m_BodyObj;

		private Texture m_Texture;

		/// <summary>
		/// Starts at -1, so the first Play always counts as a character change.
		/// </summary>
		private int m_CharaID = -1;

		// ==================================================================================================================================
		// MonoBehaviour functions

		private void Start()
		{
			// The camera and the adjuster stay off until a Play step turns the camera on.
			m_Camera.enabled = false;
			m_AdjustOrthographicCamera.enabled = false;
		}

		private void Update()
		{
			if (m_Loader != null)
			{
				m_Loader.Update();
			}

			switch (m_Step)
			{
				case eStep.Prepare:
					// The bundle is requested only on the first preparation. The illustration is
					// requested on every pass through Prepare.
					if (!m_IsDonePrepare)
					{
						if (m_Loader != null)
						{
							m_LoadingHndl = m_Loader.Load(RESOURCE_PATH);
						}
					}
					// キャラ画像読み込み
					m_SpriteHndl = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaIllustChara(m_CharaID);

					// 待機
					SetStep(eStep.Prepare_Wait);
					break;

				case eStep.Prepare_Wait:
					// The bundle check is skipped when no load is pending, as on a re-prepare for
					// a new character.
					if (m_LoadingHndl != null)
					{
						if (m_LoadingHndl.IsError())
						{
							// 読み込みに失敗
							SetStep(eStep.Prepare_Error);
							break;
						}
						if (!m_LoadingHndl.IsDone())
						{
							break;
						}
					}

					// キャラ画像待機
					if (m_SpriteHndl != null)
					{
						if (!m_SpriteHndl.IsAvailable())
						{
							break;
						}
					}

					// On a re-prepare only the new illustration's texture is applied to the
					// existing model.
					if (m_IsDonePrepare)
					{
						m_Texture = m_SpriteHndl.Obj.texture;
						ApplyCharaIllustTexture();
						SetStep(eStep.Play);
						break;
					}

					GameObject prefab = m_LoadingHndl.FindObj(OBJ_MODEL_PATH, true) as GameObject;
					GameObject animClip = m_LoadingHndl.FindObj(OBJ_ANIM_PATH, true) as GameObject;

					// The model is parented to this object at the origin and rotated 180° about Y.
					m_BodyObj = GameObject.Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.Euler(0f, 180f, 0f), transform);
					string objPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(prefab.name);
					m_BaseTransform = m_BodyObj.transform.Find(objPath);
					Animation anim = m_BaseTransform.gameObject.GetComponent<Animation>();
					anim.cullingType = AnimationCullingType.AlwaysAnimate;
					m_MsbHndl = m_BaseTransform.gameObject.GetComponent<MsbHandler>();
					GalvitiaAnimClipHolder galvitiaAnimClipHolder = animClip.GetComponentInChildren<GalvitiaAnimClipHolder>();				
					m_GalvitiaAnimCtrl.Open();
					m_GalvitiaAnimCtrl.AddClip(m_MsbHndl, galvitiaAnimClipHolder);
					m_GalvitiaAnimCtrl.Close();

					int layer = LayerMask.NameToLayer(LAYER_MASK);
					// Both the model tree and each emitter are moved to the Graphic2D layer.
					// Emitters are set separately on the same layer.
					m_BodyObj.SetLayer(layer);
					int emitterNum = m_MsbHndl.GetParticleEmitterNum();
					for (int i = 0; i < emitterNum; i++)
					{
						GalvitiaParticleEmitter emitter = m_MsbHndl.GetParticleEmitter(i);
						if (emitter != null)
						{
							emitter.SetLayer(layer);
						}
					}

					// The bundle is unloaded once the instance and clips have been taken from it.
					if(m_LoadingHndl != null)
					{
						m_Loader.UnloadAll();
						m_LoadingHndl = null;
					}
					m_Texture = m_SpriteHndl.Obj.texture;
					ApplyCharaIllustTexture();

					m_IsDonePrepare = true;
					SetStep(eStep.Play);
					break;

				case eStep.Play:
					m_Camera.enabled = true;
					m_Camera.orthographicSize = 3.75f;
					m_AdjustOrthographicCamera.enabled = false;
					// The model is shown and every emitter is killed, so each play starts without
					// particles left from the previous one.
					m_BodyObj.SetActive(true);

					int particleNum = m_MsbHndl.GetParticleEmitterNum();
					for (int i = 0; i < particleNum; i++)
					{
						GalvitiaParticleEmitter emitter = m_MsbHndl.GetParticleEmitter(i);
						if (emitter != null)
						{
							emitter.Kill();
						}
					}
					m_GalvitiaAnimCtrl.Play(PLAY_KEY, 0f, WrapMode.ClampForever);
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_FRIEND_CUTIN );//サポートメンバーカットインSE
					SetStep(eStep.Play_Wait);
					break;

				case eStep.Play_Wait:
					if (IsPlaying())
					{
						// 終了待ち
						break;
					}
					// When playback ends, the camera and model are hidden and the controller is
					// paused. Step None then makes IsCompletePlay true.
					m_Camera.enabled = false;
					m_BodyObj.SetActive(false);
					m_GalvitiaAnimCtrl.Pause();
					SetStep(eStep.None);
					break;
			}
		}

		// ==================================================================================================================================
		// public メソッド

		public void Play(int charaID)
		{
			bool isCharaChanged = m_CharaID != charaID;
			m_CharaID = charaID;
			// The camera is turned off at once and turned back on in the Play step.
			m_Camera.enabled = false;
			if (!m_IsDonePrepare)
			{
				// 初回再生時は準備
				SetStep(eStep.Prepare);
			}
			else if (isCharaChanged)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHndl);
				m_SpriteHndl = null;
				SetStep(eStep.Prepare);
			}
			else
			{
				ApplyCharaIllustTexture();
				SetStep(eStep.Play);
			}
		}

		public bool IsCompletePlay()
		{
			return m_Step == eStep.None;
		}

		public bool IsPrepareError()
		{
			return m_Step == eStep.Prepare_Error;
		}

		public void Destroy()
		{
			// The model, texture and handler references are only dropped, and the next Play builds
			// everything again.
			m_IsDonePrepare = false;
			SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHndl);
			m_SpriteHndl = null;
			m_BaseTransform = null;
			m_MsbHndl = null;
			m_BodyObj = null;
			m_Texture = null;
		}

		// ==================================================================================================================================
		// private メソッド

		private void SetStep(eStep step)
		{
			m_Step = step;
		}

		/// <summary>
		/// Does nothing if the texture, the "chara" part, its renderer or its material is missing.
		/// Reading Renderer.material gives this renderer its own material instance.
		/// </summary>
		private void ApplyCharaIllustTexture()
		{
			if(m_Texture != null)
			{
				MsbObjectHandler hndl = m_MsbHndl.GetMsbObjectHandlerByName(OBJ_CHARA_ILLUST);
				if(hndl != null)
				{
					Renderer rendere = hndl.GetRenderer();
					if(rendere != null)
					{
						if(rendere.material != null)
						{
							GalvitiaShaderUtility.SetTexture(rendere.material, m_Texture, eTextureType.eTextureType_Albedo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Plays always use ClampForever, so playback ends once normalized time reaches 1.
		/// </summary>
		private bool IsPlaying()
		{
			if (m_GalvitiaAnimCtrl.m_NormalizedPlayTime < 1f)
			{
				//終了していない場合
				return true;// 終了していない
			}

			return false;
		}

		// ==================================================================================================================================
		// define

		private enum eStep
		{
			None = -1,

			Prepare = 0,
			Prepare_Wait,
			Prepare_Error,

			Play,
			Play_Wait,
		}
	}
}

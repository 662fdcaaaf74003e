/*
 * Runs a per-frame step machine that previews enemy characters, their animations and effects. It
 * waits for GameSystem to become available, selects the first enemy resource, loads the configured
 * effect list, and then idles in Main. No character is created on this first pass. Pressing the
 * apply button sends Main through Destroy_0, Destroy_1, Prepare and Prepare_Wait and back to Main.
 * That path tears down the current character, unloads character resources and instantiates the one
 * for m_ResourceID. Every public button handler returns early unless the step is Main, and
 * LateUpdate refreshes the animation readout only in that step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    public class EnemyViewerMain : MonoBehaviour
	{
        [SerializeField] private SpriteRenderer m_BG;
        [SerializeField] private InputField m_ResourceIDText;
		[SerializeField] private Text m_LocatorText;
		[SerializeField] private Text m_EffectIDText;
		[SerializeField] private Text m_AnimKeyText;
		[SerializeField] private Text m_AnimInfoText;
		[SerializeField] private Toggle m_ToggleBG;
		[SerializeField] private Camera m_Camera;
		/// <summary>
		/// OnChangedZoom maps a slider value in 0..1 linearly onto this range; with 0.5 and 1.3, a
		/// value of 0.5 gives an orthographic size of 0.9.
		/// </summary>
		[SerializeField] private float m_CameraSizeMin = 0.5f;
		[SerializeField] private float m_CameraSizeMax = 1.3f;
		/// <summary>
		/// These effects are loaded once in EffectPrepare, and the effect arrows cycle through this
		/// same array by m_EffectIndex.
		/// </summary>
		[SerializeField] private string[] m_LoadingEffectIDs;

		private CharacterHandler m_CharaHndl;

		/// <summary>
		/// Stays -1 until the First step copies the resource ID of the first entry in the enemy
		/// resource list.
		/// </summary>
		private int m_ResourceID = -1;
		private string m_EffectID = string.Empty;

		private int m_EffectIndex;
		private int m_AnimIndex;
		private string m_AnimKey;

		private CharacterDefine.eLocatorIndex m_LocatorIndex;

		private eStep m_Step = eStep.None;

		private enum eStep
		{
			None = -1,

			First = 0,
			EffectPrepare,
			EffectPrepare_Wait,
			Prepare,
			Prepare_Wait,
			Main,

			Destroy_0,
			Destroy_1,
		}

		private void Start()
		{
			m_ResourceIDText.text = string.Empty;
			SetAnimInfoText(string.Empty);
			m_Step = eStep.First;
		}

		private void Update()
		{
			// Space pauses the editor so the current frame of an animation or effect can be
			// inspected.
			if (Input.GetKeyDown(KeyCode.Space))
			{
				Debug.Break();
			}

			switch (m_Step)
			{
				case eStep.First:
				{
					// Nothing can start until GameSystem exists and reports itself available, so
					// this step polls every frame.
					if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
					{
						break;
					}

					// Only selects the ID and shows it in the input field; the character itself is
					// created later, when the apply button runs the Prepare step.
					ApplyResourceID(0);
					m_Step = eStep.EffectPrepare;
				}
				break;

                case eStep.EffectPrepare:
                {
                    if (m_LoadingEffectIDs != null)
                    {
                        EffectManager mng = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng;
                        for (int i = 0; i < m_LoadingEffectIDs.Length; ++i)
                        {
                            string effectID = m_LoadingEffectIDs[i];
                            // An empty pack key means the effect is loaded on its own; otherwise
                            // the whole pack that contains it is loaded.
                            string packKey = mng.CheckPackEffect(effectID);
                            if (string.IsNullOrEmpty(packKey))
                            {
                                mng.LoadSingleEffect(effectID, false);
                            }
                            else
                            {
                                mng.LoadPack(packKey);
                            }
                        }
                    }
                    m_Step = eStep.EffectPrepare_Wait;
                }
                break;

                case eStep.EffectPrepare_Wait:
                {
					// Waits until the effect manager reports that nothing is still loading.
					if (SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny())
                    {
                        break;
                    }

					// 初期化も兼ねているので.
					m_EffectIndex = 0;
					// From here the machine goes straight to Main without a character, so
					// animation controls do nothing and effects play at the origin until a
					// character is applied.
					ApplyEffect();

                    m_Step = eStep.Main;
                }
                break;

                case eStep.Prepare:
				{
					CharacterParam charaParam = new CharacterParam();
					// The instance is named "CHARA_" followed by the resource ID, for example
					// CHARA_12 for ID 12.
					m_CharaHndl = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.InstantiateCharacter(
							charaParam
						, null
						, null
						, eCharaResourceType.Enemy
						, m_ResourceID
						, CharacterDefine.eMode.Viewer
						, false
						, CharacterDefine.eFriendType.None
						, "CHARA_" + m_ResourceID
                        , null);

					if (m_CharaHndl != null)
					{
						m_CharaHndl.Prepare();
						m_Step = eStep.Prepare_Wait;
						Debug.LogFormat(String_Ext.Green("Prepare Start >>> ResourceID:{0}"), m_ResourceID);
					}
					else
					{
						// On failure the step still returns to Main so the UI stays usable, and
						// the null handle makes the animation and locator code skip.
						m_Step = eStep.Main;
						Debug.LogErrorFormat("Instantiate() is failed. resourceID:{0}", m_ResourceID);
					}
				}
				break;

				case eStep.Prepare_Wait:
				{
					// Polls the handle every frame until its resources are ready.
					if (m_CharaHndl.IsPreparing())
					{
						break;
					}

					// Each new character starts at the first viewer animation key, is played
					// immediately and is placed at the world origin.
					m_AnimIndex = 0;
					ApplyAnim();
					m_CharaHndl.CacheTransform.position = new Vector3(0f, 0f, 0f);

					m_Step = eStep.Main;
				}
				break;

				case eStep.Main:
				{
				}
				break;

				case eStep.Destroy_0:
				{
					// アニメーション情報.
					SetAnimInfoText(string.Empty);

					// The character is destroyed before UnloadAll is requested, so the unload does
					// not run while the character is still in use.
					if (m_CharaHndl != null)
					{
						// 先にデストロイしておく.
						SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.DestroyChara(m_CharaHndl);
						m_CharaHndl = null;
					}

					// 現在の全アンロード.
					SingletonMonoBehaviour<GameSystem>.Inst.CharaResMng.UnloadAll(false);

					m_Step = eStep.Destroy_1;
				}
				break;

				case eStep.Destroy_1:
				{
					// Waits for the unload to finish before Prepare loads the next character's
					// resources.
					if (!SingletonMonoBehaviour<GameSystem>.Inst.CharaResMng.IsCompleteUnloadAll())
					{
						break;
					}

					// アンロード系.
					SingletonMonoBehaviour<GameSystem>.Inst.RequesetUnloadUnusedAssets(true);

					// Returning to Prepare instantiates whatever m_ResourceID holds now.
					m_Step = eStep.Prepare;
				}
				break;
			}
        }

        private void LateUpdate()
        {
            switch(m_Step)
            {
                case eStep.Main:
                {
                    UpdateAnimInfo();
                }
                break;
            }
        }

		private void ToggleCharaIndex(bool isRight)
		{
			EnemyResourceListDB listDB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.EnemyResourceListDB;

			// Linear search for the current ID. If the ID was typed by hand and is not in the
			// list, paramIndex stays -1 and the arrows do nothing.
			int paramIndex = -1;
			for (int i = 0; i < listDB.m_Params.Length; ++i)
			{
				if (listDB.m_Params[i].m_ResourceID == m_ResourceID)
				{
					paramIndex = i;
					break;
				}
			}

			if (paramIndex == -1)
			{
				return;
			}

			// Wraps around the list; with 3 entries, right from index 2 gives 0 and left from
			// index 0 gives 2.
			if (isRight)
			{
				paramIndex++;
				if (paramIndex >= listDB.m_Params.Length)
				{
					paramIndex = 0;
				}
			}
			else
			{
				paramIndex--;
				if (paramIndex < 0)
				{
					paramIndex = listDB.m_Params.Length - 1;
				}
			}

			ApplyResourceID(paramIndex);
		}

		private void ApplyResourceID(int paramIndex)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// paramIndex must be a valid index into m_Params. The new ID is only shown here and
			// takes effect when the apply button is pressed.
			m_ResourceID = dbMng.EnemyResourceListDB.m_Params[paramIndex].m_ResourceID;
            m_ResourceIDText.text = m_ResourceID.ToString();
		}

		public void OnDecideApplyCharaButton()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			// The ID is checked before teardown, so an unknown ID leaves the current character in
			// place.
			if (!SingletonMonoBehaviour<GameSystem>.Inst.DbMng.EnemyResourceListDB.IsExistParam(m_ResourceID))
			{
				Debug.LogErrorFormat("Error!!! >>> ResourceID:{0} is not exist.", m_ResourceID);
				return;
			}

			m_Step = eStep.Destroy_0;
		}

		public void OnValueChangedChara()
		{
			int num;
			// Non-numeric input is ignored and the previous ID is kept. Writing the parsed value
			// back normalises the text, so "007" becomes "7".
			if (int.TryParse(m_ResourceIDText.text, out num))
			{
				m_ResourceID = num;
                m_ResourceIDText.text = m_ResourceID.ToString();
			}
		}

		public void OnDecideChara_L()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleCharaIndex(false);
		}

		public void OnDecideChara_R()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleCharaIndex(true);
        }

		private void ToggleLocatorIndex(bool isRight)
		{
			if (isRight)
			{
				// Right wraps from Num back to Body; left, going below zero, wraps to OverHead.
				m_LocatorIndex++;
				if (m_LocatorIndex >= CharacterDefine.eLocatorIndex.Num)
				{
					m_LocatorIndex = CharacterDefine.eLocatorIndex.Body;
				}
			}
			else
			{
				m_LocatorIndex--;
				if (m_LocatorIndex < 0)
				{
					m_LocatorIndex = CharacterDefine.eLocatorIndex.OverHead;
				}
			}

			ApplyLocator();
		}

		private void ApplyLocator()
		{
			m_LocatorText.text = m_LocatorIndex.ToString();
		}

		public void OnDecideLocator_L()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleLocatorIndex(false);
		}

		public void OnDecideLocator_R()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleLocatorIndex(true);
		}

		private void ToggleEffectIndex(bool isRight)
		{
			// With no configured effects, the effect arrows do nothing.
			if (m_LoadingEffectIDs == null || m_LoadingEffectIDs.Length <= 0)
			{
				return;
			}

			if (isRight)
			{
				m_EffectIndex++;
				if (m_EffectIndex >= m_LoadingEffectIDs.Length)
				{
					m_EffectIndex = 0;
				}
			}
			else
			{
				m_EffectIndex--;
				if (m_EffectIndex < 0)
				{
					m_EffectIndex = m_LoadingEffectIDs.Length - 1;
				}
			}

			ApplyEffect();
		}

		private void ApplyEffect()
		{
			if (m_LoadingEffectIDs == null || m_LoadingEffectIDs.Length <= 0)
			{
				return;
			}

			// The displayed text is also the ID that OnClickEffectPlayButton plays.
			m_EffectIDText.text = m_LoadingEffectIDs[m_EffectIndex];
			m_EffectID = m_EffectIDText.text;
		}

		public void OnDecideEffect_L()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleEffectIndex(false);
		}

		public void OnDecideEffect_R()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleEffectIndex(true);
		}

		public void OnClickEffectPlayButton()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			if (string.IsNullOrEmpty(m_EffectID))
			{
				return;
			}

			Vector3 position = Vector3.zero;
			// Without a character the effect plays at the origin; otherwise it plays at the
			// selected locator. In both cases it is turned 180 degrees around Y.
			if (m_CharaHndl != null)
			{
				position = m_CharaHndl.CharaAnim.GetLocatorPos(m_LocatorIndex);
			}
			SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.Play(m_EffectID, position, Quaternion.Euler(0f, 180f, 0f), Vector3.one);
		}

		private void ToggleAnimIndex(bool isRight)
		{
			if (m_CharaHndl == null)
			{
				return;
			}

			if (m_CharaHndl.CharaAnim == null)
			{
				return;
			}

			if (m_CharaHndl.CharaResource == null)
			{
				return;
			}

			if (isRight)
			{
				m_AnimIndex++;
				// Cycles through the character resource's viewer animation keys with the same
				// wrap-around as the other arrows.
				if (m_AnimIndex >= m_CharaHndl.CharaResource.AnimKeyForViewer.Length)
				{
					m_AnimIndex = 0;
				}
			}
			else
			{
				m_AnimIndex--;
				if (m_AnimIndex < 0)
				{
					m_AnimIndex = m_CharaHndl.CharaResource.AnimKeyForViewer.Length - 1;
				}
			}

			ApplyAnim();
		}

		private void ApplyAnim(bool isPlay = true)
		{
			if (m_CharaHndl == null)
			{
				return;
			}

			if (m_CharaHndl.CharaAnim == null)
			{
				return;
			}

			if (m_CharaHndl.CharaResource == null)
			{
				return;
			}

			m_AnimKeyText.text = m_CharaHndl.CharaResource.AnimKeyForViewer[m_AnimIndex];
			m_AnimKey = m_AnimKeyText.text;

			// With the default isPlay, the animation loops from time 0 and faces right.
			if (isPlay)
			{
				m_CharaHndl.CharaAnim.PlayAnim(m_AnimKey, WrapMode.Loop, 0f);
				m_CharaHndl.CharaAnim.ChangeDir(CharacterDefine.eDir.R, false);
				Debug.LogFormat("Play:{0}", m_AnimKey);
			}
		}

		public void OnDecideAnim_L()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleAnimIndex(false);
		}

		public void OnDecideAnim_R()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			ToggleAnimIndex(true);
		}

		private void UpdateAnimInfo()
		{
			if (m_CharaHndl == null)
			{
				return;
			}
			if (m_CharaHndl.CharaAnim == null)
			{
				return;
			}
			if (m_CharaHndl.CharaResource == null)
			{
				return;
			}

			// The variable named elapsed holds GetMaxSec, so the second line reads current/maximum
			// seconds, for example "Sec : 0.50/1.20".
			int frame = m_CharaHndl.CharaAnim.GetPlayingFrame(m_AnimKey, 0);
			float sec = m_CharaHndl.CharaAnim.GetPlayingSec(m_AnimKey, 0);
			float elapsed = m_CharaHndl.CharaAnim.GetMaxSec(m_AnimKey, 0);
			
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Frame : ");
            sb.Append(frame);
            sb.Append("\n");
            sb.Append("Sec : ");
            sb.Append(sec.ToString("f2"));
            sb.Append("/");
            sb.Append(elapsed.ToString("f2"));
            sb.Append("\n");

			SetAnimInfoText(sb.ToString());
		}

		private void SetAnimInfoText(string txt)
		{
			m_AnimInfoText.text = txt;
		}

		public void OnToggleBG(bool value)
		{
			// Reads the toggle's own state and ignores the value argument.
			m_BG.enabled = m_ToggleBG.isOn;
		}

		public void OnChangedZoom(float value)
		{
			// Same linear zoom mapping as the field range above: 0 gives the minimum size and 1
			// gives the maximum.
			m_Camera.orthographicSize = m_CameraSizeMin + (m_CameraSizeMax - m_CameraSizeMin) * value;
		}
	}
}

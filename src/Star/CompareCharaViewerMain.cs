/*
 * Loads each character ID in m_CharaIDs as a viewer-mode character with its class's default
 * weapon, lays the characters out in a centred grid, and plays one shared animation key on all of
 * them for side-by-side comparison. Update runs a step machine: it waits for GameSystem to be
 * available, creates and prepares every handler, waits until none is still preparing, and then
 * positions them and applies the first animation. UI callbacks act only once the Main step is
 * reached. They change the shared animation index, the forced facial ID, weapon and background
 * visibility, and camera zoom. The first handler's animation key list is copied onto the others,
 * so one index means the same key for every character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	/// <summary>
	/// キャラ比較ビュワーのメイン処理.
	/// </summary>
	public class CompareCharaViewerMain : MonoBehaviour
	{
		/// <summary>
		/// Character IDs looked up in CharaListDB during Prepare. One handler is created for each
		/// ID that instantiates successfully, in this order, which also fixes the grid order.
		/// </summary>
		[SerializeField]
		private int[] m_CharaIDs;

		[SerializeField]
		private Text m_AnimKeyText;

		[SerializeField]
		private Text m_FacialIDText;

		[SerializeField]
		private Toggle m_ToggleForceFacial;

		[SerializeField]
		private Toggle m_ToggleWeapon;

		[SerializeField]
		private Toggle m_ToggleBG;

		[SerializeField]
		private GameObject m_BG;

		/// <summary>
		/// World-space spacing between grid cells: x is the gap between columns and y the gap
		/// between rows.
		/// </summary>
		[SerializeField]
		private Vector2 m_IntervalPos = new Vector2(0.25f, 1f);

		/// <summary>
		/// Characters per row; it is also used as a divisor in the layout, so it must be above
		/// zero.
		/// </summary>
		[SerializeField]
		private int m_ColumnNum = 5;

		[SerializeField]
		private Camera m_Camera;

		/// <summary>
		/// Orthographic size at zoom slider value 0; m_CameraSizeMax is the size at 1.
		/// </summary>
		[SerializeField]
		private float m_CameraSizeMin = 0.5f;

		[SerializeField]
		private float m_CameraSizeMax = 1.3f;

		/// <summary>
		/// Animation keys for which ApplyAnim switches automatic blinking on; any other key turns
		/// blinking off unless facial forcing is active.
		/// </summary>
		private readonly string[] BLINK_ANIM_KEY_LIST = new string[]
		{
			"idle",
			"room_idle_L",
			"room_idle_R",
			"room_idle_skirt_L",
			"room_idle_skirt_R",
			"room_walk_L",
			"room_walk_R",
			"room_sit_st_L",
			"room_sit_lp_L",
			"room_sit_ed_L",
			"room_sit_st_R",
			"room_sit_lp_R",
			"room_sit_ed_R",
		};

		//-------------------------------

		private List<CharacterHandler> m_CharaHndls;
		/// <summary>
		/// Position in the shared AnimKeyForViewer list; ToggleAnimIndex wraps it at both ends.
		/// </summary>
		private int m_AnimIndex;
		private string m_AnimKey;
		private bool m_IsWeaponRender = true;
		private bool m_IsForceFacial;
		/// <summary>
		/// Facial ID applied while forcing is on; ToggleFacialIndex keeps it between 0 and 99.
		/// </summary>
		private int m_FacialIndex = 0;

		private eStep m_Step = eStep.None;

		// Use this for initialization
		void Start()
		{
			m_Step = eStep.First;
		}

		// Update is called once per frame
		void Update()
		{
			// Space pauses the editor via Debug.Break so a single frame can be inspected.
			if (Input.GetKeyDown(KeyCode.Space))
			{
				Debug.Break();
			}

			switch (m_Step)
			{
				case eStep.First:
					{
						// Stays in First and retries every frame until the GameSystem singleton
						// exists and reports itself available, since the databases and the
						// character manager come from it.
						if (SingletonMonoBehaviour<GameSystem>.Inst == null)
						{
							break;
						}
						if (SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
						{
							break;
						}

						m_Step = eStep.Prepare;
					}
					break;

				case eStep.Prepare:
					{
						m_CharaHndls = new List<CharacterHandler>();

						DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

						for (int i = 0; i < m_CharaIDs.Length; i++)
						{
							int charaID = m_CharaIDs[i];
							CharacterListDB_Param charaParam = dbMng.CharaListDB.GetParam(charaID);

							//クラス情報を求めて、デフォルト武器IDを取得する
							ClassListDB_Param uniqueClassParam = dbMng.ClassListDB.GetParam((eClassType)charaParam.m_Class);
							// The weapon comes from the character's class entry in ClassListDB,
							// not from the character row.
							int defaultWeaponID = uniqueClassParam.m_DefaultWeaponID;

							// キャラパラメータ.
							CharacterParam charaData = new CharacterParam();
							CharacterUtility.SetupCharacterParam(charaData, 0L, charaParam.m_CharaID, 1, 99, 0L, 0);

							// デフォルト武器パラメータ.
							WeaponParam wpnParam = new WeaponParam();
							CharacterUtility.SetupWeaponParam(wpnParam, 1L, defaultWeaponID, 1, 0L, 1, 0L);

							//キャラハンドラを生成する
							CharacterHandler charaHndl = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.InstantiateCharacter(charaData, null, wpnParam, eCharaResourceType.Player, charaParam.m_ResourceID, CharacterDefine.eMode.Viewer, true, CharacterDefine.eFriendType.None, "CHARA_" + charaParam.m_CharaID, null);
							if (charaHndl != null)
							{
								// Parks the model far below the view until the layout in
								// Prepare_Wait moves it, so it is not seen at the origin while
								// loading.
								charaHndl.CacheTransform.position = new Vector3(0f, -10000f, 0f);
								// Weapon visibility follows the current toggle state, so new
								// handlers match the UI.
								charaHndl.SetEnableRenderWeapon(m_IsWeaponRender);

								charaHndl.Prepare();

								// The step only advances if at least one handler was created.
								m_Step = eStep.Prepare_Wait;

								m_CharaHndls.Add(charaHndl);
							}
						}
					}
					break;

				case eStep.Prepare_Wait:
					{
						bool isWait = false;
						// Waits while any handler is still preparing, because layout and animation
						// need every model loaded.
						for (int i = 0; i < m_CharaHndls.Count; i++)
						{
							if (m_CharaHndls[i].IsPreparing())
							{
								isWait = true;
								break;
							}
						}

						if (isWait)
						{
							break;
						}

						string[] animKeyForViewer = null;

						// キャラごとの表示位置を調整する.
						for (int i = 0; i < m_CharaHndls.Count; i++)
						{
							// Turns every character to face left to begin with; ApplyAnim may turn
							// it right for keys ending in R.
							m_CharaHndls[i].CharaAnim.ChangeDir(CharacterDefine.eDir.L, false);
							// The first handler's key list becomes shared: it is written onto each
							// later handler so that m_AnimIndex selects the same key for all of
							// them.
							if (animKeyForViewer == null)
							{
								// このキャラに設定されているのは全キャラ共通になる.
								animKeyForViewer = m_CharaHndls[i].CharaResource.AnimKeyForViewer;
							}
							else
							{
								m_CharaHndls[i].CharaResource.AnimKeyForViewer = animKeyForViewer;
							}

							// XYずつずらす.
							int columNo = i % m_ColumnNum;
							int rowNo = i / m_ColumnNum;

							// Worked example with 5 columns, 7 characters and spacing (0.25, 1).
							// num is 5, so adjustPosX = -4 / 2 * 0.25 = -0.5. (7 - 1) / 5 is 1 by
							// integer division, so adjustPosY = -0.5. Character 0 lands at (-0.5,
							// -0.5) and character 6 (column 1, row 1) at (-0.25, 0.5), which
							// centres the grid on the origin.
							int num = Mathf.Min(m_ColumnNum, m_CharaHndls.Count);
							float adjustPosX = -1 * (num - 1) / 2f * this.m_IntervalPos.x;
							float adjustPosY = -1 * ((m_CharaHndls.Count - 1) / this.m_ColumnNum) * this.m_IntervalPos.y / 2f;

							m_CharaHndls[i].CacheTransform.position = new Vector3(columNo * m_IntervalPos.x + adjustPosX, rowNo * m_IntervalPos.y + adjustPosY, 0f);
						}

						m_AnimIndex = 0;
						// Starts every character on the first key, with playback.
						ApplyAnim(true);

						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					{
					}
					break;
			}
		}

		/// <summary>
		/// Steps m_AnimIndex one key right or left, wrapping by the length of the first handler's
		/// key list, then replays. For a 4-key list, going right from 3 gives 0 and going left from
		/// 0 gives 3. Returns without change if the first handler or its animation or resource
		/// parts are missing.
		/// </summary>
		private void ToggleAnimIndex(bool isRight)
		{
			CharacterHandler leaderCharaHndl = this.m_CharaHndls[0];
			if (leaderCharaHndl == null)
			{
				return;
			}
			if (leaderCharaHndl.CharaAnim == null)
			{
				return;
			}
			if (leaderCharaHndl.CharaResource == null)
			{
				return;
			}

			//-------------------

			if (isRight)
			{
				m_AnimIndex++;
				if (leaderCharaHndl.CharaResource.AnimKeyForViewer.Length <= m_AnimIndex)
				{
					m_AnimIndex = 0;
				}
			}
			else
			{
				m_AnimIndex--;
				if (m_AnimIndex < 0)
				{
					m_AnimIndex = leaderCharaHndl.CharaResource.AnimKeyForViewer.Length - 1;
				}
			}

			ApplyAnim(true);
		}

		/// <summary>
		/// Plays the key at m_AnimIndex on every handler, skipping handlers with missing parts or a
		/// list too short for the index. The label and m_AnimKey are rewritten for each handler, so
		/// they end up holding the last handled character's key. With isPlay false, only the label
		/// and m_AnimKey change.
		/// </summary>
		private void ApplyAnim(bool isPlay = true)
		{
			for (int i = 0; i < this.m_CharaHndls.Count; i++)
			{
				CharacterHandler charaHndl = this.m_CharaHndls[i];
				if (charaHndl == null)
				{
					continue;
				}
				if (charaHndl.CharaAnim == null)
				{
					continue;
				}
				if (charaHndl.CharaResource == null)
				{
					continue;
				}
				if (charaHndl.CharaResource.AnimKeyForViewer.Length <= m_AnimIndex)
				{
					continue;
				}

				//表示書き換え
				this.m_AnimKeyText.text = charaHndl.CharaResource.AnimKeyForViewer[m_AnimIndex];
				m_AnimKey = this.m_AnimKeyText.text;

				if (isPlay)
				{
					charaHndl.CharaAnim.PlayAnim(m_AnimKey, WrapMode.Loop, 0f, 0f);

					{
						//向きの修正
						string[] split = m_AnimKey.Split('_');
						// Direction comes from the key's last underscore-separated token:
						// "room_walk_R" ends in R and faces right, while "idle" splits into one
						// token and faces left.
						if (split[split.Length - 1] == "R")
						{
							charaHndl.CharaAnim.ChangeDir(CharacterDefine.eDir.R, false);
						}
						else
						{
							charaHndl.CharaAnim.ChangeDir(CharacterDefine.eDir.L, false);
						}
					}

					//瞬き処理
					bool is_blink = false;
					// With facial forcing on, blink and facial are left as ApplyFacial set them.
					if (m_IsForceFacial == false)
					{
						for (int j = 0; j < this.BLINK_ANIM_KEY_LIST.Length; j++)
						{
							if (this.BLINK_ANIM_KEY_LIST[j] == m_AnimKey)
							{
								is_blink = true;
								break;
							}
						}
						charaHndl.CharaAnim.SetBlink(is_blink);
						if (is_blink == false)
						{
							// The abnormal key gets no blink. It gets a facial from
							// FACIAL_ID_ABNORMAL_BATTLE, indexed by the character's current
							// direction, which was set just above.
							if (this.m_AnimKey == "abnormal")
							{
								charaHndl.CharaAnim.SetFacial(CharacterDefine.FACIAL_ID_ABNORMAL_BATTLE[(int)charaHndl.CharaAnim.Dir]);
							}
						}
					}

					Debug.LogFormat("Play:{0}, isBlink:{1}", this.m_AnimKey, is_blink);
				}
			}
		}

		/// <summary>
		/// Button handler; it is ignored before the Main step, when the handlers and key lists are
		/// not yet ready.
		/// </summary>
		public void OnDecideAnim_L()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}
			this.ToggleAnimIndex(false);
		}

		public void OnDecideAnim_R()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}
			this.ToggleAnimIndex(true);
		}

		/// <summary>
		/// Moves the facial ID one step and wraps it within 0 to 99: right from 99 gives 0, and
		/// left from 0 gives 99. Nothing changes unless forcing is on, and a missing part on any
		/// handler stops the whole call.
		/// </summary>
		private void ToggleFacialIndex(bool isRight)
		{
			for (int i = 0; i < this.m_CharaHndls.Count; i++)
			{
				CharacterHandler charaHndl = this.m_CharaHndls[i];
				if (charaHndl == null)
				{
					return;
				}
				if (charaHndl.CharaAnim == null)
				{
					return;
				}
				if (charaHndl.CharaResource == null)
				{
					return;
				}

				//強制フェイシャルがONでない場合は操作を受け付けない
				if (this.m_IsForceFacial == false)
				{
					return;
				}
			}

			if (isRight)
			{
				this.m_FacialIndex++;
				if (this.m_FacialIndex >= 100)
				{
					this.m_FacialIndex = 0;
				}
			}
			else
			{
				this.m_FacialIndex--;
				if (this.m_FacialIndex < 0)
				{
					this.m_FacialIndex = 99;
				}
			}

			ApplyFacial();
		}

		/// <summary>
		/// Shows m_FacialIndex on the label, sets it as the facial on each handler and turns
		/// blinking off. It stops at the first handler with a missing part, leaving later handlers
		/// unchanged.
		/// </summary>
		private void ApplyFacial()
		{
			//フェイシャルのIDを変更する
			for (int i = 0; i < this.m_CharaHndls.Count; i++)
			{
				CharacterHandler charaHndl = this.m_CharaHndls[i];
				if (charaHndl == null)
				{
					return;
				}
				if (charaHndl.CharaAnim == null)
				{
					return;
				}
				if (charaHndl.CharaResource == null)
				{
					return;
				}

				//強制フェイシャルがONでない場合は操作を受け付けない
				if (this.m_IsForceFacial == false)
				{
					return;
				}

				this.m_FacialIDText.text = m_FacialIndex.ToString();
				charaHndl.CharaAnim.SetFacial(m_FacialIndex);
				charaHndl.CharaAnim.SetBlink(false);
			}
		}

		/// <summary>
		/// The facial buttons are likewise ignored until the Main step.
		/// </summary>
		public void OnDecideFacial_L()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}
			this.ToggleFacialIndex(false);
		}

		public void OnDecideFacial_R()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}
			this.ToggleFacialIndex(true);
		}

		public void OnToggleForceFacial(bool value)
		{
			// The toggle's own isOn is read, not the value argument. Switching on applies the
			// stored facial ID at once. Switching off replays the current animation so that
			// ApplyAnim restores blinking and facial for that key.
			this.m_IsForceFacial = this.m_ToggleForceFacial.isOn;
			for (int i = 0; i < this.m_CharaHndls.Count; i++)
			{
				CharacterHandler charaHndl = this.m_CharaHndls[i];
				if (charaHndl == null)
				{
					continue;
				}
				if (charaHndl.CharaAnim == null)
				{
					continue;
				}
				if (charaHndl.CharaResource == null)
				{
					continue;
				}
			}
			if (this.m_IsForceFacial)
			{
				ApplyFacial();
			}
			else
			{
				ApplyAnim(true);
			}
		}

		public void OnToggleWeapon(bool value)
		{
			// Applies the new state to every existing handler; m_IsWeaponRender also sets the
			// starting state of handlers created later in Prepare.
			m_IsWeaponRender = m_ToggleWeapon.isOn; 
			for (int i = 0; i < m_CharaHndls.Count; i++)
			{
				m_CharaHndls[i].SetEnableRenderWeapon(this.m_IsWeaponRender);
			}
		}

		public void OnToggleBG(bool value)
		{
			m_BG.SetActive(m_ToggleBG.isOn);
		}

		public void OnChangedZoom(float value)
		{
			// Maps the slider value linearly between the two sizes: with the defaults 0.5 and 1.3,
			// a value of 0.5 gives 0.9.
			m_Camera.orthographicSize = m_CameraSizeMin + (m_CameraSizeMax - m_CameraSizeMin) * value;
		}

		//-------------------------------

		private enum eStep
		{
			None = -1,

			First,
			Prepare,
			Prepare_Wait,

			Main,

			Destroy_0,
			Destroy_1,
		}
	}
}

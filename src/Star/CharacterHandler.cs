/*
 * MonoBehaviour for one character. It owns the resource loader and the animation component, and in
 * battle mode only a battle component, and it drives them every frame. Setup must run first.
 * Prepare then starts loading once, and Update polls the loader until it is done, runs the battle
 * setup again with the loaded resources, and only then lets animation and battle update. Loaded
 * models, shadow and clips come in through the Setup* methods, which forward them to the animation
 * component. Each weapon keeps a default render state, so a temporary hide can be undone.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// キャラクター1体 : パラメータ、リソース (CharacterResource)、アニメ (CharacterAnim)、バトル (CharacterBattle) をまとめる
	/// </summary>
	public class CharacterHandler : MonoBehaviour
	{
		/// <summary>
		/// Shared by all handlers. The pre-increment in Setup makes IDs start at 1, and they are
		/// not reused while the program runs.
		/// </summary>
		private static int s_UniqueIDCounter;

		/// <summary>
		/// Set once loading has been requested, so later Prepare calls do not start loading again.
		/// </summary>
		private bool m_IsRequestedPrepare;
		/// <summary>
		/// True once loading has finished and the battle setup has run; it gates Update and
		/// LateUpdate.
		/// </summary>
		private bool m_IsSetupedResource;
		/// <summary>
		/// Null means no override, and GetNickName then falls back to the named list.
		/// </summary>
		private string m_NickName;
		/// <summary>
		/// Indexed by eWeaponIndex; both weapons are shown by default.
		/// </summary>
		private bool[] m_DefaultEnableRenderWeapons = new bool[] { true, true };

		public Transform CacheTransform { get; private set; }
		public int UniqueID { get; private set; }

		public CharacterParam CharaParam { get; private set; }
		public NamedParam NamedParam { get; private set; }
		public WeaponParam WeaponParam { get; set; }
		public int CharaID { get { return CharaParam.CharaID; } }

		public CharacterDefine.eMode Mode { get; private set; }
		public bool IsUserControll { get; private set; }
		public CharacterDefine.eFriendType FriendType { get; private set; }
		/// <summary>
		/// Any value other than None counts as a friend.
		/// </summary>
		public bool IsFriendChara { get { return FriendType != CharacterDefine.eFriendType.None; } }

		public CharacterResource CharaResource { get; private set; }
		public CharacterAnim CharaAnim { get; private set; }
		/// <summary>バトルモードの時のみ</summary>
		public CharacterBattle CharaBattle { get; private set; }
		/// <summary>
		/// Null outside battle mode, because CharaBattle is only created in Setup for Battle.
		/// </summary>
		public BattleAIData BattleAIData { get { return (CharaBattle != null) ? CharaBattle.BattleAIData : null; } }

		public Collider TouchCollider { get; set; }

		/// <summary>CharacterManagerが生成直後に呼ぶ</summary>
		public void Setup(CharacterParam charaParam, NamedParam namedParam, WeaponParam weaponParam, eCharaResourceType resourceType, int resourceID, CharacterDefine.eMode mode, bool isUserControll, CharacterDefine.eFriendType friendType)
		{
			CacheTransform = transform;
			UniqueID = ++s_UniqueIDCounter;
			CharaParam = charaParam;
			NamedParam = namedParam;
			WeaponParam = weaponParam;
			Mode = mode;
			IsUserControll = isUserControll;
			FriendType = friendType;

			CharaResource = new CharacterResource();
			CharaResource.Setup(this, resourceType, resourceID);
			CharaAnim = new CharacterAnim(this);
			CharaAnim.Setup();
			// Only battle mode gets a battle component; the other modes leave CharaBattle null.
			if (mode == CharacterDefine.eMode.Battle)
			{
				CharaBattle = new CharacterBattle();
			}
		}

		public void Destroy()
		{
			if (CharaBattle != null)
			{
				CharaBattle.Destroy();
			}
			CharaAnim.Destroy();
			CharaResource.Destroy();
			// 破棄したリソースはもう更新しない (GameObject の破棄はフレームの終わり)
			m_IsRequestedPrepare = false;
			m_IsSetupedResource = false;
		}

		//============================================================
		// 準備

		/// <summary>リソースを読み込み、バトルならパラメータも設定する</summary>
		public void Prepare()
		{
			if (CharaBattle != null)
			{
				// Runs the parameter-only battle setup (true) on every call, even when loading was
				// already requested; the pass with false comes later in Update.
				CharaBattle.Setup(this, true);
			}
			if (!m_IsRequestedPrepare)
			{
				m_IsRequestedPrepare = true;
				CharaResource.Prepare();
			}
		}

		/// <summary>
		/// isParameterOnlyならバトルのパラメータだけを設定し、falseならリソースの読み込みを始める
		/// </summary>
		public void PrepareWithoutResourceSetup(bool isParameterOnly)
		{
			// With parameters only, no loading starts, so IsDonePreparePerfect stays false until
			// Prepare is called.
			if (isParameterOnly)
			{
				if (CharaBattle != null)
				{
					CharaBattle.Setup(this, true);
				}
			}
			else
			{
				Prepare();
			}
		}

		public bool IsPreparing()
		{
			return CharaResource.IsPreparing();
		}

		/// <summary>リソースの読み込みとそれを使う設定まで終わったか</summary>
		public bool IsDonePreparePerfect()
		{
			return m_IsSetupedResource;
		}

		private void Update()
		{
			CharaResource.Update();
			// Runs once: after it, m_IsSetupedResource blocks it from running again. Example:
			// Prepare is called, the loader is done three frames later, battle setup(false) runs,
			// and animation starts that same frame.
			if (m_IsRequestedPrepare && !m_IsSetupedResource && CharaResource.IsDonePrepare())
			{
				if (CharaBattle != null)
				{
					CharaBattle.Setup(this, false);
				}
				m_IsSetupedResource = true;
			}
			// Until setup finishes, only the loader advances each frame.
			if (!m_IsSetupedResource)
			{
				return;
			}
			CharaAnim.Update();
			if (CharaBattle != null)
			{
				CharaBattle.Update();
			}
		}

		private void LateUpdate()
		{
			// Uses the same gate as Update, so late updates begin on the frame the setup finishes.
			if (!m_IsSetupedResource)
			{
				return;
			}
			CharaAnim.LateUpdate();
			if (CharaBattle != null)
			{
				CharaBattle.LateUpdate();
			}
		}

		//============================================================
		// CharacterResourceが読み込んだものを設定する

		public void SetupCharaModel(GameObject[] modelObjs)
		{
			CharaAnim.AttachCharaModel(modelObjs);
		}

		public void SetupWeaponModel(GameObject[] modelObjs)
		{
			CharaAnim.AttachWeaponModel(modelObjs);
		}

		public void SetupShadow(GameObject shadowObj)
		{
			CharaAnim.AttachShadow(shadowObj);
		}

		public void SetupFacialAnimClip(GameObject obj)
		{
			// Replaces any earlier facial holder; GetComponent returns null when obj has no
			// GalvitiaAnimClipHolder.
			CharaAnim.m_FacialClipHolder = obj.GetComponent<GalvitiaAnimClipHolder>();
		}

		public void SetupAnimClip_Open(int partsIndex)
		{
			CharaAnim.AnimCtrlOpen(partsIndex);
		}

		public void SetupAnimClip(string actionKey, GameObject animClip, int partsIndex)
		{
			// A null clip is skipped, so that action gets no animation registered.
			if (animClip != null)
			{
				CharaAnim.AddAnim(actionKey, animClip.GetComponent<GalvitiaAnimClipHolder>(), partsIndex);
			}
		}

		// iTween.MoveTo の完了通知 (CharacterBattle.MoveToPosition* の oncomplete)
		public void OnCompleteMoveTo()
		{
			// Clears the moving flag when the move ends; CharaBattle exists only in battle mode.
			CharaBattle.IsMoveTo = false;
		}

		public void SetupAnimClip_Close(int partsIndex)
		{
			CharaAnim.AnimCtrlClose(partsIndex);
		}

		//============================================================
		// 表示

		private static void SetEnableRenderer(GameObject obj, bool isEnable)
		{
			if (obj != null)
			{
				// The true argument includes inactive children, so their renderers are toggled as
				// well.
				foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true))
				{
					r.enabled = isEnable;
				}
			}
		}

		/// <summary>本体と武器の描画</summary>
		public void SetEnableRender(bool isEnable)
		{
			if (CharaAnim.ModelSets != null)
			{
				foreach (CharacterAnim.ModelSet set in CharaAnim.ModelSets)
				{
					if (set != null)
					{
						SetEnableRenderer(set.m_Obj, isEnable);
					}
				}
			}
			for (int i = 0; i < m_DefaultEnableRenderWeapons.Length; i++)
			{
				// Weapons follow isEnable only where their default allows it, and the defaults
				// stay unchanged. Example: with defaults {true, false}, SetEnableRender(true)
				// shows L only, while false hides both.
				SetEnableRenderWeapon((CharacterDefine.eWeaponIndex)i, isEnable && m_DefaultEnableRenderWeapons[i], false);
			}
		}

		public void SetEnableRenderShadow(bool isEnable)
		{
			if (CharaAnim.m_ShadowMsbHndl != null)
			{
				SetEnableRenderer(CharaAnim.m_ShadowMsbHndl.gameObject, isEnable);
			}
		}

		/// <summary>武器の描画。isDefaultならRevertDefaultEnableRenderWeaponで戻す値にもする</summary>
		public void SetEnableRenderWeapon(CharacterDefine.eWeaponIndex index, bool isEnable, bool isDefault)
		{
			if (isDefault)
			{
				// The default is stored before the model check, so it is kept even if the weapon
				// model is not loaded yet.
				m_DefaultEnableRenderWeapons[(int)index] = isEnable;
			}
			CharacterAnim.ModelSet[] sets = CharaAnim.WeaponModelSets;
			// Does nothing if weapon models are missing, the array is shorter than the index, or
			// the slot is empty.
			if (sets != null && (int)index < sets.Length && sets[(int)index] != null)
			{
				SetEnableRenderer(sets[(int)index].m_Obj, isEnable);
			}
		}

		/// <summary>左右の武器の描画 (RevertDefaultEnableRenderWeaponで戻す値にもする)</summary>
		public void SetEnableRenderWeapon(bool isEnable)
		{
			SetEnableRenderWeapon(CharacterDefine.eWeaponIndex.L, isEnable, true);
			SetEnableRenderWeapon(CharacterDefine.eWeaponIndex.R, isEnable, true);
		}

		public void RevertDefaultEnableRenderWeapon()
		{
			for (int i = 0; i < m_DefaultEnableRenderWeapons.Length; i++)
			{
				// Restores each weapon to its stored default; passing false leaves the defaults
				// unchanged.
				SetEnableRenderWeapon((CharacterDefine.eWeaponIndex)i, m_DefaultEnableRenderWeapons[i], false);
			}
		}

		public void ResetScale()
		{
			// Resets only this object's local scale, setting every axis to 1.
			CacheTransform.localScale = Vector3.one;
		}

		//============================================================
		// 名前、ボイス

		/// <summary>SetNickNameで付けた名前、無ければ二つ名リストの名前</summary>
		public string GetNickName()
		{
			if (m_NickName != null)
			{
				return m_NickName;
			}
			NamedListDB namedListDB = GameSystem.Inst.DbMng.NamedListDB;
			if (namedListDB.IsExist(CharaParam.NamedType))
			{
				return namedListDB.GetParam(CharaParam.NamedType).m_NickName;
			}
			// The last fallback is the GameObject's name.
			return name;
		}

		public void SetNickName(string nickName)
		{
			m_NickName = nickName;
		}

		public void PlayVoice(string cueName, float volume = 1f)
		{
			// No voice plays when the resource reports that voice is not available.
			if (CharaResource.IsAvailableVoice)
			{
				GameSystem.Inst.SoundMng.PlayVOICE(CharaResource.VoiceCueSheetName, cueName, volume);
			}
		}

		public void PlayVoice(eSoundVoiceListDB cueID, float volume = 1f)
		{
			if (CharaResource.IsAvailableVoice)
			{
				// Looks up the cue by named type and cue ID instead of by this resource's cue
				// sheet name.
				GameSystem.Inst.SoundMng.PlayVOICE(CharaParam.NamedType, cueID, null, volume);
			}
		}

		public void PlayVoiceRandom(string[] cueNames)
		{
			if (cueNames != null && cueNames.Length > 0)
			{
				// The int overload of Random.Range excludes the upper bound, so the index runs
				// from 0 to Length - 1; a null or empty array plays nothing.
				PlayVoice(cueNames[Random.Range(0, cueNames.Length)]);
			}
		}
	}
}

/*
 * Attaches a character's body-part models, hand weapons and shadow, and drives their shared
 * animation state. AttachCharaModel fills m_ModelSets, and AttachWeaponModel reads that array to
 * find the hand bones. Playback calls fan out to every part's GalvitiaAnimCtrl, and the last key
 * and wrap mode are kept for direction swaps. Per-frame Update advances the blink cycle and
 * mesh-colour fade, and LateUpdate bobs the floating accessories. Facial expressions are set by
 * switching mesh visibility from key data in the head part's facial clip.
 */
namespace Star
{
	/// <summary>
	/// キャラクターのアニメーション管理クラス.
	/// </summary>
	public class CharacterAnim
	{
		/// <summary>保有者.</summary>
		private CharacterHandler m_Owner;

		//=====================================================================

		/// <summary>
		/// モデルセット.
		/// </summary>
		public class ModelSet
		{
			/// <summary>
			/// The root object handed in by the caller; Destroy destroys it, which also takes down
			/// every child referenced by the other fields.
			/// </summary>
			public UnityEngine.GameObject m_Obj;					// オブジェクト.
			/// <summary>
			/// For character parts this is the root object's own Transform, rotated 180 degrees on
			/// Y when attached; for weapons it is the Transform reparented under a hand.
			/// </summary>
			public UnityEngine.Transform m_Transform;				// オブジェクトのTransform.
			/// <summary>
			/// Character parts hold a "Head_root" or "root" child here, and weapons hold the first
			/// child whose name contains "WPN_"; any of these may be null if no such child exists.
			/// </summary>
			public UnityEngine.Transform m_RootTransform;			// ルート
			/// <summary>
			/// Only character parts set this; PlayAnim skips any entry where it is null, and
			/// GetPlayingFrame reads AnimationState from it by clip name.
			/// </summary>
			public UnityEngine.Animation m_Anim;					// Animationコンポーネント.
			/// <summary>
			/// Added as a new component by AttachCharaModel, so it exists only on character parts;
			/// weapon sets leave it null.
			/// </summary>
			public GalvitiaAnimCtrl m_GalvitiaAnimCtrl;					// meigeのアニメーションコントローラー.
			/// <summary>
			/// May be null when the model has no such component; Destroy clears its notify list so
			/// the released part stops calling OnGalvitiaAnimEvent.
			/// </summary>
			public GalvitiaAnimEventNotifier m_GalvitiaAnimEvNotify;		// meigeのアニメーションイベント通知クラス.
			/// <summary>
			/// Source of the mesh objects that SetFacial, SetMeshColor, SetSortingOrder and
			/// GetMaterials work on.
			/// </summary>
			public MsbHandler m_MsbHndl;							// MSBハンドラ.

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public ModelSet()
			{
			}

			/// <summary>
			/// 解放.
			/// </summary>
			public void Destroy()
			{
				// Destroying the root GameObject removes its children too, so the child references
				// below are only nulled, not destroyed one by one.
				if (this.m_Obj != null)
				{
					UnityEngine.Object.Destroy(this.m_Obj);
					this.m_Obj = null;
				}

				this.m_Transform = null;
				this.m_RootTransform = null;
				this.m_Anim = null;
				this.m_GalvitiaAnimCtrl = null;
				this.m_MsbHndl = null;
				// The notifier reference itself is kept after ClearNotify; only its registered
				// callbacks are cleared.
				if (this.m_GalvitiaAnimEvNotify != null)
				{
					this.m_GalvitiaAnimEvNotify.ClearNotify();
				}
			}
		}

		//=====================================================================
		/// <summary>モデル情報.</summary>
		private ModelSet[] m_ModelSets;
		/// <summary>武器モデルセット.</summary>
		private ModelSet[] m_WeaponModelSets;
		/// <summary>表情アニメデータ.</summary>
		public GalvitiaAnimClipHolder m_FacialClipHolder;
		/// <summary>影.</summary>
		private UnityEngine.GameObject m_Shadow;
		/// <summary>
		/// Looked up from the shadow model in AttachShadow; SetSortingOrder is its only reader
		/// here, and it keeps the shadow on the same sorting order as the character.
		/// </summary>
		public MsbHandler m_ShadowMsbHndl;

		/// <summary>最終アニメ再生ラップモード.</summary>
		private UnityEngine.WrapMode m_LastWrapMode;

		/// <summary>キャラの向き.</summary>
		private CharacterDefine.eDir m_Dir = CharacterDefine.eDir.R;

		/// <summary>瞬きの有効性.</summary>
		private bool m_IsEnableBlink = false;
		/// <summary>瞬きカウンタ.</summary>
		private int m_BlinkCount = 0;
		/// <summary>瞬きの再生タイマ.</summary>
		private float m_BlinkTimer = 0.0f;
		/// <summary>瞬きの時のキャラクターの向き.</summary>
		private CharacterDefine.eDir m_BlinkDir;
		/// <summary>瞬きタイプ.</summary>
		private enum eBlinkType
		{
			/// <summary>
			/// Values index BLINK_TYPE_PROBABLITY rows and BLINK_CLOSE_TIME entries, so the order
			/// of these members must match those tables.
			/// </summary>
			SLOW = 0,	// ゆっくり
			FAST,		// 素早い
			TWO,		// 二度

			/// <summary>
			/// Count of blink types, used as the loop bound when rolling a type.
			/// </summary>
			Num,
		}
		/// <summary>現在の瞬きタイプ.</summary>
		private eBlinkType m_BlinkType;
		/// <summary>瞬きタイプ毎の確率..</summary>
		private readonly float[,] BLINK_TYPE_PROBABLITY = new float[,]
		{
			{  0f,  60f },	// SLOW
			{ 60f,  80f },	// FAST
			{ 80f, 100f },	// TWO
		};
		/// <summary>瞬きの開閉時間.</summary>
		private readonly float[] BLINK_CLOSE_TIME = new float[]
		{
			0.13f,
			0.1f,
			0.06f,
		};
		/// <summary>
		/// Minimum and maximum seconds the eyes stay open between blink cycles, indexed by
		/// eMinMaxIndex; a fresh random value in this range is drawn for each cycle.
		/// </summary>
		private readonly float[] BLINK_OPEN_TIME_RANGE = new float[]
		{
			3.5f,
			6.5f,
		};
		/// <summary>瞬きが開いた状態か.</summary>
		private bool m_BlinkOpen = true;

		/// <summary>現在再生中のアニメーションキー.</summary>
		private string m_LastActionKey = string.Empty;

		/// <summary>現在の表情ID.</summary>
		private int m_CurrentFacialID = -1;

		//=====================================================================

		/// <summary>
		/// 浮遊セット.
		/// </summary>
		public class FloatingSet
		{
			/// <summary>
			/// Points at an "Ex_Float" child of the body model; its gameObject is toggled by
			/// SetEnableFloatingObj.
			/// </summary>
			public UnityEngine.Transform m_Transform;					// NOTE : 表示中のみ使用可能.
			/// <summary>
			/// The body's "Hips" bone; its local X and Z are followed every LateUpdate while Y
			/// comes only from the bob.
			/// </summary>
			public UnityEngine.Transform m_RefTransform = null;			// 参考とするTransform.
			/// <summary>
			/// Phase accumulator in seconds, seeded randomly plus UniqueID modulo 360 so each
			/// character starts at its own phase.
			/// </summary>
			public float m_Float = 0.0f;								// 浮遊タイマ.
			/// <summary>
			/// Local position captured at setup; the bob and the Hips tracking are added on top of
			/// it.
			/// </summary>
			public UnityEngine.Vector3 m_BaseOffset = UnityEngine.Vector3.zero;		// 基準オフセット値.
		}

		//=====================================================================

		/// <summary>現在のメッシュ色.</summary>
		private UnityEngine.Color m_CurrentColor = UnityEngine.Color.white;
		/// <summary>開始メッシュ色.</summary>
		private UnityEngine.Color m_StartColor;
		/// <summary>終了メッシュ色.</summary>
		private UnityEngine.Color m_EndColor;
		/// <summary>色の遷移時間.</summary>
		private float m_MeshColorTime;
		/// <summary>色の遷移タイマ.</summary>
		private float m_MeshColorTimer;
		/// <summary>色の変更更新を行うか.</summary>
		private bool m_IsUpdateMeshColor;

		//=====================================================================
		// 公開メソッド.
		//=====================================================================

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="charaHndl">キャラハンドラ.</param>
		public CharacterAnim(CharacterHandler charaHndl)
		{
			// The owner supplies the resource type, mode, UniqueID, parameters and CacheTransform
			// that the attach, blink, facial and locator code depend on.
			this.m_Owner = charaHndl;
		}

		/// <summary>
		/// モデルセット取得.
		/// </summary>
		/// <returns>モデルセット.</returns>
		public ModelSet[] ModelSets
		{
			// Returns the live array, not a copy, so entries changed by the caller are seen here.
			get
			{
				return this.m_ModelSets;
			}
		}

		/// <summary>
		/// モデルセット数取得.
		/// </summary>
		/// <returns>モデルセット数.</returns>
		public int ModelSetsNum
		{
			get
			{
				// Zero both before attachment and after Destroy, so callers can loop on this
				// without a null check.
				return (this.m_ModelSets != null) ? this.m_ModelSets.Length : 0;
			}
		}

		/// <summary>
		/// 武器モデルセット取得.
		/// </summary>
		/// <returns>武器モデルセット.</returns>
		public ModelSet[] WeaponModelSets
		{
			get
			{
				return this.m_WeaponModelSets;
			}
		}

		/// <summary>
		/// 武器モデルセット数取得.
		/// </summary>
		/// <returns>武器モデルセット数.</returns>
		public int WeaponModelSetsNum
		{
			get
			{
				// Zero before AttachWeaponModel and after Destroy.
				return (this.m_WeaponModelSets != null) ? this.m_WeaponModelSets.Length : 0;
			}
		}

		/// <summary>
		/// 影Obj取得.
		/// </summary>
		/// <returns>影Obj.</returns>
		public UnityEngine.GameObject Shadow
		{
			get
			{
				// Null until AttachShadow and again after Destroy.
				return this.m_Shadow;
			}
		}

		/// <summary>
		/// キャラの向きを取得.
		/// </summary>
		/// <returns>キャラの向き.</returns>
		public CharacterDefine.eDir Dir
		{
			get
			{
				// Changed only by ChangeDir; the blink and floating updates read it every frame.
				return this.m_Dir;
			}
		}

		/// <summary>
		/// 毎フレームの更新.
		/// </summary>
		public void Update()
		{
			// 瞬き更新.
			this.UpdateBlink();
			// Runs after the blink step; both advance with Time.deltaTime and each returns early
			// when its own feature is inactive.
			this.UpdateMeshColor();
		}

		/// <summary>
		/// 遅延更新.
		/// </summary>
		public void LateUpdate()
		{
			// Floating objects copy the Hips local X/Z, so this step follows the per-frame pose
			// rather than running inside Update.
			this.UpdateFloatingObj();
		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public void Setup()
		{
		}

		/// <summary>
		/// モデルセットのアタッチ.
		/// </summary>
		/// <param name="modelObjs">モデルオブジェクト配列.</param>
		public void AttachCharaModel(UnityEngine.GameObject[] modelObjs)
		{
			// サイズ.
			int size = modelObjs.Length;

			// メモリ確保.
			this.m_ModelSets = new ModelSet[size];

			// 設定.
			for (int i = 0; i < size; i++)
			{
				// A null slot leaves a null ModelSet at the same index, so indices keep matching
				// eModelPartsIndex and every reader checks for null.
				if (modelObjs[i] != null)
				{
					// メモリ確保.
					this.m_ModelSets[i] = new ModelSet();

					// モデル設定.
					this.m_ModelSets[i].m_Obj = modelObjs[i];

					// Meigeに合わせたオブジェクト名に直す.
					string modelPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(this.m_ModelSets[i].m_Obj.name, false);
					// rootからオブジェクトのTransformを探す.
					UnityEngine.Transform modelTrans = this.m_ModelSets[i].m_Obj.transform.Find(modelPath);
					// モデルオブジェクトを取得.
					UnityEngine.GameObject charaModelObj = modelTrans.gameObject;

					// Animation設定.
					this.m_ModelSets[i].m_Anim = modelTrans.GetComponent<UnityEngine.Animation>();
					// AlwaysAnimate keeps the Animation component evaluating even when its
					// renderers are off-screen.
					this.m_ModelSets[i].m_Anim.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;

					// GalvitiaAnimCtrlをアタッチ.
					this.m_ModelSets[i].m_GalvitiaAnimCtrl = charaModelObj.AddComponent<GalvitiaAnimCtrl>();

					// MsbHandler取得.
					this.m_ModelSets[i].m_MsbHndl = charaModelObj.GetComponent<MsbHandler>();

					// アニメーションイベント通知をアタッチ.
					this.m_ModelSets[i].m_GalvitiaAnimEvNotify = charaModelObj.GetComponent<GalvitiaAnimEventNotifier>();
					// Registering the handler routes animation events to OnGalvitiaAnimEvent;
					// parts without a notifier never send facial events.
					if (this.m_ModelSets[i].m_GalvitiaAnimEvNotify != null)
					{
						// The callback is registered once per attach; ModelSet.Destroy clears it.
						this.m_ModelSets[i].m_GalvitiaAnimEvNotify.AddNotify(this.OnGalvitiaAnimEvent);
					}

					// (仮)回転させて回避.
					this.m_ModelSets[i].m_Transform = this.m_ModelSets[i].m_Obj.GetComponent<UnityEngine.Transform>();
					// World rotation of 180 degrees about Y is applied to every character part;
					// AttachWeaponModel later sets weapons to 0 instead.
					this.m_ModelSets[i].m_Transform.rotation = UnityEngine.Quaternion.Euler(0.0f, 180.0f, 0.0f);


					// ルートボーンを取得.
					// 頭のみHead_rootを使用したほうかが、表情追従している場合訪問で正しいものが使える想定.
					if(m_Owner.CharaResource.ResourceType == eCharaResourceType.Player)
					{
						// For player resources, index 0 (the head part as used by GetLocator)
						// takes "Head_root", so the OverHead locator follows the head; the other
						// parts take "root".
						if(i == 0)
						{
							// Transform.Find returns null if "Head_root" is absent, and the player
							// locator code then falls back to the owner's CacheTransform.
							this.m_ModelSets[i].m_RootTransform = modelTrans.Find("Head_root");

						}
						else
						{
							// The Body locator for players is this "root" transform of the body
							// part.
							this.m_ModelSets[i].m_RootTransform = modelTrans.Find("root");
						}
					}
					else
					{
						// Non-player resources take "root" on every part; their locators are found
						// by name in GetLocator instead.
						this.m_ModelSets[i].m_RootTransform = modelTrans.Find("root");
					}
				}
				else
				{
					// Keeps the slot explicitly null.
					this.m_ModelSets[i] = null;
				}
			}

			// Runs after every part is set up because it reads the body part's RootTransform to
			// find "Hips".
			this.SetupFloatingObj();
		}

		/// <summary>
		/// 武器モデルセットのアタッチ.
		/// </summary>
		/// <param name="modelObjs">モデルオブジェクト配列.</param>
		public void AttachWeaponModel(UnityEngine.GameObject[] modelObjs)
		{
			// サイズ.
			int size = modelObjs.Length;

			// メモリ確保.
			this.m_WeaponModelSets = new ModelSet[size];

			// 設定.
			for (int i = 0; i < size; i++)
			{
				// Weapon slots are indexed like eWeaponIndex; the slot equal to L gets the left
				// hand, and every other slot gets the right.
				UnityEngine.GameObject modelObj = modelObjs[i];
				// Null weapon slots stay null, as with character parts.
				if (modelObj != null)
				{
					// メモリ確保.
					this.m_WeaponModelSets[i] = new ModelSet();

					// モデル設定.
					this.m_WeaponModelSets[i].m_Obj = modelObj;

					// Meigeに合わせたオブジェクト名に直す.
					string modelPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(this.m_WeaponModelSets[i].m_Obj.name, false);
					// rootからオブジェクトのTransformを探す.
					UnityEngine.Transform modelTrans = this.m_WeaponModelSets[i].m_Obj.transform.Find(modelPath);

					// MsbObjectHandler取得.
					this.m_WeaponModelSets[i].m_MsbHndl = modelTrans.gameObject.GetComponent<MsbHandler>();

					// 手にアタッチ.
					this.m_WeaponModelSets[i].m_Transform = this.m_WeaponModelSets[i].m_Obj.GetComponent<UnityEngine.Transform>();
					// Weapons start from zero rotation, unlike the 180-degree turn given to
					// character parts.
					this.m_WeaponModelSets[i].m_Transform.rotation = UnityEngine.Quaternion.Euler(0.0f, 0.0f, 0.0f);
					// Requires AttachCharaModel to have run first; with no character model sets
					// the hand is null and the weapon stays unparented.
					UnityEngine.Transform t = this.GetHandTransform(i == (int)CharacterDefine.eWeaponIndex.L);
					// When the hand bone is missing the weapon keeps its current parent and world
					// placement.
					if (t != null)
					{
						// With worldPositionStays false the weapon's current local position and
						// rotation are kept relative to the hand.
						this.m_WeaponModelSets[i].m_Transform.SetParent(t, false);
					}

					// ルート(LOCにしない)取得.
					for (int j = 0; j < modelTrans.childCount; j++)
					{
						// Only direct children of the model node are searched, and the first one
						// whose name contains "WPN_" wins.
						UnityEngine.Transform child = modelTrans.GetChild(j);
						// Contains is a substring test, so any name holding "WPN_" anywhere
						// matches.
						if (child.name.Contains("WPN_"))
						{
							// If no child matches, m_RootTransform stays null.
							this.m_WeaponModelSets[i].m_RootTransform = child;
							break;
						}
					}
				}
				else
				{
					// Keeps the slot explicitly null.
					this.m_WeaponModelSets[i] = null;
				}
			}
		}

		/// <summary>
		/// 影モデルセットのアタッチ.
		/// </summary>
		/// <param name="modelObj">影モデルオブジェクト.</param>
		public void AttachShadow(UnityEngine.GameObject modelObj)
		{
			// The object must be non-null, since its Transform and name are read straight after.
			this.m_Shadow = modelObj;

			// Transform設定.
			UnityEngine.Transform shadowTrans = this.m_Shadow.GetComponent<UnityEngine.Transform>();

			// Parenting with worldPositionStays false keeps the shadow's local values, which
			// SetupShadowTransform then overwrites.
			shadowTrans.SetParent(this.m_Owner.CacheTransform, false);

			// モデルオブジェクトの位置調整.
			this.SetupShadowTransform(false);


			// Meigeに合わせたオブジェクト名に直す.
			string modelPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(this.m_Shadow.name, false);
			// rootからオブジェクトのTransformを探す.
			UnityEngine.Transform modelTrans = this.m_Shadow.transform.Find(modelPath);

			// MsbObjectHandler取得.
			this.m_ShadowMsbHndl = modelTrans.gameObject.GetComponent<MsbHandler>();
		}

		/// <summary>
		/// 影のTransform設定.
		/// <param name="isReverse">反転(敵の場合).</param>
		/// </summary>
		public void SetupShadowTransform(bool isReverse)
		{
			// Safe to call before AttachShadow; it does nothing then.
			if (this.m_Shadow == null)
			{
				// No shadow, so nothing to place.
				return;
			}

			// Transform設定.
			UnityEngine.Transform shadowTrans = this.m_Shadow.GetComponent<UnityEngine.Transform>();
			// Default facing: yawed 180 degrees and pushed 0.3 toward local +Z of the owner.
			if (!isReverse)
			{
				// This assigns world rotation, so the owner's own rotation is not added on top.
				shadowTrans.rotation = UnityEngine.Quaternion.Euler(0.0f, 180.0f, 0.0f);
				// Local offset relative to the owner's CacheTransform.
				shadowTrans.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, +0.3f);
			}
			else
			{
				// Reversed facing mirrors both the yaw and the Z offset.
				shadowTrans.rotation = UnityEngine.Quaternion.Euler(0.0f, 0.0f, 0.0f);
				// The -0.3 here mirrors the +0.3 used for the default side.
				shadowTrans.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, -0.3f);
			}
		}

		/// <summary>
		/// 解放.
		/// </summary>
		public void Destroy()
		{
			// The clip holder is only dropped, not destroyed; SetFacial returns early once it is
			// null.
			if (this.m_FacialClipHolder != null)
			{
				this.m_FacialClipHolder = null;
			}

			// The shadow object is destroyed; the shadow handler reference is left as it is.
			if (this.m_Shadow != null)
			{
				// Object.Destroy is deferred to the end of the frame in Unity, so the object may
				// still be read during this frame.
				UnityEngine.Object.Destroy(this.m_Shadow);
				this.m_Shadow = null;
			}

			// Each part releases its own object and callbacks, then the array is dropped so the
			// count properties report zero.
			if (this.m_ModelSets != null)
			{
				// Null slots from attachment are skipped.
				for (int i = 0; i < this.m_ModelSets.Length; i++)
				{
					if (this.m_ModelSets[i] != null)
					{
						// Destroys the part's root object and clears its notifier callbacks.
						this.m_ModelSets[i].Destroy();
						// Clearing the slot keeps later loops over a still-held array from
						// touching a released part.
						this.m_ModelSets[i] = null;
					}
				}
				// After this, PlayAnim, SetFacial, locators and the rest return their empty
				// results.
				this.m_ModelSets = null;
			}

			// Weapons are destroyed the same way; a weapon parented under a hand may already be
			// taken down with the body object.
			if (this.m_WeaponModelSets != null)
			{
				// Null slots are skipped as for character parts.
				for (int i = 0; i < this.m_WeaponModelSets.Length; i++)
				{
					if (this.m_WeaponModelSets[i] != null)
					{
						// Destroys the weapon's root object and clears its references.
						this.m_WeaponModelSets[i].Destroy();
						// Clearing the slot avoids a second release of the same weapon.
						this.m_WeaponModelSets[i] = null;
					}
				}
				// WeaponModelSetsNum returns zero from here on.
				this.m_WeaponModelSets = null;
			}
		}

		/// <summary>
		/// 武器の再アタッチ.
		/// </summary>
		/// <param name="wpnIndex">武器のインデックス.</param>
		public void ReAttachWeapon(CharacterDefine.eWeaponIndex wpnIndex)
		{
			// No weapons attached yet, or already destroyed.
			if (this.m_WeaponModelSets == null)
			{
				// Nothing to reattach.
				return;
			}

			// 取得.
			CharacterAnim.ModelSet modelSet = this.m_WeaponModelSets[(int)wpnIndex];
			// The slot was null at attach time.
			if (modelSet == null)
			{
				// Nothing to reattach for an empty slot.
				return;
			}

			// 手につける.
			modelSet.m_Transform.localPosition = UnityEngine.Vector3.zero;
			// Local zero position and rotation are set first; with the false flag below they
			// become the pose relative to the hand.
			modelSet.m_Transform.localRotation = UnityEngine.Quaternion.Euler(0.0f, 0.0f, 0.0f);
			// The hand is picked from the requested index rather than the slot's original parent.
			UnityEngine.Transform t = this.GetHandTransform(wpnIndex == CharacterDefine.eWeaponIndex.L);
			// When the hand is missing, the weapon stays under its current parent with the zeroed
			// local pose.
			if (t != null)
			{
				// Reparenting keeps the zeroed local values, so the weapon sits exactly on the
				// hand bone.
				modelSet.m_Transform.SetParent(t, false);
			}
		}

		/// <summary>
		/// 手のTransform取得.
		/// </summary>
		/// <param name="isLeft">左手か.</param>
		/// <returns>手のTransform.</returns>
		public UnityEngine.Transform GetHandTransform(bool isLeft)
		{
			// Weapons cannot be placed before the character parts exist.
			if (this.m_ModelSets == null)
			{
				// AttachWeaponModel and ReAttachWeapon treat null as "leave unparented".
				return null;
			}

			// Reads the Body slot, which must be attached and non-null here.
			string modelPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body].m_Obj.name, false);
			// The converted name gives the model node under the body's root object.
			UnityEngine.Transform rootTrans = this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body].m_Obj.transform.Find(modelPath);
			// WEAPON_ATTACH_NAMES holds the left-hand path at index 0 and the right-hand path at
			// index 1; the result is null if that child is absent.
			return rootTrans.Find(CharacterDefine.WEAPON_ATTACH_NAMES[isLeft ? 0 : 1]);
		}

		//----------------------------------------------------------------------

		/// <summary>
		/// アニメーションコントローラーをオープン.
		/// </summary>
		/// <param name="partsIndex">パーツのインデックス.</param>
		public void AnimCtrlOpen(int partsIndex)
		{
			// Each of these controller calls does nothing when the part slot or its controller is
			// missing; partsIndex must still lie within the array.
			if (this.m_ModelSets != null && this.m_ModelSets[partsIndex] != null && this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl != null)
			{
				// Called on a single part only; callers open each part they add clips to.
				this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl.Open();
			}
		}

		/// <summary>
		/// アニメーションの追加.
		/// </summary>
		/// <param name="actionKey">アクションキー.</param>
		/// <param name="galvitiaAnimClipHolder">アニメーションデータ.</param>
		/// <param name="partsIndex">パーツのインデックス.</param>
		public void AddAnim(string actionKey, GalvitiaAnimClipHolder galvitiaAnimClipHolder, int partsIndex)
		{
			// The actionKey argument plays no part here; the clip holder is registered with the
			// part's MSB handler.
			if (galvitiaAnimClipHolder != null && this.m_ModelSets != null && this.m_ModelSets[partsIndex] != null && this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl != null)
			{
				// Anim追加.
				this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl.AddClip(this.m_ModelSets[partsIndex].m_MsbHndl, galvitiaAnimClipHolder);
			}
		}

		/// <summary>
		/// アニメーションコントローラーをクローズ.
		/// </summary>
		/// <param name="partsIndex">パーツのインデックス.</param>
		public void AnimCtrlClose(int partsIndex)
		{
			// Same guard as AnimCtrlOpen.
			if (this.m_ModelSets != null && this.m_ModelSets[partsIndex] != null && this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl != null)
			{
				// Closes only this part's controller.
				this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl.Close();
			}
		}

		/// <summary>
		/// アニメーションの再生.
		/// </summary>
		/// <param name="actionKey">アクションキー.</param>
		/// <param name="wrapMode">ループ方法.</param>
		/// <param name="blendSec">ブレンド秒数.</param>
		/// <param name="offsetTime">開始するスタート秒数.</param>
		public void PlayAnim(string actionKey, UnityEngine.WrapMode wrapMode, float blendSec = 0.0f, float offsetTime = 0.0f)
		{
			// アクションキーが存在しない.
			if (string.IsNullOrEmpty(actionKey))
			{
				// An empty or null key changes nothing, including the stored last key.
				return;
			}

			// Nothing attached yet.
			if (this.m_ModelSets == null)
			{
				// Without model sets there is no part to play on.
				return;
			}

			// Every part plays the same key, so head, body and other parts stay in step.
			for (int i = 0; i < this.m_ModelSets.Length; i++)
			{
				// Only character parts have an Animation component, so weapon and empty slots are
				// skipped.
				if (this.m_ModelSets[i] != null && this.m_ModelSets[i].m_Anim != null)
				{
					// アニメーション再生.
					this.m_ModelSets[i].m_GalvitiaAnimCtrl.Play(actionKey, blendSec, wrapMode);

					// The start offset goes in after Play is called.
					this.m_ModelSets[i].m_GalvitiaAnimCtrl.m_AnimationPlayTime = offsetTime;
				}
			}
			// 最終フラグ情報を保存しておく.
			this.m_LastActionKey = actionKey;
			// IsPlayingAnim compares against m_LastActionKey, and ChangeDir replays with this wrap
			// mode, so both are stored after each successful call.
			this.m_LastWrapMode = wrapMode;
		}

		/// <summary>
		/// 現在のアニメーションフレーム数取得.
		/// </summary>
		/// <param name="actionKey">アクションキー.</param>
		/// <returns>アニメーションのフレーム数.</returns>
		public int GetPlayingFrame(string actionKey, int partsIndex = (int)CharacterDefine.eModelPartsIndex.Head)
		{
			// partsIndex defaults to the head part; an out-of-range index throws.
			if (this.m_ModelSets != null && this.m_ModelSets[partsIndex] != null && this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl != null)
			{
				// Returns null when the key was not registered for this part.
				GalvitiaAnimCtrl.ReferenceAnimHandler refAnimHndl = this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl.GetReferenceAnimHandler(actionKey);
				if (refAnimHndl != null)
				{
					// The first clip target supplies the Unity clip name whose frame rate sets the
					// frame length.
					string clipName = refAnimHndl.m_ClipTargetHandlerList[0].m_Clip.m_UnityAnimClip.name;
					// The AnimationState is looked up by that clip name on the part's Animation
					// component.
					UnityEngine.AnimationState animState = this.m_ModelSets[partsIndex].m_Anim[clipName];
					// Seconds per frame, e.g. 1/30 = 0.0333 for a 30 fps clip.
					float oneFrameSec = (1.0f / animState.clip.frameRate);
					// The current position in seconds, taken from the same part.
					float playingSec = this.GetPlayingSec(actionKey, partsIndex);
					// Truncates toward zero: 0.5 s at 30 fps gives 0.5 / 0.0333 = 15.
					int frame = (int)(playingSec / oneFrameSec);
					// Frame index within the clip.
					return frame;
				}
			}
			// Zero also covers a missing part, controller or key.
			return 0;
		}

		/// <summary>
		/// 現在のアニメーション再生秒取得.
		/// </summary>
		/// <param name="actionKey">アクションキー.</param>
		/// <returns>アニメーションの再生秒.</returns>
		public float GetPlayingSec(string actionKey, int partsIndex = (int)CharacterDefine.eModelPartsIndex.Head)
		{
			// partsIndex must lie within the array; a missing slot or controller yields 0.
			if (this.m_ModelSets != null && this.m_ModelSets[partsIndex] != null && this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl != null)
			{
				// Looked up by key, as in GetPlayingFrame.
				GalvitiaAnimCtrl.ReferenceAnimHandler refAnimHndl = this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl.GetReferenceAnimHandler(actionKey);
				if (refAnimHndl != null)
				{
					// Length times the controller's normalised time: a 2 s clip at 0.25 gives 0.5
					// s; the normalised time is the controller's, not the key's.
					return refAnimHndl.m_AnimationTime * this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl.m_NormalizedPlayTime;
				}
			}
			// Zero when the part or key is missing.
			return 0.0f;
		}

		/// <summary>
		/// アニメーション長秒取得.
		/// </summary>
		/// <param name="actionKey">アクションキー.</param>
		/// <returns>アニメーションの長さの秒.</returns>
		public float GetMaxSec(string actionKey, int partsIndex = (int)CharacterDefine.eModelPartsIndex.Head)
		{
			// Same guard as GetPlayingSec.
			if (this.m_ModelSets != null && this.m_ModelSets[partsIndex] != null && this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl != null)
			{
				// Looked up by key, as in GetPlayingSec.
				GalvitiaAnimCtrl.ReferenceAnimHandler refAnimHndl = this.m_ModelSets[partsIndex].m_GalvitiaAnimCtrl.GetReferenceAnimHandler(actionKey);
				if (refAnimHndl != null)
				{
					// Full clip length in seconds for this key.
					return refAnimHndl.m_AnimationTime;
				}
			}
			// Zero when the part or key is missing.
			return 0.0f;
		}

		/// <summary>
		/// 指定アニメーションが再生中か.
		/// </summary>
		/// <param name="actionKey">アクションキー.</param>
		/// <returns>[true : 再生中 / false : 未再生].</returns>
		public bool IsPlayingAnim(string actionKey)
		{
			// Only the key from the last PlayAnim can count as playing; any other key is reported
			// as not playing.
			if (this.m_LastActionKey != actionKey)
			{
				return false;
			}

			// With no model sets nothing can be playing.
			if (this.m_ModelSets == null)
			{
				// Not playing.
				return false;
			}

			// True as soon as any one part is still playing.
			for (int i = 0; i < this.m_ModelSets.Length; i++)
			{
				// Slots without a controller are skipped.
				if (this.m_ModelSets[i] != null && this.m_ModelSets[i].m_GalvitiaAnimCtrl != null)
				{
					// The wrap mode is read from the controller rather than from m_LastWrapMode.
					UnityEngine.WrapMode wrapMode = this.m_ModelSets[i].m_GalvitiaAnimCtrl.m_WrapMode;

					// ClampForever holds the last frame and so stays in a play state, so the end
					// is judged by normalised time instead.
					if (wrapMode == UnityEngine.WrapMode.ClampForever)
					{
						// Normalised time below 1.0 means the end has not been reached.
						if (this.m_ModelSets[i].m_GalvitiaAnimCtrl.m_NormalizedPlayTime < 1.0f)
						{
							// 終端まで再生していない.
							return true;
						}
					}
					else
					{
						// Other wrap modes rely on the controller's play state.
						if (this.m_ModelSets[i].m_GalvitiaAnimCtrl.GetPlayState() == GalvitiaAnimCtrl.ePlayState.ePlayState_Play)
						{
							// 再生中で終端未到達状態.
							return true;
						}
					}
				}
			}

			// No part is still playing.
			return false;
		}

		/// <summary>
		/// 一時停止.
		/// </summary>
		public void Pause()
		{
			// Nothing attached yet.
			if (this.m_ModelSets == null)
			{
				// Nothing to pause.
				return;
			}

			// Pauses every part so they stay in step.
			for (int i = 0; i < this.m_ModelSets.Length; i++)
			{
				// Weapon and empty slots have no controller.
				if (this.m_ModelSets[i] != null && this.m_ModelSets[i].m_GalvitiaAnimCtrl != null)
				{
					// アニメーション一時停止.
					this.m_ModelSets[i].m_GalvitiaAnimCtrl.Pause();
				}
			}
		}

		/// <summary>
		/// Meigeのアニメーションのイベント通知.
		/// </summary>
		/// <param name="ev"></param>
		public void OnGalvitiaAnimEvent(MabHandler.MabAnimEvent ev)
		{
			// m_iParam[0] selects the event kind; only 1 is handled here.
			int eventID = ev.m_iParam[0];

			// Unknown event IDs are ignored.
			switch (eventID)
			{
				// Facial event: m_iParam[1] is the facial ID and m_iParam[2] the override set,
				// passed to the two-argument SetFacial.
				case 1: // 表情.
					{
						// The override lookup may replace the facial ID before it is applied.
						this.SetFacial(ev.m_iParam[1], ev.m_iParam[2]);
					}
					// End of the facial event.
					break;

				// Other event IDs do nothing.
				default:
					// Leaves state as it is.
					break;
			}
		}

		/// <summary>
		/// 表情アニメデータの登録.
		/// </summary>
		/// <param name="galvitiaAnimClipHolder"></param>
		public void AddFacialAnim(GalvitiaAnimClipHolder galvitiaAnimClipHolder)
		{
			// Replaces any earlier holder; SetFacial reads the mesh-visibility nodes from it.
			this.m_FacialClipHolder = galvitiaAnimClipHolder;
		}

		/// <summary>
		/// 現在の表情ID取得.
		/// </summary>
		/// <returns></returns>
		public int GetFacialID()
		{
			// Set by every SetFacial call, even those that return early because the clip holder or
			// model sets are missing.
			return m_CurrentFacialID;
		}

		/// <summary>
		/// 表情の設定.
		/// </summary>
		/// <param name="facialID"></param>
		public void SetFacial(int facialID, int overrideSetID)
		{
			// [0]は置換なし
			if (overrideSetID > 0)
			{
				// Looks up the owner's NamedType in the override set held by the facial database.
				int overrideFacialID = CharacterFacialDB_Ext.GetOverrideFacialID(
					SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaFacialDB,
					overrideSetID,
					m_Owner.CharaParam.NamedType);

				// Only a positive result replaces the ID; zero or negative keeps the ID from the
				// event.
				if (overrideFacialID > 0)
				{
					// The override ID replaces the requested one.
					facialID = overrideFacialID;
				}
			}
			// Applies the final ID through the one-argument overload.
			SetFacial(facialID);
		}
		/// <summary>
		/// Treats facialID as a frame number on the facial clip and shows or hides head meshes to
		/// match the key values at that frame.
		/// </summary>
		public void SetFacial(int facialID)
		{
			// Stored before the guards, so GetFacialID reports the request even when nothing is
			// shown.
			this.m_CurrentFacialID = facialID;

			// No facial clip registered yet.
			if (this.m_FacialClipHolder == null)
			{
				// Nothing to apply without the facial clip.
				return;
			}

			// No model sets attached yet.
			if (this.m_ModelSets == null)
			{
				// Nothing to apply without model sets.
				return;
			}
            
			// Facial meshes are looked up only on the head part, whose slot must be non-null.
			MsbHandler msbHndl = this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Head].m_MsbHndl;

			// One node per animated target in the facial clip.
			int nodeNum = this.m_FacialClipHolder.m_GalvitiaAnimClip.m_AnimNodeHandlerArray.Length;
			// Visits every node and acts only on visibility tracks.
			for (int i = 0; i < nodeNum; i++)
			{
				// The node whose target is checked below.
				MabAnimNodeHandler mabNode = this.m_FacialClipHolder.m_GalvitiaAnimClip.m_AnimNodeHandlerArray[i];

				// メッシュの描画フラグアニメーション.
				if (mabNode.m_Target.m_TargetType != Galvitia.eAnimTargetType.eAnimTarget_MeshVisibility)
				{
					// Nodes for other target types are ignored.
					continue;
				}

				// 指定したアニメーションデータと一致するメッシュオブジェクトを検索.
				MsbObjectHandler msbObjHndl = msbHndl.GetMsbObjectHandlerByName(mabNode.m_Target.m_TargetName);
				// A node naming a mesh the head lacks is skipped.
				if (msbObjHndl == null)
				{
					// Skips to the next node.
					continue;
				}

				// 指定したフレームのキーデータを検索.
				int curKeyIdx = 0;
				// Only the first curve and its first component are read.
				int animId = 0;
				// Component index of that curve.
				int componentId = 0;
				// Takes the last key at or before the frame: with keys at 0, 5 and 10 and facialID
				// 7, index 1 (frame 5) is chosen.
				for (int j = 0; j < mabNode.m_Curves[animId].m_ComponentCurves[componentId].m_KeyDatas.Length; j++)
				{
					// 指定したフレーム数内で最も新しいフレームのキーデータのIndexを記録.
					int keyFrame = (int)mabNode.m_Curves[animId].m_ComponentCurves[componentId].m_KeyDatas[j].m_Frame;
					// Keys after the requested frame are passed over; if none is at or before it,
					// index 0 is used.
					if (keyFrame <= facialID)
					{
						// Remember the latest key so far.
						curKeyIdx = j;
						// An exact match ends the search early.
						if (facialID == keyFrame)
						{
							// 指定したフレームのキーなので検索終了.
							break;
						}
					}
				}

				// 描画フラグ更新.
				msbObjHndl.GetWork().m_bVisibility = ((int)mabNode.m_Curves[animId].m_ComponentCurves[componentId].m_KeyDatas[curKeyIdx].m_Value == 1) ? true : false;

				// The renderer flag is written only when it differs, and a mesh with no renderer
				// keeps just the work flag.
				UnityEngine.Renderer renderer = msbObjHndl.GetRenderer();
				// Some mesh objects have no renderer.
				if (renderer != null)
				{
					// Compares with the work flag just set.
					if (renderer.enabled != msbObjHndl.GetWork().m_bVisibility)
					{
						// Renderer now matches the key value.
						renderer.enabled = msbObjHndl.GetWork().m_bVisibility;
					}
				}
			}
		}

		/// <summary>
		/// 表情のリセット.
		/// </summary>
		public void ResetFacial()
		{
			// Only L and R have default facial IDs; any other direction leaves the face as it is.
			switch (this.m_Dir)
			{
				// Left facing.
				case CharacterDefine.eDir.L:
				// Right facing.
				case CharacterDefine.eDir.R:
					// FACIAL_ID_DEFAULT is indexed by the direction's integer value.
					this.SetFacial(CharacterDefine.FACIAL_ID_DEFAULT[(int)this.m_Dir]);
					// End of the L/R case.
					break;
			}
		}

		/// <summary>
		/// 瞬きの有効性を取得.
		/// </summary>
		/// <returns>[true : 有効 / false : 無効].</returns>
		public bool IsEnableBlink()
		{
			// Reports the flag only; the cycle itself runs in UpdateBlink.
			return this.m_IsEnableBlink;
		}

		/// <summary>
		/// 瞬きの有効性を設定.
		/// </summary>
		/// <param name="isEnableBlink">[true : 有効 / false : 無効].</param>
		public void SetBlink(bool isEnableBlink)
		{
			// Disabling only stops UpdateBlink, so the face stays on whatever frame was last set.
			this.m_IsEnableBlink = isEnableBlink;
			// Enabling restarts the cycle from an open face.
			if (this.m_IsEnableBlink)
			{
				// The direction is recorded so UpdateBlink can restart the cycle when the
				// character turns.
				this.m_BlinkDir = this.Dir;

				// Row 0 of the blink tables is for L, and row 1 for every other direction.
				int dirIdx = (this.Dir == CharacterDefine.eDir.L) ? 0 : 1;
				// Battle mode reads its own table; in both tables column 0 is the open face and
				// column 1 the closed one.
				if (this.m_Owner.Mode == CharacterDefine.eMode.Battle)
				{
					// Battle open face.
					this.SetFacial(CharacterDefine.FACIAL_ID_BLINK_BATTLE[dirIdx, 0]);
				}
				else
				{
					// Open face outside battle.
					this.SetFacial(CharacterDefine.FACIAL_ID_BLINK[dirIdx, 0]);
				}

				// Starts the cycle fresh: eyes open, counter zero.
				this.m_BlinkCount = 0;
				// Eyes start open.
				this.m_BlinkOpen = true;
				// SLOW is kept if the roll below matches no row.
				this.m_BlinkType = eBlinkType.SLOW;

				// Roll 0–100: up to 60 gives SLOW, up to 80 FAST, up to 100 TWO; a boundary such
				// as exactly 60 goes to the first matching row, SLOW.
				float prob = UnityEngine.Random.Range(0.0f, 100.0f);
				// Checks rows in order and stops at the first match.
				for (int i = 0; i < (int)eBlinkType.Num; i++)
				{
					// Both bounds are inclusive.
					if (prob >= this.BLINK_TYPE_PROBABLITY[i, (int)CharacterDefine.eMinMaxIndex.Min] &&
						prob <= this.BLINK_TYPE_PROBABLITY[i, (int)CharacterDefine.eMinMaxIndex.Max])
					{
						// The rolled type sets how long the closed phase lasts.
						this.m_BlinkType = (eBlinkType)i;
						// First match wins.
						break;
					}
				}
				// The first blink comes after 3.5 to 6.5 seconds with the eyes open.
				this.m_BlinkTimer = UnityEngine.Random.Range(this.BLINK_OPEN_TIME_RANGE[(int)CharacterDefine.eMinMaxIndex.Min],
					this.BLINK_OPEN_TIME_RANGE[(int)CharacterDefine.eMinMaxIndex.Max]);
			}
		}

		/// <summary>
		/// 瞬き更新.
		/// </summary>
		private void UpdateBlink()
		{
			// Nothing runs while blinking is disabled.
			if (!this.m_IsEnableBlink)
			{
				// Leaves the face unchanged.
				return;
			}

			// A turn since the last SetBlink restarts the cycle so the open face for the new
			// direction is shown at once.
			if (this.m_BlinkDir != this.Dir)
			{
				// This also rolls a new type and open time.
				this.SetBlink(true);
			}

			// The timer counts the current phase down in seconds.
			this.m_BlinkTimer -= UnityEngine.Time.deltaTime;
			// The phase flips only when the timer runs out.
			if (this.m_BlinkTimer <= 0.0f)
			{
				// Row 0 for L, row 1 otherwise, as in SetBlink.
				int dirIdx = (this.Dir == CharacterDefine.eDir.L) ? 0 : 1;

				// Counts every open/close flip within one cycle.
				this.m_BlinkCount += 1;
				// Open to closed: show the closed face for the type's close time.
				if (this.m_BlinkOpen)
				{
					// Battle closed face.
					if (this.m_Owner.Mode == CharacterDefine.eMode.Battle)
					{
						// Closed face from the battle table.
						this.SetFacial(CharacterDefine.FACIAL_ID_BLINK_BATTLE[dirIdx, 1]);
					}
					else
					{
						// Closed face outside battle.
						this.SetFacial(CharacterDefine.FACIAL_ID_BLINK[dirIdx, 1]);
					}

					// The next expiry opens the eyes again.
					this.m_BlinkOpen = false;
					// Close time by type: SLOW 0.13 s, FAST 0.1 s, TWO 0.06 s.
					this.m_BlinkTimer = this.BLINK_CLOSE_TIME[(int)this.m_BlinkType];
				}
				else
				{
					// Closed to open: show the open face again.
					if (this.m_Owner.Mode == CharacterDefine.eMode.Battle)
					{
						// Battle open face.
						this.SetFacial(CharacterDefine.FACIAL_ID_BLINK_BATTLE[dirIdx, 0]);
					}
					else
					{
						// Open face outside battle.
						this.SetFacial(CharacterDefine.FACIAL_ID_BLINK[dirIdx, 0]);
					}

					// Eyes are open again.
					this.m_BlinkOpen = true;

					// 二度瞬き.
					if (this.m_BlinkType == eBlinkType.TWO &&
						this.m_BlinkCount <= 2)
					{
						// The first reopening of TWO comes at count 2, so this branch keeps the
						// eyes open only 0.06 s before closing again at count 3; reopening at
						// count 4 ends the double blink.
						this.m_BlinkType = eBlinkType.TWO;
						// This short open time leads straight into the second close.
						this.m_BlinkTimer = this.BLINK_CLOSE_TIME[(int)eBlinkType.TWO];
					}
					else
					{
						// Cycle over: roll a new type and a new open wait, as in SetBlink.
						float prob = UnityEngine.Random.Range(0.0f, 100.0f);
						// Same ordered, inclusive table check as in SetBlink.
						for (int i = 0; i < (int)eBlinkType.Num; i++)
						{
							// Both bounds inclusive.
							if (prob >= this.BLINK_TYPE_PROBABLITY[i, (int)CharacterDefine.eMinMaxIndex.Min] &&
								prob <= this.BLINK_TYPE_PROBABLITY[i, (int)CharacterDefine.eMinMaxIndex.Max])
							{
								// Type for the next cycle.
								this.m_BlinkType = (eBlinkType)i;
								// First match wins.
								break;
							}
						}
						// The next blink starts after 3.5 to 6.5 seconds with the eyes open.
						this.m_BlinkTimer = UnityEngine.Random.Range(this.BLINK_OPEN_TIME_RANGE[(int)CharacterDefine.eMinMaxIndex.Min],
							this.BLINK_OPEN_TIME_RANGE[(int)CharacterDefine.eMinMaxIndex.Max]);
						// Resets the flip counter for the next cycle.
						this.m_BlinkCount = 0;
					}
				}
			}
		}

		/// <summary>
		/// 浮遊オブジェクトのセットアップ.
		/// </summary>
		private void SetupFloatingObj()
		{
			// Needs a non-null Body slot; otherwise m_FloatingSets stays as it was and LateUpdate
			// does nothing with a null list.
			if (this.m_ModelSets != null &&
				this.m_ModelSets.Length > (int)CharacterDefine.eModelPartsIndex.Body &&
				this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body] != null)
			{
				// A new list replaces any earlier one each time character models are attached.
				this.m_FloatingSets = new System.Collections.Generic.List<FloatingSet>();

				// The converted name gives the body model node.
				string modelPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body].m_Obj.name, false);
				// The same node lookup is used by GetHandTransform.
				UnityEngine.Transform modelTrans = this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body].m_Obj.transform.Find(modelPath);

				// "Hips" is searched under the body's RootTransform, so that transform must have
				// been found during attach.
				UnityEngine.Transform refTrans = this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body].m_RootTransform.FindChild("Hips");

				// Only direct children of the body model node are scanned.
				for (int i = 0; i < modelTrans.childCount; i++)
				{
					// Candidate accessory.
					UnityEngine.Transform tr = modelTrans.GetChild(i);
					// Any child whose name contains "Ex_Float" becomes a floating accessory.
					if (tr.name.Contains("Ex_Float"))
					{
						// One FloatingSet per accessory.
						FloatingSet floatingSet = new FloatingSet();
						// The accessory to move.
						floatingSet.m_Transform = tr;
						// Every accessory follows the same Hips bone.
						floatingSet.m_RefTransform = refTrans;
						// 基準オフセットを保持.
						floatingSet.m_BaseOffset = floatingSet.m_Transform.localPosition;
						// Phase seed: a random 0–360 plus UniqueID modulo 360, e.g. UniqueID 725
						// adds 5.
						floatingSet.m_Float = UnityEngine.Random.Range(0.0f, 360.0f) + (float)(this.m_Owner.UniqueID % 360);
						
						// Added whether or not the accessory starts active.
						this.m_FloatingSets.Add(floatingSet);
						// Room以外はすぐに有効化.
						if (this.m_Owner.Mode != CharacterDefine.eMode.Room)
						{
							// Shown at once outside Room mode.
							floatingSet.m_Transform.gameObject.SetActive(true);

						}
						else
						{
							// In Room mode the accessory starts hidden until
							// SetEnableFloatingObj(true) is called.
							floatingSet.m_Transform.gameObject.SetActive(false);
						}
					}
				}
			}
		}


		/// <summary>浮遊オブジェクト用のセット.</summary>
		private System.Collections.Generic.List<FloatingSet> m_FloatingSets;

		/// <summary>
		/// 浮遊オブジェクトの有効性設定.
		/// </summary>
		/// <param name="flg"></param>
		public void SetEnableFloatingObj(bool flg)
		{
			// Null until character models with a Body slot are attached.
			if (this.m_FloatingSets != null)
			{
				// Toggles every accessory found at setup.
				for (int i = 0; i < this.m_FloatingSets.Count; i++)
				{
					// Only active state changes; position keeps updating in LateUpdate either way.
					this.m_FloatingSets[i].m_Transform.gameObject.SetActive(flg);
				}
			}
		}

		/// <summary>
		/// 浮遊オブジェクトの更新.
		/// </summary>
		private void UpdateFloatingObj()
		{
			// Null until SetupFloatingObj has run.
			if (this.m_FloatingSets != null)
			{
				// Updates every accessory.
				for (int i = 0; i < this.m_FloatingSets.Count; i++)
				{
					// The set to update.
					FloatingSet floatingSet = this.m_FloatingSets[i];

					// The phase advances in seconds; the 1.9 factor below turns it into the sine's
					// angle.
					floatingSet.m_Float += UnityEngine.Time.deltaTime;

					// 基準位置からのオフセット分だけ上下移動.
					UnityEngine.Vector3 newPos;
					// X follows the Hips local X plus the stored offset.
					newPos.x = floatingSet.m_RefTransform.localPosition.x + floatingSet.m_BaseOffset.x;
					// Y ignores the Hips and bobs ±0.065 around the base Y; a full cycle takes
					// 2π/1.9 ≈ 3.3 s.
					newPos.y = floatingSet.m_BaseOffset.y + (UnityEngine.Mathf.Sin(floatingSet.m_Float * 1.9f) * 0.065f);
					// Z follows the Hips local Z plus the stored offset.
					newPos.z = floatingSet.m_RefTransform.localPosition.z + floatingSet.m_BaseOffset.z;

					// Applied as a local position under the model node.
					floatingSet.m_Transform.localPosition = newPos;


					// The X scale follows the facing every frame.
					if (this.m_Dir == CharacterDefine.eDir.L)
					{
						// Facing L passes 1.
						floatingSet.m_Transform.localScaleX(1.0f);
					}
					else
					{
						// Any other facing passes -1.
						floatingSet.m_Transform.localScaleX(-1.0f);
					}
				}
			}
		}

		/// <summary>
		/// メッシュの色開始.
		/// </summary>
		/// <param name="startColor">開始色.</param>
		/// <param name="endColor">終了色.</param>
		/// <param name="sec">遷移秒.</param>
		public void ChangeMeshColor(UnityEngine.Color startColor, UnityEngine.Color endColor, float sec)
		{
			// The start and end colours are kept for UpdateMeshColor to blend between.
			this.m_StartColor = startColor;
			this.m_EndColor = endColor;
			// Duration in seconds; zero or less means an instant change.
			this.m_MeshColorTime = sec;
			// The blend restarts from the start colour.
			this.m_MeshColorTimer = 0.0f;
			// Applied at once unless the duration is zero or less.
			UnityEngine.Color newColor = this.m_StartColor;

			// An instant change jumps straight to the end colour.
			if (sec <= 0.0f)
			{
				// End colour for the instant case.
				newColor = this.m_EndColor;
			}

			// The colour shows this frame, before any Update.
			this.SetMeshColor(newColor);

			// With no duration there is nothing left to blend.
			if (this.m_MeshColorTime <= 0.0f)
			{
				// Blend off.
				this.m_IsUpdateMeshColor = false;
			}
			else
			{
				// UpdateMeshColor blends each frame until t reaches 1.
				this.m_IsUpdateMeshColor = true;
			}
		}

		/// <summary>
		/// メッシュの色をリセット.
		/// </summary>
		public void ResetMeshColor()
		{
			// Stops any running blend so it cannot overwrite the reset.
			this.m_IsUpdateMeshColor = false;
			// White as tint restores outlines to their source colour, since source times white
			// equals source.
			this.SetMeshColor(UnityEngine.Color.white);
		}

		/// <summary>
		/// メッシュの色を更新.
		/// </summary>
		private void UpdateMeshColor()
		{
			// Idle unless ChangeMeshColor started a blend.
			if (!this.m_IsUpdateMeshColor)
			{
				// Nothing to blend.
				return;
			}

			// Time since the blend began.
			this.m_MeshColorTimer += UnityEngine.Time.deltaTime;
			// m_MeshColorTime is positive here, because ChangeMeshColor only enables blending for
			// positive durations; e.g. 0.1 s into 0.5 s gives t = 0.2.
			float t = this.m_MeshColorTimer / this.m_MeshColorTime;
			// Clamped so the last frame lands exactly on the end colour.
			if (t > 1.0f)
			{
				// Clamp to the end.
				t = 1.0f;
			}

			// Linear blend between the stored start and end colours.
			UnityEngine.Color newColor = UnityEngine.Color.Lerp(this.m_StartColor, this.m_EndColor, t);

			// Applied to every part and weapon.
			this.SetMeshColor(newColor);

			// The blend stops once the end colour has been applied.
			if (t >= 1.0f)
			{
				// Blend finished.
				this.m_IsUpdateMeshColor = false;
			}
		}

		/// <summary>
		/// メッシュの色を設定.
		/// </summary>
		/// <param name="color">設定する色.</param>
		private void SetMeshColor(UnityEngine.Color color)
		{
			// Stored for GetCurrentMeshColor before touching any mesh.
			this.m_CurrentColor = color;

			// Character parts first, then weapons, with the same steps.
			if (this.m_ModelSets != null)
			{
				// Every part slot.
				for (int i = 0; i < this.m_ModelSets.Length; i++)
				{
					// Empty slots are skipped.
					if (this.m_ModelSets[i] != null)
					{
						// Parts without an MSB handler are skipped.
						if (this.m_ModelSets[i].m_MsbHndl != null)
						{
							// Count of mesh objects on this part.
							int boneNum = this.m_ModelSets[i].m_MsbHndl.GetMsbObjectHandlerNum();
							// Every mesh object on the part.
							for (int j = 0; j < boneNum; j++)
							{
								// The mesh object whose work values are changed.
								MsbObjectHandler msbObjHndl = this.m_ModelSets[i].m_MsbHndl.GetMsbObjectHandler(j);

								// 色を変更.
								UnityEngine.Color a;
								// Changes go to the per-object work values; the source values in
								// m_Src are only read.
								MsbObjectHandler.MsbObjectParam param = msbObjHndl.GetWork();
								// Objects without work values are skipped.
								if (param != null)
								{
									// Only RGB is replaced, so the mesh keeps its current alpha.
									a = param.m_MeshColor;
									// Red from the tint.
									a.r = color.r;
									// Green from the tint.
									a.g = color.g;
									// Blue from the tint.
									a.b = color.b;
									// Written back because Color is a value type.
									param.m_MeshColor = a;

									// The source outline is the base for the tint.
									MsbObjectHandler.MsbObjectParam paramDefault = msbObjHndl.m_Src;
									// Without source values the outline is left as it is.
									if (paramDefault != null)
									{
										// The outline is the source outline times the tint:
										// (0.2,0.2,0.2) × (0.5,1,1) = (0.1,0.2,0.2); repeated
										// calls do not stack because the source is always used.
										a = paramDefault.m_OutlineColor * color;
										// The current outline alpha is kept, not the multiplied
										// one.
										a.a = param.m_OutlineColor.a;
										// Written back to the work values.
										param.m_OutlineColor = a;
									}
								}
							}
						}
					}
				}
			}

			// Weapons get the same treatment, so held items fade with the body.
			if (this.m_WeaponModelSets != null)
			{
				// Every weapon slot.
				for (int i = 0; i < this.m_WeaponModelSets.Length; i++)
				{
					// Empty weapon slots are skipped.
					if (this.m_WeaponModelSets[i] != null)
					{
						// Weapons without an MSB handler are skipped.
						if (this.m_WeaponModelSets[i].m_MsbHndl != null)
						{
							// Count of mesh objects on this weapon.
							int boneNum = this.m_WeaponModelSets[i].m_MsbHndl.GetMsbObjectHandlerNum();
							// Every mesh object on the weapon.
							for (int j = 0; j < boneNum; j++)
							{
								// The mesh object whose work values are changed.
								MsbObjectHandler msbObjHndl = this.m_WeaponModelSets[i].m_MsbHndl.GetMsbObjectHandler(j);
								
								// 色を変更.
								UnityEngine.Color a;
								// Work values, as for character parts.
								MsbObjectHandler.MsbObjectParam param = msbObjHndl.GetWork();
								// Objects without work values are skipped.
								if (param != null)
								{
									// RGB replaced, alpha kept.
									a = param.m_MeshColor;
									// Red from the tint.
									a.r = color.r;
									// Green from the tint.
									a.g = color.g;
									// Blue from the tint.
									a.b = color.b;
									// Written back.
									param.m_MeshColor = a;

									// Source outline as the base.
									MsbObjectHandler.MsbObjectParam paramDefault = msbObjHndl.m_Src;
									// Without source values the outline is left as it is.
									if (paramDefault != null)
									{
										// Source outline times the tint, as for the body.
										a = paramDefault.m_OutlineColor * color;
										// Current outline alpha kept.
										a.a = param.m_OutlineColor.a;
										// Written back.
										param.m_OutlineColor = a;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 現在のメッシュ色を取得.
		/// </summary>
		/// <returns>現在のメッシュ色.</returns>
		public UnityEngine.Color GetCurrentMeshColor()
		{
			// The last colour passed to SetMeshColor, mid-blend values included; white before any
			// change.
			return this.m_CurrentColor;
		}

		/// <summary>
		/// 向きを変更.
		/// </summary>
		/// <param name="dir">向き.</param>
		/// <param name="isAnimChange">アニメーションが逆の向きのへ変化するか.</param>
		public void ChangeDir(CharacterDefine.eDir dir, bool isAnimChange = false)
		{
			// The direction is stored first, so the swap check below and the next blink and
			// floating updates see the new facing.
			this.m_Dir = dir;

			// Without isAnimChange only the stored direction changes.
			if (isAnimChange)
			{
				// Only a clip still playing is swapped; a finished one keeps its key.
				if (this.IsPlayingAnim(this.m_LastActionKey))
				{
					//---- XXXXXXXXX_L <-> XXXXXXXXX_R ------
					int index = this.m_LastActionKey.LastIndexOf("_L");
					// "walk_L" turned to R becomes "walk_R"; the last "_L" is the one replaced,
					// and everything after it is dropped.
					if (index >= 0 && this.m_Dir == CharacterDefine.eDir.R)
					{
						// Replays from the start with the stored wrap mode and no blend or offset.
						this.PlayAnim(this.m_LastActionKey.Substring(0, index) + "_R", this.m_LastWrapMode);
					}
					else
					{
						// Otherwise tries the opposite swap, "_R" to "_L", when turning to L.
						index = this.m_LastActionKey.LastIndexOf("_R");
						// Only when turning to L.
						if (index >= 0 && this.m_Dir == CharacterDefine.eDir.L)
						{
							// Same restart rules as the branch above.
							this.PlayAnim(this.m_LastActionKey.Substring(0, index) + "_L", this.m_LastWrapMode);
						}
					}
				}
			}
		}

		/// <summary>
		/// ソートオーダーの設定.
		/// </summary>
		/// <param name="sortingOrder">ソートオーダー.</param>
		public void SetSortingOrder(int sortingOrder)
		{
			// Character parts, then the shadow, get the same order.
			if (this.m_ModelSets != null)
			{
				// Every part slot.
				for (int i = 0; i < this.m_ModelSets.Length; i++)
				{
					// Non-null slots are expected to have an MSB handler and a renderer cache
					// here.
					if (this.m_ModelSets[i] != null)
					{
						// The cached renderer list of the part.
						UnityEngine.Renderer[] renderers = this.m_ModelSets[i].m_MsbHndl.GetRendererCache();
						// Every cached renderer gets the new order.
						for (int j = 0; j < renderers.Length; j++)
						{
							// Sorting order decides draw order within a sorting layer.
							renderers[j].sortingOrder = sortingOrder;
						}
					}
				}
			}
			// The shadow handler exists only after AttachShadow.
			if (this.m_ShadowMsbHndl != null)
			{
				// The shadow's cached renderers.
				UnityEngine.Renderer[] renderers = this.m_ShadowMsbHndl.GetRendererCache();
				// The shadow may return no cache.
				if(renderers != null)
				{
					// Same order as the character.
					for(int i = 0;i < renderers.Length;i++)
					{
						// Sorting order applied to the shadow.
						renderers[i].sortingOrder = sortingOrder;
					}
				}
			}
		}

		/// <summary>
		/// ソートオーダーの取得.
		/// </summary>
		/// <returns>ソートオーダー.</returns>
		public int GetSortingOrder()
		{
			// Reads back what SetSortingOrder wrote, from a single renderer.
			if (this.m_ModelSets != null)
			{
				// Stops at the first part that has a renderer.
				for (int i = 0; i < this.m_ModelSets.Length; i++)
				{
					// Empty slots are skipped.
					if (this.m_ModelSets[i] != null)
					{
						// The part's renderer cache.
						UnityEngine.Renderer[] renderers = this.m_ModelSets[i].m_MsbHndl.GetRendererCache();
						// Parts with an empty cache are skipped.
						if (renderers.Length > 0)
						{
							// The first renderer of the first part stands for the whole character.
							return renderers[0].sortingOrder;
						}
					}
				}
			}
			// Zero when no model sets or no renderers exist.
			return 0;
		}
		//----------------------------------------------------------------------

		/// <summary>
		/// ロケータ取得.
		/// </summary>
		/// <param name="locatorIndex">ロケータのインデックス.</param>
		/// <returns>ロケータのTransform.</returns>
		public UnityEngine.Transform GetLocator(CharacterDefine.eLocatorIndex locatorIndex)
		{
			// Null when no character models are attached.
			if (this.m_ModelSets != null)
			{
				// Player models use the root transforms found at attach time; other resources look
				// up named locator nodes.
				if(this.m_Owner.CharaResource.ResourceType == eCharaResourceType.Player)
				{
					// Only Body and OverHead have a player locator.
					switch (locatorIndex)
					{
						// Player body locator.
						case CharacterDefine.eLocatorIndex.Body:
							{
								// The body part's "root" transform.
								return this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body].m_RootTransform;
							}

						// Player over-head locator.
						case CharacterDefine.eLocatorIndex.OverHead:
							{
								// The head part's "Head_root" transform.
								return this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Head].m_RootTransform;
							}

						// Other locators return null for players.
						default:
							// Falls through to null.
							break;
					}
				}
				else
				{
					// Non-player locators all live under the head part's model node.
					string modelPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Head].m_Transform.name, false);
					// The model node under the head's root object.
					UnityEngine.Transform rootTrans = this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Head].m_Transform.Find(modelPath);

					// A missing model node gives null.
					if (rootTrans != null)
					{
						// EN_LOCATOR_NAMES is indexed by the locator enum's value.
						UnityEngine.Transform locaTrans = rootTrans.Find(CharacterDefine.EN_LOCATOR_NAMES[(int)locatorIndex]);
						// Fallback paths under "root/Hips" exist only for Body and OverHead.
						if (locaTrans == null)
						{
							// HACK : "LOC_*"部分が見つからなかったらForce検索.
							// ロケータのノード名の統一化が必要と思われる.
							switch (locatorIndex)
							{
								// Body fallback.
								case CharacterDefine.eLocatorIndex.Body:
									{
										// Fixed path used when the name lookup fails.
										locaTrans = rootTrans.Find("root/Hips/LOC_body");
									}
									// End of the Body fallback.
									break;

								// OverHead fallback.
								case CharacterDefine.eLocatorIndex.OverHead:
									{
										// Fixed path used when the name lookup fails.
										locaTrans = rootTrans.Find("root/Hips/LOC_overhead");
									}
									// End of the OverHead fallback.
									break;

								// Other locators stay null.
								default: break;
							}
						}
						// May still be null if the fallback also fails.
						return locaTrans;
					}
				}
			}
			// No models or no model node.
			return null;
		}

		/// <summary>
		/// ロケータの座標取得.
		/// </summary>
		/// <param name="locatorIndex">ロケータのインデックス.</param>
		/// <param name="isLocalPosition">ローカル座標で取得か.</param>
		/// <returns>ロケータの座標.</returns>
		public UnityEngine.Vector3 GetLocatorPos(CharacterDefine.eLocatorIndex locatorIndex, bool isLocalPosition = false)
		{
			// The out values are not needed by this overload.
			UnityEngine.Transform out_locator;	// dummy.
			// Offset result that is thrown away.
			float out_offsetYfromLocator;		// dummy.
			// Same result as the full overload without the locator and offset outputs.
			return GetLocatorPos(locatorIndex, isLocalPosition, out out_locator, out out_offsetYfromLocator);
		}

		/// <summary>
		/// ロケータの座標取得.
		/// <para>オフセット高さ付き.</para>
		/// </summary>
		/// <param name="locatorIndex">ロケータのインデックス.</param>
		/// <param name="isLocalPosition">ローカル座標で取得か.</param>
		/// <returns>ロケータの座標.</returns>
		public UnityEngine.Vector3 GetLocatorPos(CharacterDefine.eLocatorIndex locatorIndex, bool isLocalPosition, out UnityEngine.Transform out_locator, out float out_offsetYfromLocator)
		{
			// Zero position, null locator and zero offset are the results when nothing is found.
			UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
			// Null until a locator is found.
			out_locator = null;
			// Zero offset unless a player branch sets one.
			out_offsetYfromLocator = 0.0f;

			// Player locators get a fixed height offset; others return the plain locator position.
			if(m_Owner.CharaResource.ResourceType == eCharaResourceType.Player)
			{
				// プレイヤーの元オフセット値を維持する.
				switch (locatorIndex)
				{
					// Player body: locator height plus 0.5.
					case CharacterDefine.eLocatorIndex.Body:
						{
							// Starts with no locator.
							out_locator = null;
							// Falls back to the owner when no models are attached.
							if (this.m_ModelSets != null)
							{
								// The Body slot is used only when the array has more than one
								// entry.
								if(this.m_ModelSets.Length > 1)
								{
									// Body root found at attach time.
									out_locator = this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Body].m_RootTransform;
								}
							}
							// Missing body root falls back to the owner's transform.
							if (out_locator == null)
							{
								// The owner's CacheTransform is used when no body root exists.
								out_locator = this.m_Owner.CacheTransform;	// LOCがなければCachedTransformで補填.
							}

							// Checked again in case the owner's transform is also null.
							if (out_locator != null)
							{
								// Local or world position of the chosen locator.
								if (isLocalPosition)
								{
									// Local position.
									pos = out_locator.localPosition;
								}
								else
								{
									// World position.
									pos = out_locator.position;
								}
								// The 0.5 is in local units.
								out_offsetYfromLocator = 0.5f;
								// For world positions the offset is scaled by the parent's X
								// scale: parent scale 2 gives 1.0.
								if (!isLocalPosition)
								{
									// Only X of the lossy scale is used, so uniform scale is
									// assumed.
									out_offsetYfromLocator = out_offsetYfromLocator * out_locator.parent.lossyScale.x;
								}
								// The offset is reported through the out value and also added to
								// Y.
								pos.y += out_offsetYfromLocator;
							}
						}
						// End of the body branch.
						break;

					// Player over-head: head root plus PL_OVERHEAD_OFFSET_FROM_HEAD.
					case CharacterDefine.eLocatorIndex.OverHead:
						{
							// Starts with no locator.
							out_locator = null;
							// Falls back to the owner when no models are attached.
							if (this.m_ModelSets != null)
							{
								// Needs at least one entry for the Head slot.
								if(this.m_ModelSets.Length > 0)
								{
									// Head root ("Head_root") found at attach time.
									out_locator = this.m_ModelSets[(int)CharacterDefine.eModelPartsIndex.Head].m_RootTransform;
								}
							}
							// Missing head root falls back to the owner's transform.
							if (out_locator == null)
							{
								// The owner's CacheTransform is used when no head root exists.
								out_locator = this.m_Owner.CacheTransform;	// LOCがなければCachedTransformで補填.
							}

							// Checked again in case the owner's transform is also null.
							if (out_locator != null)
							{
								// Local or world position of the chosen locator.
								if (isLocalPosition)
								{
									// Local position.
									pos = out_locator.localPosition;
								}
								else
								{
									// World position.
									pos = out_locator.position;
								}
								// The full vector offset is added, not only its Y.
								UnityEngine.Vector3 offset = CharacterDefine.PL_OVERHEAD_OFFSET_FROM_HEAD;
								// World positions scale the offset by the parent's X scale, as in
								// the body branch.
								if (!isLocalPosition)
								{
									// Uniform scale assumed.
									offset *= out_locator.parent.lossyScale.x;
								}
								// Only the Y part is reported as the offset.
								out_offsetYfromLocator = offset.y;
								// Adds the whole offset vector.
								pos += offset;
							}
						}
						// End of the over-head branch.
						break;
					// Other player locators give zero and a null locator.
					default: break;
				}
			}
			else
			{
				// Non-players use the named locator with no added offset, so the out offset stays
				// 0.
				out_locator = GetLocator(locatorIndex);
				// A missing locator leaves the position at zero.
				if (out_locator != null)
				{
					// Local or world position.
					if (isLocalPosition)
					{
						// Local position.
						pos = out_locator.localPosition;
					}
					else
					{
						// World position.
						pos = out_locator.position;
					}
				}
			}

			// Vector3.zero signals that no locator was found, which callers cannot tell from a
			// real origin.
			return pos;
		}


		/// <summary>
		/// 武器のロケータ取得.
		/// </summary>
		/// <param name="weaponIndex">武器のインデックス.</param>
		/// <param name="locatorIndex">ロケータのインデックス.</param>
		/// <returns>ロケータのTransform.</returns>
		public UnityEngine.Transform GetWeaponLocator(CharacterDefine.eWeaponIndex weaponIndex, int locatorIndex)
		{
			// No weapons attached.
			if (this.m_WeaponModelSets == null)
			{
				// Null means no weapon locator.
				return null;
			}

			// weaponIndex must lie within the weapon array.
			CharacterAnim.ModelSet modelSet = this.m_WeaponModelSets[(int)weaponIndex];
			// Empty weapon slot.
			if (modelSet == null)
			{
				// Null means no weapon locator.
				return null;
			}

			// The converted name gives the weapon's model node.
			string modelPath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(modelSet.m_Obj.name, false);
			// The node under the weapon's root object.
			UnityEngine.Transform rootTrans = modelSet.m_Obj.transform.Find(modelPath);
			// Null only when the model node itself is missing.
			if (rootTrans != null)
			{
				// The integer is appended to the name: index 2 looks for "LOC_2".
				UnityEngine.Transform locaTrans = rootTrans.Find("LOC_" + locatorIndex);
				// Found the numbered locator.
				if (locaTrans != null)
				{
					// The numbered locator.
					return locaTrans;
				}
				// Without that locator the model node itself stands in, so the position is still
				// near the weapon.
				return rootTrans;
			}
			// No model node.
			return null;
		}

		/// <summary>
		/// 武器のロケータの座標取得.
		/// </summary>
		/// <param name="weaponIndex">武器のインデックス.</param>
		/// <param name="locatorIndex">ロケータのインデックス.</param>
		/// <param name="isLocalPosition">ローカル座標で取得か.</param>
		/// <returns>ロケータの座標.</returns>
		public UnityEngine.Vector3 GetWeaponLocatorPos(CharacterDefine.eWeaponIndex weaponIndex, int locatorIndex, bool isLocalPosition = false)
		{
			// Stays zero when no locator is found.
			UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;

			// Falls back to the model node as GetWeaponLocator does.
			UnityEngine.Transform locator = GetWeaponLocator(weaponIndex, locatorIndex);
			// A null locator leaves zero.
			if (locator != null)
			{
				// Local or world position.
				if (isLocalPosition)
				{
					// Local position.
					pos = locator.localPosition;
				}
				else
				{
					// World position.
					pos = locator.position;
				}
			}

			// Zero when the weapon or its model node is missing.
			return pos;
		}

		/// <summary>
		/// 所持マテリアルのリストを取得.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.List<UnityEngine.Material> GetMaterials()
		{
			// Null before attachment, not an empty list.
			if(m_ModelSets == null)
			{
				// No model sets.
				return null;
			}
			// Created on first use, so the result is also null when no renderer is found.
			System.Collections.Generic.List<UnityEngine.Material> matList = null;

			// キャラクター.
			for (int i = 0; i < this.m_ModelSets.Length; i++)
			{
				// Weapons are not included; only character parts are scanned.
				if (this.m_ModelSets[i] != null)
				{
					// Parts without an MSB handler are skipped.
					if (this.m_ModelSets[i].m_MsbHndl != null)
					{
						// The true flag includes renderers on inactive children, such as hidden
						// facial meshes.
						UnityEngine.Renderer[] renderers = this.m_ModelSets[i].m_MsbHndl.GetComponentsInChildren<UnityEngine.Renderer>(true);
						// Checks the array before looping.
						if(renderers != null)
						{
							// Every renderer under the part.
							for (int j = 0; j < renderers.Length; j++)
							{
								// The list is created on the first renderer.
								if(matList == null)
								{
									// First renderer found.
									matList = new System.Collections.Generic.List<UnityEngine.Material>();
								}
								// Reading Renderer.material gives that renderer its own material
								// instance; the list keeps each distinct one once.
								if(!matList.Contains(renderers[j].material))
								{
									// Added once.
									matList.Add(renderers[j].material);
								}
							}
						}
					}
				}
			}
			// Null, or the distinct materials in the order found.
			return matList;
		}
	}
}

/*
 * Builds and plays the battle visuals for one skill result on one target character. A SetupTo_*
 * call grades the skill value against a DB threshold row where needed, fills a list of timed
 * effect entries and an optional list of popup icons, and returns the same instance so calls can
 * be chained. Play is a coroutine that counts down each entry's delay every frame, spawns the
 * effect through EffectManager near the target with camera-relative depth, and hands the icon list
 * to BattleUI when the entry flagged for popup starts. Spawned handles go into a shared list that
 * Update prunes as they finish and Destroy returns all at once. Play marks entries as played and
 * uses up their delays, so each Play needs a fresh SetupTo_* call before it; a second Play without
 * one spawns nothing.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// スキル演出セット.
	/// </summary>
	public class SkillActionEffectSet
	{		
		/// <summary>
		/// One scheduled effect spawn. Play reads every field, counts m_DelaySec down in place and
		/// sets m_IsPlayed once the spawn is attempted, so an instance can be used for only one
		/// Play.
		/// </summary>
		private class EffectData
		{
			public bool m_IsPlayed;

			public string m_EffectID;
			public float m_AnimSpeed = 1.0f;
			/// <summary>
			/// Seconds measured from the start of Play, not from the previous entry. Play subtracts
			/// Time.deltaTime each frame, so an entry with 0 starts on the first frame.
			/// </summary>
			public float m_DelaySec;
			/// <summary>
			/// Play adds x and y in world units scaled by the parent's x scale. It applies z along
			/// the camera's local z axis, so a negative z moves the effect toward the camera.
			/// </summary>
			public UnityEngine.Vector3 m_Offset = UnityEngine.Vector3.zero;
			public float m_Scale = 1.0f;
			/// <summary>
			/// When true, starting this entry also pops the set's whole icon list. Each Create
			/// method flags a single entry this way, so the icons pop once per Play.
			/// </summary>
			public bool m_IsPopupIcon;

			/// <summary>
			/// A value of -1 leaves the parameter alone. Any other value is passed after the spawn
			/// to EffectHandler.ApplyControllParam_Visible, or to ApplyControllParam_Color for the
			/// next field.
			/// </summary>
			public int m_ArgIndexCtrlParam_Visible = -1;
			public int m_ArgIndexCtrlParam_Color = -1;

			public EffectData(string effectID, float animSpeed, float delaySec, UnityEngine.Vector3 offset, float scale, bool isPopupIcon, int argIndexCtrlParam_Visible = -1, int argIndexCtrlParam_Color = -1)
			{
				this.m_IsPlayed = false;
				this.m_EffectID = effectID;
				this.m_AnimSpeed = animSpeed;
				this.m_DelaySec = delaySec;
				this.m_Offset = offset;
				this.m_Scale = scale;
				this.m_IsPopupIcon = isPopupIcon;

				this.m_ArgIndexCtrlParam_Visible = argIndexCtrlParam_Visible;
				this.m_ArgIndexCtrlParam_Color = argIndexCtrlParam_Color;
			}
		}

		/// <summary>
		/// A popup icon request, passed to BattleUI.PopUpIcon as part of a list. A grade of -1 is
		/// the default for icons with no strength level, and only SetupTo_AbnormalMiss sets
		/// m_IsMiss.
		/// </summary>
		public class IconData
		{
			public ePopUpStateIconType m_IconType;
			public int m_Grade;
			public bool m_IsMiss;

			public IconData(ePopUpStateIconType iconType, int grade = -1, bool isMiss = false)
			{
				this.m_IconType = iconType;
				this.m_Grade = grade;
				this.m_IsMiss = isMiss;
			}
		}

		/// <summary>
		/// 効果演出のオーバーレイ(重ねて出現させるパーティクル)のオフセット.
		/// </summary>
		private const float EFFECT_PLAY_OVERLAY_OFFSET_Z = -1.5f;

		/// <summary>
		/// 再生する演出データ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> m_EffectDatas;

		/// <summary>
		/// 表示するアイコンデータ.
		/// </summary>
		private System.Collections.Generic.List<IconData> m_IconDatas;

		/// <summary>
		/// 対象キャラクタハンドラ.
		/// </summary>
		private CharacterHandler m_TargetCharaHndl;
		/// <summary>
		/// 演出位置に指定するTransform.
		/// </summary>
		private UnityEngine.Transform m_EffectTo;

		/// <summary>
		/// m_EffectDatasからEffectDataの消化が終わったか判定.
		/// </summary>
		private bool m_IsDoneEffectDatas = false;

		/// <summary>
		/// アクティブなエフェクトハンドラのリスト.
		/// </summary>
		private System.Collections.Generic.List<EffectHandler> m_ActiveEffectList;

		/// <summary>
		/// 属性耐性アップ演出の個別指定リスト.
		/// </summary>
		private readonly string[,] EffectID_ElementUp ={
			{"ef_btl_fire_up_line", "ef_btl_fire_up_option_0", "ef_btl_up_ring", "ef_btl_up_option_1"},
			{"ef_btl_water_up_line", "ef_btl_water_up_option_0", "ef_btl_up_ring", "ef_btl_up_option_1"},
			{"ef_btl_earth_up_line", "ef_btl_earth_up_option_0", "ef_btl_up_ring", "ef_btl_up_option_1"},
			{"ef_btl_wind_up_line", "ef_btl_wind_up_option_0", "ef_btl_up_ring", "ef_btl_up_option_1"},
			{"ef_btl_moon_up_line", "ef_btl_moon_up_option_0", "ef_btl_up_ring", "ef_btl_up_option_1"},
			{"ef_btl_sun_up_line", "ef_btl_sun_up_option_0", "ef_btl_up_ring", "ef_btl_up_option_1"},
		};

		/// <summary>
		/// 属性耐性ダウン演出の個別指定リスト.
		/// </summary>
		private readonly string[,] EffectID_ElementDown ={
			{"ef_btl_debuff_line", "ef_btl_debuff_ring", "ef_btl_down"},
			{"ef_btl_debuff_line", "ef_btl_debuff_ring", "ef_btl_down"},
			{"ef_btl_debuff_line", "ef_btl_debuff_ring", "ef_btl_down"},
			{"ef_btl_debuff_line", "ef_btl_debuff_ring", "ef_btl_down"},
			{"ef_btl_debuff_line", "ef_btl_debuff_ring", "ef_btl_down"},
			{"ef_btl_debuff_line", "ef_btl_debuff_ring", "ef_btl_down"},
		};


		/// <summary>
		/// 効果演出のオーバーレイ数.
		/// </summary>
		private int m_OverlayNum = 1;
		/// <summary>
		/// Play sets this and IsPlaying reads it, so a running UI icon popup counts as playback. It
		/// stays null until Play has run.
		/// </summary>
		private Star.UI.Battle.BattleUI m_UI = null;

		/// <summary>
		/// Chooses the anchor for effects. A character with more than one model set uses the root
		/// transform of the second set. The handler's cached transform is used when there is a
		/// single set or when that root is null.
		/// </summary>
		public SkillActionEffectSet(CharacterHandler targetCharaHndl)
		{
			this.m_TargetCharaHndl = targetCharaHndl;

			this.m_EffectTo = null;
			if(this.m_TargetCharaHndl.CharaAnim.ModelSets.Length > 1)
			{
				// マルチモデルの場合は、その分身を指定する.
				this.m_EffectTo = this.m_TargetCharaHndl.CharaAnim.ModelSets[1].m_RootTransform;
			}
			if(this.m_EffectTo == null)
			{
				this.m_EffectTo = this.m_TargetCharaHndl.CacheTransform;
			}

			// Created once here and never reset to null by this class, so Update, Destroy and
			// IsPlaying always find a list.
			this.m_ActiveEffectList = new System.Collections.Generic.List<EffectHandler>();
		}

		/// <summary>
		/// 対象キャラクタハンドラ.
		/// </summary>
		public CharacterHandler TargetCharaHndl { get { return this.m_TargetCharaHndl; } }

		/// <summary>
		/// 破棄.
		/// </summary>
		public void Destroy()
		{
			// 起動中のエフェクトがあったら破棄しておく.
			if(this.m_ActiveEffectList != null)
			{
				// Every tracked handle is returned to the cache whether or not it is still
				// playing, so calling Destroy during playback cuts the effects off at once.
				int count = this.m_ActiveEffectList.Count;

				for(int i=0; i<count; i++)
				{				
					SingletonMonoBehaviour<EffectManager>.Inst.DestroyToCache(this.m_ActiveEffectList[i]);
					this.m_ActiveEffectList[i] = null;
				}
				this.m_ActiveEffectList.Clear();
			}
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public void Update()
		{
			if(this.m_ActiveEffectList != null)
			{
				// 終了したエフェクトハンドラは破棄しておく.
				for(int i=this.m_ActiveEffectList.Count-1; i>=0; i--)
				{
					// The loop walks from the end so that RemoveAt does not shift entries it has
					// not yet visited. Only non-null handles are ever added, so no null check is
					// needed before IsPlaying.
					EffectHandler effHndl = this.m_ActiveEffectList[i];

					if(!effHndl.IsPlaying())
					{					
						SingletonMonoBehaviour<EffectManager>.Inst.DestroyToCache(effHndl);
						this.m_ActiveEffectList.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// 回復スキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_power">回復値.</param>
		public SkillActionEffectSet SetupTo_Recover(int opt_power)
		{
			// Only the Recover threshold row is used. The heal amount picks the effect variant
			// through CalcGrade. For example, thresholds 0, 500 and 2000 with a heal of 800 give
			// grade 1 and the effect name "ef_btl_recover_01".
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.Recover);

			int grade = CalcGrade((float)opt_power, cmbPrm.m_Thresholds);


			this.m_OverlayNum = 1;
			// No icons are set. The recover entry carries the popup flag, but Play skips the popup
			// when the icon list is null.
			this.m_IconDatas = null;
			this.m_EffectDatas = this.CreateEffectDatas_Recover(grade);

			return this;
		}
		/// <summary>
		/// パラメータアップスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_values">オプション値配列(0=攻撃力, 1=魔力, 2=防御力, 3=素早さ, 4=染まる速度, 5=染まる色, 6=光, 7=火, 8=水, 9=土, 10=風, 11=月, 12=太陽). 負の値設定済み(ダウンの場合も正数にする)</param>
		public SkillActionEffectSet SetupTo_StatusChange_Up(float[] opt_values)
		{
			// Threshold row layout as used below: indices 0..2 grade the ordinary parameters, 3..5
			// the stain color and 6..8 the stain speed. Index 2 is always read, so the row needs
			// at least 9 entries whenever a nonzero speed is passed.
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.StatusChange_Up);

			// 染まる速度/染まる色を除いた各パラメータの内最大値の絶対値.
			float maxValue = Mathf.Abs(opt_values[0]);
			// Finds the largest absolute value among all entries except 4 and 5. Index 0 seeds the
			// search. opt_values needs at least 6 entries because indices 4 and 5 are read
			// directly below.
			for(int i = 1; i < opt_values.Length; i ++)
			{
				if(i == 4 || i == 5)
				{
					continue;
				}

				float value = Mathf.Abs(opt_values[i]);
				if(maxValue < value) 
				{
					maxValue = value;
				}
			}


			// 各パラメータの演出だけを起動する場合の閾値.
			// 染まるパラメータの閾値以上の場合は重ね無し.
			int maxGrade = 0;

			float powerValue = maxValue;
			// The highest of thresholds 0..2 that is reached wins. For example, thresholds 10, 30
			// and 60 with a maximum of 45 fail at i=2 and stop at i=1. A value below every
			// threshold keeps grade 0.
			for(int i = 2; i >= 0; i --)
			{
				if(powerValue >= Mathf.Abs(cmbPrm.m_Thresholds[i]))
				{
					maxGrade = i;
					break;
				}
			}


			// 染まるパラメータの閾値.
			int stainGrade = 0;

			// 染まる色.
			float stainVale = Mathf.Abs(opt_values[5]);
			if(stainVale != 0.0f) 
			{
				// Maps thresholds 3..5 onto grades 0..2. A zero color value skips the scan and
				// keeps grade 0.
				for(int i = 5; i >= 3; i --)
				{
					if(stainVale >= Mathf.Abs(cmbPrm.m_Thresholds[i]))
					{				
						stainGrade = i - 3;
						break;
					}
				}
			}

			// 染まる速度.
			int staneSpeedMaxGrade = 0;
			float staneSpeedValue = Mathf.Abs(opt_values[4]);
			if(staneSpeedValue != 0.0f) 
			{
				for(int i = 8; i >= 6; i --)
				{
					// This scan stops at the first threshold from index 8 down that is at least
					// the speed. For example, thresholds 6..8 of 30, 20 and 10 with a speed of 15
					// fail at 8, pass at 7 and give grade 1.
					if(staneSpeedValue <= Mathf.Abs(cmbPrm.m_Thresholds[i]))
					{
						staneSpeedMaxGrade = i - 6;
						break;
					}
				}
			}


			// 各パラメータの最大値から計算した重ね数より、染めるパラメータから計算した重ね数の方が大きかった場合は書き換え.
			maxGrade = Mathf.Max(maxGrade, stainGrade);
			// The overlay count follows the highest of the three grades, so a strong stain alone
			// can raise the ring count.
			maxGrade = Mathf.Max(maxGrade, staneSpeedMaxGrade);

			// 重ね数分ポップアップするアイコンを登録.
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();

			// Adds one icon per nonzero entry, typed by its offset from StatusAtkUp, so the icon
			// enum must list these parameters in the opt_values order. For example, nonzero values
			// at indices 1 and 7 add StatusAtkUp+1 and StatusAtkUp+7.
			for(int i = 0; i < opt_values.Length; i ++)
			{
				if(opt_values[i] != 0)
				{			
					// 各パラメータの演出を起動する場合の閾値(染まる速度/染まる色の場合は、それぞれの閾値インデックスで計算されている).
					int grade = 0;

					float value = Mathf.Abs(opt_values[i]);
					// Stain color and stain speed reuse the grades computed above. Every other
					// parameter is graded on its own value against thresholds 0..2.
					if(i == 5)
					{
						grade = stainGrade;
					}
					else if(i == 4) 
					{
						grade = staneSpeedMaxGrade;
					}
					else
					{				
						for(int j = 2; j >= 0; j --)
						{
							if(value >= Mathf.Abs(cmbPrm.m_Thresholds[j]))
							{
								grade = j;
								break;
							}
						}
					}

					this.m_IconDatas.Add(new IconData((ePopUpStateIconType)((int)ePopUpStateIconType.StatusAtkUp + i), grade));
				}
			}

			// Grades run from 0 to 2, so this gives 1 to 3 rings. CreateEffectDatas_Buff also
			// clamps to that range.
			this.m_OverlayNum = maxGrade + 1;
			this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);

			return this;
		}
		/// <summary>
		/// パラメータダウンスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_values">オプション値配列(0=攻撃力, 1=魔力, 2=防御力, 3=素早さ, 4=染まる速度, 5=染まる色, 6=光, 7=火, 8=水, 9=土, 10=風, 11=月, 12=太陽). 負の値設定済み.</param>
		public SkillActionEffectSet SetupTo_StatusChange_Down(float[] opt_values)
		{
			// Uses the same grading steps as the up variant with the StatusChange_Down row. The
			// one difference is that the stain speed scan here uses >= like the other scans.
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.StatusChange_Down);

			// 染まる速度/染まる色を除いた各パラメータの内最大値の絶対値.
			float maxValue = Mathf.Abs(opt_values[0]);
			for(int i = 1; i < opt_values.Length; i ++)
			{
				if(i == 4 || i == 5)
				{
					continue;
				}

				float value = Mathf.Abs(opt_values[i]);
				if(maxValue < value) 
				{
					maxValue = value;
				}
			}


			// 各パラメータの演出だけを起動する場合の閾値.
			// 染まるパラメータの閾値以上の場合は重ね無し.
			int maxGrade = 0;

			float powerValue = maxValue;
			for(int i = 2; i >= 0; i --)
			{
				if(powerValue >= Mathf.Abs(cmbPrm.m_Thresholds[i]))
				{
					maxGrade = i;
					break;
				}
			}


			// 染まるパラメータの閾値.
			int stainGrade = 0;

			// 染まる色.
			float stainVale = Mathf.Abs(opt_values[5]);
			if(stainVale != 0.0f) 
			{
				for(int i = 5; i >= 3; i --)
				{
					if(stainVale >= Mathf.Abs(cmbPrm.m_Thresholds[i]))
					{
						stainGrade = i - 3;
						break;
					}
				}
			}

			// 染まる速度.
			int staneSpeedMaxGrade = 0;
			float staneSpeedValue = Mathf.Abs(opt_values[4]);
			if(staneSpeedValue != 0.0f) 
			{
				for(int i = 8; i >= 6; i --)
				{
					// For example, thresholds 6..8 of 10, 20 and 30 with a speed of 25 fail at 8,
					// pass at 7 and give grade 1.
					if(staneSpeedValue >= Mathf.Abs(cmbPrm.m_Thresholds[i]))
					{
						staneSpeedMaxGrade = i - 6;
						break;
					}
				}
			}
			
			// 各パラメータの最大値から計算した重ね数より、染めるパラメータから計算した重ね数の方が大きかった場合は書き換え.
			maxGrade = Mathf.Max(maxGrade, stainGrade);
			maxGrade = Mathf.Max(maxGrade, staneSpeedMaxGrade);

			// 重ね数分ポップアップするアイコンを登録.
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();

			for(int i = 0; i < opt_values.Length; i ++)
			{
				if(opt_values[i] != 0)
				{
					// 各パラメータの演出を起動する場合の閾値(染まる色の場合は、それぞれの閾値インデックスで計算されている).
					int grade = 0;

					float value = Mathf.Abs(opt_values[i]);
					if(i == 5)
					{
						grade = stainGrade;
					}
					else if(i == 4)
					{
						grade = staneSpeedMaxGrade;
					}
					else
					{				
						for(int j = 2; j >= 0; j --)
						{
							if(value >= Mathf.Abs(cmbPrm.m_Thresholds[j]))
							{
								grade = j;
								break;
							}
						}
					}

					// Icons are offset from StatusAtkDown, so that enum range must follow the
					// opt_values order.
					this.m_IconDatas.Add(new IconData((ePopUpStateIconType)((int)ePopUpStateIconType.StatusAtkDown + i), grade));
				}
			}

			this.m_OverlayNum = maxGrade + 1;
			this.m_EffectDatas = this.CreateEffectDatas_Debuff(this.m_OverlayNum);

			return this;
		}

		/// <summary>
		/// 状態異常演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_stateAbnormal">状態異常タイプ.</param>
		public SkillActionEffectSet SetupTo_Abnormal(eStateAbnormal opt_stateAbnormal)
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			// The icon type is Confusion plus the abnormal index, so ePopUpStateIconType must list
			// the state icons in eStateAbnormal order, starting at Confusion.
			this.m_IconDatas.Add(new IconData((ePopUpStateIconType)((int)ePopUpStateIconType.Confusion + (int)opt_stateAbnormal)));
			this.m_EffectDatas = this.CreateEffectDatas_Abnormal(opt_stateAbnormal);

			return this;
		}
		/// <summary>
		/// 状態異常失敗演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_AbnormalMiss()
		{
			// With no effect entries, Play pops the single miss icon on its first frame and
			// finishes in that same frame. m_OverlayNum is read only by the Setup methods, so 0
			// has no effect here.
			this.m_OverlayNum = 0;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			this.m_IconDatas.Add(new IconData(ePopUpStateIconType.None, -1, true));
			this.m_EffectDatas = null;

			return this;
		}
		/// <summary>
		/// 状態異常回復演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_AbnormalRecover()
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = null;
			this.m_EffectDatas = this.CreateEffectDatas_AbnormalRecover(this.m_OverlayNum);

			return this;
		}
		/// <summary>
		/// 状態異常確率アップ/ダウン演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_isUp">Up演出ならtrue.</param>
		public SkillActionEffectSet SetupTo_AbnormalAdditionalProbability(bool opt_isUp)
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = null;
			if(opt_isUp)
			{
				// Passing Num reuses the abnormal visuals and icon popup flag. The symbol entry is
				// added only if Num's integer value is below 8.
				this.m_EffectDatas = this.CreateEffectDatas_Abnormal(eStateAbnormal.Num);
			}
			else
			{
				// A probability drop reuses the abnormal-recover visuals.
				this.m_EffectDatas = this.CreateEffectDatas_AbnormalRecover(this.m_OverlayNum);
			}

			return this;
		}

		/// <summary>
		/// 属性耐性アップスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_elementType">耐性の変更対象の属性.</param>
		/// <param name="opt_value">属性耐性変更値.</param>
		public SkillActionEffectSet SetupTo_ElementResist_Up(eElementType opt_elementType, float opt_value)
		{
			// The DB row is chosen by offset from ElementResistUp_BegIdx, so the combo enum needs
			// one row per element, in eElementType order.
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.ElementResistUp_BegIdx + (int)opt_elementType);
			
			int grade = CalcGrade(opt_value, cmbPrm.m_Thresholds);


			// The same grade sets both the icon level and the number of ring overlays, from 1 to
			// 3.
			this.m_OverlayNum = grade + 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			// The icon is offset from ElementFireUp, which relies on the element icons following
			// eElementType order.
			this.m_IconDatas.Add(new IconData((ePopUpStateIconType)((int)ePopUpStateIconType.ElementFireUp + (int)opt_elementType), grade));
			// If opt_elementType is None, the list comes back empty but not null. Play then
			// completes on its first frame without spawning anything or popping the icon.
			this.m_EffectDatas = this.CreateEffectDatas_ElementUp(this.m_OverlayNum, opt_elementType);

			return this;
		}
		/// <summary>
		/// 属性耐性ダウンスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_elementType">耐性の変更対象の属性.</param>
		/// <param name="opt_value">属性耐性変更値.</param>
		public SkillActionEffectSet SetupTo_ElementResist_Down(eElementType opt_elementType, float opt_value)
		{
			// Mirrors the resist-up setup, using the ElementResistDown rows and icons offset from
			// ElementFireDown.
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.ElementResistDown_BegIdx + (int)opt_elementType);
			
			int grade = CalcGrade(opt_value, cmbPrm.m_Thresholds);


			this.m_OverlayNum = grade + 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			this.m_IconDatas.Add(new IconData((ePopUpStateIconType)((int)ePopUpStateIconType.ElementFireDown + (int)opt_elementType), grade));
			this.m_EffectDatas = this.CreateEffectDatas_ElementDown(this.m_OverlayNum, opt_elementType);

			return this;
		}
		/// <summary>
		/// 属性変更スキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_elementType">属性変更先の属性タイプ.</param>
		public SkillActionEffectSet SetupTo_ElementChange(eElementType opt_elementType)
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = null;
			// An element change reuses the resist-up visuals for the new element with one ring and
			// no icon.
			this.m_EffectDatas = this.CreateEffectDatas_ElementUp(this.m_OverlayNum, opt_elementType);

			return this;
		}
		/// <summary>
		/// 弱点補正アップスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_value">弱点補正値.</param>
		public SkillActionEffectSet SetupTo_WeakElementBonus(float opt_value)
		{
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.WeakElementBonus);
			
			// The grade here only sets the icon level. The buff always plays with a single ring.
			int grade = CalcGrade(opt_value, cmbPrm.m_Thresholds);


			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			this.m_IconDatas.Add(new IconData(ePopUpStateIconType.WeakElementBonus, grade));
			this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);

			return this;
		}
		/// <summary>
		/// 次回攻撃力補正アップスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_isAtk">物理攻撃力ならtrue.</param>
		/// <param name="opt_value">補正値.</param>
		public SkillActionEffectSet SetupTo_NextAttackUp(bool opt_isAtk, float opt_value)
		{
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.NextAttackUp);
			
			int grade = CalcGrade(opt_value, cmbPrm.m_Thresholds);


			// Unlike the weak-element bonus, the grade here also raises the ring count, from 1 to
			// 3.
			this.m_OverlayNum = grade + 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			if(opt_isAtk)
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.NextAtkUp, grade));
			}
			else
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.NextMgcUp, grade));
			}
			this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);

			return this;
		}
		/// <summary>
		/// 次回攻撃クリティカルスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_NextAttackCritical()
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			this.m_IconDatas.Add(new IconData(ePopUpStateIconType.NextCritical));
			this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);

			return this;
		}
		/// <summary>
		/// バリアスキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_Barrier()
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			this.m_IconDatas.Add(new IconData(ePopUpStateIconType.Barrier));
			this.m_EffectDatas = this.CreateEffectDatas_Barrier();

			return this;
		}
		/// <summary>
		/// 再詠唱ターン変更スキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_isUp">上昇ならtrue.</param>
		public SkillActionEffectSet SetupTo_RecastChange(bool opt_isUp)
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			if(opt_isUp)
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.RecastUp));
				// A rising recast count plays the debuff visuals, and a falling one plays the buff
				// visuals.
				this.m_EffectDatas = this.CreateEffectDatas_Debuff(this.m_OverlayNum);
			}
			else
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.RecastDown));
				this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);
			}

			return this;
		}
		/// <summary>
		/// きらら所持ゲージ変更スキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_DorrivikJumpGaugeChange()
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = null;
			// Plays the buff visuals with no icon. The first ring still carries the popup flag,
			// but Play skips the popup for a null list.
			this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);

			return this;
		}
		/// <summary>
		/// ヘイト値変更スキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_isUp">上昇ならtrue.</param>
		/// <param name="opt_value">ヘイト値変更値.</param>
		public SkillActionEffectSet SetupTo_HateChange(bool opt_isUp, float opt_value)
		{
			SkillContentAndEffectCombiDB_Param cmbPrm = SkillContentAndEffectCombiDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillContentAndEffectCombiDB, eSkillContentAndEffectCombiDB.HateChange);
			
			// The grade only sets the icon level. Each hate effect has a single entry whatever the
			// value.
			int grade = CalcGrade(opt_value, cmbPrm.m_Thresholds);


			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			if (opt_isUp)
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.HateUp, grade));
				this.m_EffectDatas = this.CreateEffectDatas_HateUp();
			}
			else 
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.HateDown, grade));
				this.m_EffectDatas = this.CreateEffectDatas_HateDown();
			}

			return this;
		}
		/// <summary>
		/// 攻撃回数変更スキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		/// <param name="opt_isUp">上昇ならtrue.</param>
		public SkillActionEffectSet SetupTo_ChargeChange(bool opt_isUp)
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			if(opt_isUp)
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.ChargeCountUp));
				this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);
			}
			else
			{
				this.m_IconDatas.Add(new IconData(ePopUpStateIconType.ChargeCountDown));
				this.m_EffectDatas = this.CreateEffectDatas_Debuff(this.m_OverlayNum);
			}

			return this;
		}
		/// <summary>
		/// 連携倍率変更スキル演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_ChainCoefChange()
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			this.m_IconDatas.Add(new IconData(ePopUpStateIconType.ChainBonusUp));
			this.m_EffectDatas = this.CreateEffectDatas_Buff(this.m_OverlayNum);

			return this;
		}

		/// <summary>
		/// スタン回復演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_StunRecover()
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = null;
			this.m_EffectDatas = this.CreateEffectDatas_AbnormalRecover(this.m_OverlayNum);

			return this;
		}

		/// <summary>
		/// リジェネ演出をセットアップ.
		/// </summary>
		/// <returns>自身のインスタンス.</returns>
		public SkillActionEffectSet SetupTo_Regene()
		{
			this.m_OverlayNum = 1;
			this.m_IconDatas = new System.Collections.Generic.List<IconData>();
			this.m_IconDatas.Add(new IconData(ePopUpStateIconType.Regene));
			// Grade 0 fixes the effect name to "ef_btl_recover_00" and skips the threshold lookup.
			this.m_EffectDatas = this.CreateEffectDatas_Recover(0);
			return this;
		}

		/// <summary>
		/// 指定された値から、指定されたしきい値リストで評価される段階を取得.
		/// </summary>
		/// <returns>段階.</returns>
		/// <param name="src">算出元になる値.</param>
		/// <param name="thresholds">算出元になるしきい値配列.</param>
		private static int CalcGrade(float src, float[] thresholds)
		{
			// The sign is ignored on both the value and the thresholds, so up and down values
			// grade alike. Scanning from the last index returns the highest threshold reached. For
			// example, thresholds 0, 100 and 300 with src -250 give 1. A value below every
			// threshold, or an empty array, gives 0.
			src = Mathf.Abs(src);

			for(int i=thresholds.Length-1; i>=0; i--)
			{
				if(src >= Mathf.Abs(thresholds[i]))
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// 演出を再生.
		/// </summary>
		/// <param name="camera">演出再生に使用するカメラ.</param>
		/// <param name="parent">演出の3Dモデル部分の表示親.</param>
		/// <param name="battleUI">演出のUI部分を表示するバトルUI.</param>
		public System.Collections.IEnumerator Play(UnityEngine.Camera camera, UnityEngine.Transform parent, Star.UI.Battle.BattleUI battleUI)
		{
			// Kept so that IsPlaying can include the UI icon popup in the playing state.
			this.m_UI = battleUI;

			// Reset so that IsPlaying reports true until every entry has been started.
			this.m_IsDoneEffectDatas = false;

			UnityEngine.Transform uiPopupTo;
			float popupOffsetYfromTargetTransform;
			// The icon popup anchor is fetched once, from the body locator. The effects themselves
			// anchor to m_EffectTo.
			this.m_TargetCharaHndl.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out uiPopupTo, out popupOffsetYfromTargetTransform);

			UnityEngine.Transform camTransform = camera.transform;

			// Each pass of the loop is one frame. The coroutine ends only in the frame where no
			// entry is left unplayed.
			while(true)
			{
				bool isComplete = true;

				if(this.m_EffectDatas != null)
				{
					for(int i=0; i<this.m_EffectDatas.Count; i++)
					{
						EffectData effData = this.m_EffectDatas[i];

						if(!effData.m_IsPlayed)
						{
							// The delay is decremented in place, so the data cannot be replayed.
							// Entries that fall due in the same frame start in list order.
							effData.m_DelaySec -= UnityEngine.Time.deltaTime;

							if(effData.m_DelaySec <= 0.0f)
							{
								// 演出開始.
								UnityEngine.Vector3 effectPos = this.m_EffectTo.position;
								// Both x and y are multiplied by the parent's x scale. The z
								// offset is left out here and applied in camera space after the
								// correction.
								effectPos += new UnityEngine.Vector3(effData.m_Offset.x * parent.lossyScale.x, effData.m_Offset.y * parent.lossyScale.x, 0.0f);

								// ビューポート外の座標の場合は再生時間を戻り値として受け取りそれを有効期間に適用する.
								int playTimeMS = 1000;
								SkillActionUtility.CorrectEffectParam(camera, effData.m_EffectID, ref effectPos, ref playTimeMS);

								// The z offset follows the camera's own axes. The -1.5 per overlay
								// therefore moves each later ring toward the camera, whichever way
								// the camera faces.
								UnityEngine.Vector3 effectOffsetOnZ = camTransform.TransformDirection(0.0f, 0.0f, effData.m_Offset.z);
								effectPos += effectOffsetOnZ;

								// A camera looking along +z gets the effect turned 180 degrees
								// about Y; any other facing uses the identity rotation.
								UnityEngine.Quaternion effectQuat = 0.0f < camTransform.forward.z ? UnityEngine.Quaternion.Euler(0.0f, 180.0f, 0.0f) : UnityEngine.Quaternion.identity;

								// The spawn is unmanaged, so this set owns the handle. It stays
								// tracked until Update or Destroy returns it to the cache.
								EffectHandler effHndl = SingletonMonoBehaviour<EffectManager>.Inst.PlayUnManaged(effData.m_EffectID, effectPos, effectQuat, parent, false, UnityEngine.WrapMode.ClampForever, playTimeMS, effData.m_AnimSpeed, true);
								// A failed spawn returns null and is skipped. The entry is still
								// marked played, and its icon popup still fires.
								if(effHndl != null) 
								{
									effHndl.SetScale(effData.m_Scale);

									if(effData.m_ArgIndexCtrlParam_Visible != -1)
									{
										effHndl.ApplyControllParam_Visible(effData.m_ArgIndexCtrlParam_Visible);
									}
									if(effData.m_ArgIndexCtrlParam_Color != -1)
									{
										effHndl.ApplyControllParam_Color(effData.m_ArgIndexCtrlParam_Color);
									}

									this.m_ActiveEffectList.Add(effHndl);
								}

								if(effData.m_IsPopupIcon && this.m_IconDatas != null && 0 < this.m_IconDatas.Count)
								{
									battleUI.PopUpIcon(this.m_IconDatas, uiPopupTo, popupOffsetYfromTargetTransform);
								}

								effData.m_IsPlayed = true;
							}
						}

						if(!effData.m_IsPlayed)
						{
							isComplete = false;
						}
					}
				}
				else
				{
					// With no effect list, the icons pop once and the loop ends in this same
					// frame, because isComplete stays true.
					if(this.m_IconDatas != null && 0 < this.m_IconDatas.Count)
					{
						battleUI.PopUpIcon(this.m_IconDatas, uiPopupTo, popupOffsetYfromTargetTransform);
					}
				}

				if(isComplete)
				{
					this.m_IsDoneEffectDatas = true;
					yield break;
				}
				else
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// 再生中か判定.
		/// </summary>
		/// <returns>再生中ならtrue.</returns>
		public bool IsPlaying() 
		{
			// Reports true until Play has started every entry, which includes the time before Play
			// is ever called. After that, any live handle or a running UI icon popup keeps it
			// true.
			if(!this.m_IsDoneEffectDatas) 
			{
				return true;
			}

			if(this.m_ActiveEffectList != null)
			{
				int count = this.m_ActiveEffectList.Count;

				for(int i=0; i<count; i++)
				{
					if(this.m_ActiveEffectList[i].IsPlaying()) 
					{
						return true;
					}
				}
			}

			if(this.m_UI != null && this.m_UI.IsPlayingPopUpIcon())
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// バフ演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_Buff(int overlayNum)
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			list.Add(new EffectData("ef_btl_buff_line", 0.6f, 0.0f, UnityEngine.Vector3.zero, 0.8f, false));

			// Clamps to 1..3 rings. The line entry starts on the first frame. The rings follow at
			// 0.1, 0.3 and 0.5 s with z offsets of 0, -1.5 and -3, and only the first ring carries
			// the icon popup.
			overlayNum = UnityEngine.Mathf.Clamp(overlayNum, 1, 3);
			for(int i=0; i<overlayNum; i++)
			{
				switch(i)
				{
					case 0:
						list.Add(new EffectData("ef_btl_buff_ring", 0.65f, 0.1f, new UnityEngine.Vector3(0.0f, -0.03f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 0.8f, true));
						break;
					case 1:
						list.Add(new EffectData("ef_btl_buff_ring", 0.65f, 0.3f, new UnityEngine.Vector3(0.0f, -0.03f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 0.8f, false));
						break;
					case 2:
						list.Add(new EffectData("ef_btl_buff_ring", 0.65f, 0.5f, new UnityEngine.Vector3(0.0f, -0.03f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 0.8f, false));
						break;
				}
			}

			return list;
		}
		/// <summary>
		/// デバフ演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_Debuff(int overlayNum)
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			list.Add(new EffectData("ef_btl_debuff_line", 0.6f, 0.0f, UnityEngine.Vector3.zero, 0.8f, false));

			// Uses the same timing and overlay layout as the buff list, with the debuff effect
			// names.
			overlayNum = UnityEngine.Mathf.Clamp(overlayNum, 1, 3);
			for(int i=0; i<overlayNum; i++)
			{
				switch(i)
				{
					case 0:
						list.Add(new EffectData("ef_btl_debuff_ring", 0.65f, 0.1f, new UnityEngine.Vector3(0.0f, -0.03f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 0.8f, true));
						break;
					case 1:
						list.Add(new EffectData("ef_btl_debuff_ring", 0.65f, 0.3f, new UnityEngine.Vector3(0.0f, -0.03f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 0.8f, false));
						break;
					case 2:
						list.Add(new EffectData("ef_btl_debuff_ring", 0.65f, 0.5f, new UnityEngine.Vector3(0.0f, -0.03f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 0.8f, false));
						break;

				}
			}

			return list;
		}

		/// <summary>
		/// 回復演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_Recover(int grade)
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			// D2 pads the grade to two digits, so grade 2 gives "ef_btl_recover_02". The effect is
			// looked up by this name for whichever grade the threshold row produces.
			list.Add(new EffectData("ef_btl_recover_" + grade.ToString("D2"), 1.0f, 0.0f, UnityEngine.Vector3.zero, 1.0f, true));
			
			return list;
		}

		/// <summary>
		/// 属性耐性アップ演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_ElementUp(int overlayNum, eElementType elementType)
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			// None yields an empty list. Any other value indexes the six-row ID table by its
			// integer value, so only values 0 to 5 have a row.
			if(elementType != eElementType.None)
			{
				int elementTypeIdx = (int)elementType;

				list.Add(new EffectData(this.EffectID_ElementUp[elementTypeIdx, 0], 0.8f, 0.0f, UnityEngine.Vector3.zero, 1.0f, false));
				list.Add(new EffectData(this.EffectID_ElementUp[elementTypeIdx, 1], 0.8f, 0.0f, UnityEngine.Vector3.zero, 1.0f, false));

				overlayNum = UnityEngine.Mathf.Clamp(overlayNum, 1, 3);
				for(int i=0; i<overlayNum; i++)
				{
					switch(i)
					{
						case 0:
							// Rings start at 0, 0.15 and 0.3 s and receive the element index as a
							// color parameter. The first ring carries the icon popup.
							list.Add(new EffectData(this.EffectID_ElementUp[elementTypeIdx, 2],  1.2f, 0.0f,  new UnityEngine.Vector3(0.0f, 0.0f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 1.0f, true, -1, elementTypeIdx));
							break;
						case 1:
							list.Add(new EffectData(this.EffectID_ElementUp[elementTypeIdx, 2],  1.2f, 0.15f, new UnityEngine.Vector3(0.0f, 0.0f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 1.0f, false, -1, elementTypeIdx));
							break;
						case 2:
							list.Add(new EffectData(this.EffectID_ElementUp[elementTypeIdx, 2],  1.2f, 0.3f,  new UnityEngine.Vector3(0.0f, 0.0f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 1.0f, false, -1, elementTypeIdx));
							break;

					}
				}

				// The seventh constructor argument is the visibility parameter, so this closing
				// entry receives the element index as visibility, not color.
				list.Add(new EffectData(this.EffectID_ElementUp[elementTypeIdx, 3], 1.0f, 0.4f, UnityEngine.Vector3.zero, 1.0f, false, elementTypeIdx));
			}
			
			return list;
		}
		/// <summary>
		/// 属性耐性ダウン演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_ElementDown(int overlayNum, eElementType elementType)
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			// All rows of EffectID_ElementDown are identical, so the element only changes the
			// closing entry's visibility parameter.
			if(elementType != eElementType.None)
			{
				int elementTypeIdx = (int)elementType;

				list.Add(new EffectData(this.EffectID_ElementDown[elementTypeIdx, 0], 0.8f, 0.0f, UnityEngine.Vector3.zero, 1.0f, false));

				overlayNum = UnityEngine.Mathf.Clamp(overlayNum, 1, 3);
				for(int i=0; i<overlayNum; i++)
				{
					switch(i)
					{
						case 0:
							list.Add(new EffectData(this.EffectID_ElementDown[elementTypeIdx, 1],  1.2f, 0.0f,  new UnityEngine.Vector3(0.0f, 0.0f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 1.0f, true));
							break;
						case 1:
							list.Add(new EffectData(this.EffectID_ElementDown[elementTypeIdx, 1],  1.2f, 0.15f, new UnityEngine.Vector3(0.0f, 0.0f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 1.0f, false));
							break;
						case 2:
							list.Add(new EffectData(this.EffectID_ElementDown[elementTypeIdx, 1],  1.2f, 0.3f,  new UnityEngine.Vector3(0.0f, 0.0f, EFFECT_PLAY_OVERLAY_OFFSET_Z * i), 1.0f, false));
							break;

					}
				}

				list.Add(new EffectData(this.EffectID_ElementDown[elementTypeIdx, 2], 1.0f, 0.4f, UnityEngine.Vector3.zero, 1.0f, false, elementTypeIdx));
			}

			return list;
		}

		/// <summary>
		/// 状態異常演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_Abnormal(eStateAbnormal stateAbnormal)
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			list.Add(new EffectData("ef_btl_abnormal", 1.0f, 0.0f, UnityEngine.Vector3.zero, 1.0f, true));

			// Only state indices below 8 add the symbol entry. Its visibility parameter is set to
			// the state index.
			if((int)stateAbnormal < 8)
			{
				// アイコン登録済みのもののみ出す.
				list.Add(new EffectData("ef_btl_abnormal_symbol", 1.0f, 0.0f, new UnityEngine.Vector3(0.0f, 0.14f, 0.0f), 1.0f, false, (int)stateAbnormal));
			}

			return list;
		}
		/// <summary>
		/// 状態異常回復演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_AbnormalRecover(int overlayNum)
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			// A single entry carrying the popup flag. It is also used by callers that set no
			// icons, and Play then skips the popup.
			list.Add(new EffectData("ef_btl_abnormal_recover", 1.15f, 0.0f, UnityEngine.Vector3.zero, 1.0f, true));

			return list;
		}
		/// <summary>
		/// バリア演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_Barrier()
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			// The barrier entry is raised by 0.15 in y, a value Play scales by the parent's x
			// scale.
			list.Add(new EffectData("ef_btl_barrier", 1.15f, 0.0f, new UnityEngine.Vector3(0.0f, 0.15f, 0.0f), 1.0f, true));

			return list;
		}
		/// <summary>
		/// ヘイト上昇演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_HateUp()
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			// Hate effects play at 1.75x speed and are raised by 0.3 in y. Only the effect name
			// differs between up and down.
			list.Add(new EffectData("ef_btl_hate_up", 1.75f, 0.0f, new UnityEngine.Vector3(0.0f, 0.3f, 0.0f), 1.0f, true));

			return list;
		}
		/// <summary>
		/// ヘイト下降演出をセットアップ.
		/// </summary>
		private System.Collections.Generic.List<EffectData> CreateEffectDatas_HateDown()
		{
			System.Collections.Generic.List<EffectData> list = new System.Collections.Generic.List<EffectData>();

			list.Add(new EffectData("ef_btl_hate_down", 1.75f, 0.0f, new UnityEngine.Vector3(0.0f, 0.3f, 0.0f), 1.0f, true));

			return list;
		}
	}
}

/*
 * Fills a town-object detail panel with the name, icon, description and level, plus either a buff
 * table or an effect sentence, read from the town object list, buff and level-up databases. Apply
 * shows one level, and ApplyLvUp shows a before/after comparison. Both convert the object ID
 * through TownUtility.CalcAreaToContentID and call ApplyBaseInfo first. They then set the level
 * widgets and the category panel, so their category branch overrides the panel visibility
 * ApplyBaseInfo chose. Area, Buf and Contents objects get the buff table, and other categories get
 * text built from level-up parameters and a common text template.
 */
namespace Star.UI.Town
{
	using System.Text;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// タウンオブジェクト選択UI.
	/// </summary>
	public class TownObjInfo : MonoBehaviour
	{
		// ---------------------------------------
		// Data members

		[SerializeField] private TownObjectIcon		m_Icon;
		[SerializeField] private Text				m_NameText;
		[SerializeField] private Text				m_DetailText;

		[SerializeField][Tooltip("LV")]
		private TextField							m_LvText;
		[SerializeField][Tooltip("LV上昇表示")]
		private TextFieldValueChange				m_LvValueChange;

		[SerializeField][Tooltip("バフでない場合の表示物")]
		private GameObject							m_EffectObj;
		[SerializeField][Tooltip("バフでない場合のテキスト")]
		private Text								m_EffectText;

		[SerializeField][Tooltip("バフの場合の表示物")]
		private GameObject							m_BuffObj;
		/// <summary>
		/// Indexed by BuffTypeToIdx; every slot is hidden first and shown again only when the
		/// object's buff data names its type.
		/// </summary>
		[SerializeField][Tooltip("バフのステータス表示　Hp,Atk,Mgc,Def,MDef,Spd,Fire,Water,Earth,Wind,Moon,Sun")]
		private TextField[]							m_StatusTexts;
		/// <summary>
		/// Uses the same BuffTypeToIdx indexing as m_StatusTexts; only ApplyLvUp shows these, and
		/// Apply hides them all.
		/// </summary>
		[SerializeField][Tooltip("LVUP時バフの上昇表示　Hp,Atk,Mgc,Def,MDef,Spd,Fire,Water,Earth,Wind,Moon,Sun")]
		private TextFieldValueChange[]				m_ValueChanges;
		[SerializeField][Tooltip("～のキャラクターにのみ効果が適用されます。")]
		private Text								m_BuffConditionText;

		// ---------------------------------------
		// Public methods

		/// <summary>
		/// 基本情報を反映
		/// </summary>
		public void Apply(long	objMngID)
		{
			// Looks up the saved object by management ID and forwards its stored object ID and
			// level to the overload below.
			UserTownObjectData	data = UserTownUtil.GetTownObjData(objMngID);

			Apply(data.ObjID, data.Lv);
		}

		public void Apply(int	objID, int lv)
		{
			// All later lookups, including ApplyBaseInfo and the icon, use the converted ID rather
			// than the one passed in.
			objID = TownUtility.CalcAreaToContentID(objID);

			TownObjectListDB_Param	listParam = GameSystem.Inst.DbMng.TownObjListDB.GetParam(objID);

			this.ApplyBaseInfo(objID, lv);

			// In the single-level view the level-change widget is hidden and the plain level text
			// is shown.
			if(m_LvValueChange != null)m_LvValueChange.gameObject.SetActive(false);
			m_LvText.gameObject.SetActive(true);
			m_LvText.SetValue(lv.ToString());

			TownObjectBuffDB_Param	buffParam = GameSystem.Inst.DbMng.TownObjBuffDB.GetParam(listParam.m_BuffParamID);
			// Buff values are stored per level from index 0, so level 3 reads m_Value[2]; a level
			// of 0 or below is clamped to index 0.
			int buffIdx = lv-1;
			if(buffIdx < 0)buffIdx = 0;

			switch((eTownObjectCategory)listParam.m_Category)
			{
				// エリア
				case eTownObjectCategory.Area:
				// バフ
				case eTownObjectCategory.Buf:
				// コンテンツ
				case eTownObjectCategory.Contents:
				{
					m_EffectObj.SetActive(false);
					m_BuffObj.SetActive(true);
					// Everything is hidden first so that only buff types present in this object's
					// data become visible; the comparison widgets stay hidden because this view
					// shows single values.
					for(int i = 0;i < m_StatusTexts.Length;i++)
					{
						m_StatusTexts[i].gameObject.SetActive(false);
					}
					for(int i = 0;i < m_ValueChanges.Length;i++)
					{
						m_ValueChanges[i].gameObject.SetActive(false);
					}
					for(int i = 0;i < buffParam.m_Datas.Length;i++)
					{
						int	bufIdx = BuffTypeToIdx((eTownObjectBuffType)buffParam.m_Datas[i].m_BuffType);
						m_StatusTexts[bufIdx].gameObject.SetActive(true);
						// Written as a percentage, so a stored value of 5 becomes "+5%".
						m_StatusTexts[bufIdx].SetValue("+" + buffParam.m_Datas[i].m_Value[buffIdx] + "%");
					}
				}
				break;

				default:
				{
					m_EffectObj.SetActive(true);
					m_BuffObj.SetActive(false);

					// The row is looked up by the object's level-up list ID and the unclamped
					// level.
					TownObjectLevelUpDB_Param	levelParam = GameSystem.Inst.DbMng.TownObjLvUpDB.GetParam(listParam.m_LevelUpListID, lv);

					// Categories other than Money, Item and Room leave this empty, which clears
					// the effect text.
					string	text = string.Empty;

					switch((eTownObjectCategory)listParam.m_Category)
					{
						// お金
						case eTownObjectCategory.Money:
						{
							// The template takes the storage cap, the production rate, and
							// m_LimitNum times m_WakeTime divided by 60 with truncation, e.g. 5 *
							// 130 / 60 = 10.
							text = GameSystem.Inst.DbMng.GetTextCommon(
									eText_CommonDB.TownBuildInfoGold,
									this.GetMoneyMaxStock(levelParam),
									this.GetMoneySpeed(levelParam),
									levelParam.m_LimitNum * levelParam.m_WakeTime / 60
									);
						}
						break;

						// アイテム
						case eTownObjectCategory.Item:
						{
							// The Item template takes the wake time divided by 60 first
							// (truncated, so 90 gives 1) and the limit count second.
							text = GameSystem.Inst.DbMng.GetTextCommon(
									eText_CommonDB.TownBuildInfoItem,
									levelParam.m_WakeTime / 60,
									levelParam.m_LimitNum
									);
						}
						break;

						// お部屋
						case eTownObjectCategory.Room:
						{
							// The Room template shows only the extension key value, unformatted.
							text = GameSystem.Inst.DbMng.GetTextCommon(
									eText_CommonDB.TownBuildInfoRoom,
									levelParam.m_ExtensionKey
									);
						}
						break;
					}

					m_EffectText.text = text;
				}
				break;
			}
		}

		/// <summary>
		/// 現在の保管最大数
		/// </summary>
		/// <returns>The money max stock.</returns>
		/// <param name="param">Parameter.</param>
		public int GetMoneyMaxStock(TownObjectLevelUpDB_Param	param)
		{
			// The cap is the first result's drop amount times m_LimitNum; a drop of 100 with
			// m_LimitNum 5 gives 500. Only m_ResultNo[0] is read.
			return UserTownUtil.GetFieldDropItems(param.m_ResultNo[0]).m_Num * param.m_LimitNum;
		}

		/// <summary>
		/// 現在の生産スピード
		/// </summary>
		/// <returns>The money speed.</returns>
		/// <param name="param">Parameter.</param>
		public int GetMoneySpeed(TownObjectLevelUpDB_Param	param)
		{
			// The rate is the drop amount * 60 / m_WakeTime with integer division, e.g. 100 * 60 /
			// 300 = 20; m_WakeTime must not be 0, since integer division by zero throws.
			return UserTownUtil.GetFieldDropItems(param.m_ResultNo[0]).m_Num * 60 / param.m_WakeTime;
		}

		/// <summary>
		/// LEVELUP時の差分の反映
		/// </summary>
		public void ApplyLvUp(long	objMngID, int beforeLv, int afterLv)
		{
			// The ID is resolved the same way as in Apply, but the stored level is ignored in
			// favour of the given before and after levels.
			UserTownObjectData	data = UserTownUtil.GetTownObjData(objMngID);

			int objID = data.ObjID;
			objID = TownUtility.CalcAreaToContentID(objID);

			TownObjectListDB_Param	listParam = GameSystem.Inst.DbMng.TownObjListDB.GetParam(objID);

			// The name, icon and description reflect the before level.
			this.ApplyBaseInfo(objID, beforeLv);

			if(m_LvValueChange != null)m_LvValueChange.gameObject.SetActive(true);
			m_LvText.gameObject.SetActive(false);
			// Both levels go to the level-change widget, which replaces the plain level text.
			m_LvValueChange.Apply(beforeLv, afterLv);

			TownObjectBuffDB_Param	buffParam = GameSystem.Inst.DbMng.TownObjBuffDB.GetParam(listParam.m_BuffParamID);

			switch((eTownObjectCategory)listParam.m_Category)
			{
				// エリア
				case eTownObjectCategory.Area:
				// バフ
				case eTownObjectCategory.Buf:
				// コンテンツ
				case eTownObjectCategory.Contents:
				{
					// As in Apply, this branch shows the buff panel itself, because for Area
					// ApplyBaseInfo takes its default branch and leaves the buff panel hidden.
					m_EffectObj.SetActive(false);
					m_BuffObj.SetActive(true);
					for(int i = 0;i < m_StatusTexts.Length;i++)
					{
						m_StatusTexts[i].gameObject.SetActive(false);
					}
					for(int i = 0;i < m_ValueChanges.Length;i++)
					{
						m_ValueChanges[i].gameObject.SetActive(false);
					}
					// Levels are used directly as 1-based indices into m_Value, without Apply's
					// clamp, so both must be at least 1 and inside the array; each listed type's
					// slot gets the before and after percentages.
					for(int i = 0;i < buffParam.m_Datas.Length;i++)
					{
						eTownObjectBuffType	buffType = (eTownObjectBuffType)buffParam.m_Datas[i].m_BuffType;
						m_ValueChanges[this.BuffTypeToIdx(buffType)].gameObject.SetActive(true);
						m_ValueChanges[this.BuffTypeToIdx(buffType)].ApplyBuffPercent(
							buffParam.m_Datas[i].m_Value[beforeLv-1],
							buffParam.m_Datas[i].m_Value[afterLv-1]
						);
					}

				}
				break;

				default:
				{
					m_EffectObj.SetActive(true);
					m_BuffObj.SetActive(false);

					// Both rows come from the same level-up list so that each figure can be
					// compared.
					TownObjectLevelUpDB_Param	beforeLevelParam = GameSystem.Inst.DbMng.TownObjLvUpDB.GetParam(listParam.m_LevelUpListID, beforeLv);
					TownObjectLevelUpDB_Param	afterLevelParam = GameSystem.Inst.DbMng.TownObjLvUpDB.GetParam(listParam.m_LevelUpListID, afterLv);

					string	text = string.Empty;

					switch((eTownObjectCategory)listParam.m_Category)
					{
						// お金
						case eTownObjectCategory.Money:
						{
							string beforeStockCount, beforeSpeed, beforeUpMinute;

							int beforeStockInt = GetMoneyMaxStock(beforeLevelParam);
							int afterStockInt = GetMoneyMaxStock(afterLevelParam);
							StringBuilder numBuilder = new StringBuilder();

							// Each figure is the before value and, only when the after value is
							// larger, "→" plus the after value passed through
							// UIUtility.GetIncreaseString; stock going from 500 to 600 gives
							// "500→600", while 600 to 600 gives just "600".
							numBuilder.Append(beforeStockInt);
							if (afterStockInt - beforeStockInt > 0)
							{
								numBuilder.Append("→");
								var addBuilder = new StringBuilder();
								addBuilder.Append(afterStockInt);
								addBuilder = UIUtility.GetIncreaseString(addBuilder);
								numBuilder.Append(addBuilder);
							}
							beforeStockCount = numBuilder.ToString();

							int beforeSpeedInt = GetMoneySpeed(beforeLevelParam);
							int afterSpeedInt = GetMoneySpeed(afterLevelParam);
							// The builder is emptied and reused for the next figure.
							numBuilder.Length = 0;
							numBuilder.Append(beforeSpeedInt);
							if (afterSpeedInt - beforeSpeedInt > 0)
							{
								numBuilder.Append("→");
								var addBuilder = new StringBuilder();
								addBuilder.Append(afterSpeedInt);
								addBuilder = UIUtility.GetIncreaseString(addBuilder);
								numBuilder.Append(addBuilder);
							}
							beforeSpeed = numBuilder.ToString();
							
							// This is the same product as the third argument in Apply, with the
							// operands in the other order, so both views show the same number.
							int beforeUpMinuteInt = beforeLevelParam.m_WakeTime * beforeLevelParam.m_LimitNum / 60;
							int afterUpMinuteInt = afterLevelParam.m_WakeTime * afterLevelParam.m_LimitNum / 60;
							numBuilder.Length = 0;
							numBuilder.Append(beforeUpMinuteInt);
							if (afterUpMinuteInt - beforeUpMinuteInt > 0)
							{
								numBuilder.Append("→");
								var addBuilder = new StringBuilder();
								addBuilder.Append(afterUpMinuteInt);
								addBuilder = UIUtility.GetIncreaseString(addBuilder);
								numBuilder.Append(addBuilder);
							}
							beforeUpMinute = numBuilder.ToString();
							
							text = GameSystem.Inst.DbMng.GetTextCommon(
								eText_CommonDB.TownBuildInfoGold,
								beforeStockCount,
								beforeSpeed,
								beforeUpMinute
							);
						}
						break;

						// アイテム
						case eTownObjectCategory.Item:
						{
							// The limit count counts as an improvement when it rises.
							int diff = afterLevelParam.m_LimitNum - beforeLevelParam.m_LimitNum;
							StringBuilder numBuilder = new StringBuilder();
							numBuilder.Append(beforeLevelParam.m_LimitNum);
							if(diff > 0)
							{
								numBuilder.Append("→");
								var addBuilder = new StringBuilder();
								addBuilder.Append(afterLevelParam.m_LimitNum);
								addBuilder = UIUtility.GetIncreaseString(addBuilder);
								numBuilder.Append(addBuilder);
							}
							
							// For the wake time the comparison is reversed, so the after value is
							// appended only when it is lower. A drop from 600 to 480 gives "10→8",
							// and 630 to 610 shows no arrow because both truncate to 10.
							int diff2 = afterLevelParam.m_WakeTime / 60 - beforeLevelParam.m_WakeTime / 60;
							StringBuilder numBuilder2 = new StringBuilder();
							numBuilder2.Append(beforeLevelParam.m_WakeTime / 60);
							if(diff2 < 0)
							{
								numBuilder2.Append("→");
								var addBuilder = new StringBuilder();
								addBuilder.Append(afterLevelParam.m_WakeTime / 60);
								addBuilder = UIUtility.GetIncreaseString(addBuilder);
								numBuilder2.Append(addBuilder);
							}
							
							// Arguments follow the template's order: wake time first, then limit
							// count, matching Apply.
							text = GameSystem.Inst.DbMng.GetTextCommon(
								eText_CommonDB.TownBuildInfoItem,
								numBuilder2.ToString(),
								numBuilder.ToString()
							);
						}
						break;

						// お部屋
						case eTownObjectCategory.Room:
						{
							int diff = afterLevelParam.m_ExtensionKey - beforeLevelParam.m_ExtensionKey;
							StringBuilder numBuilder = new StringBuilder();
							// Both values are formatted with UIUtility.KPValueToString, but the
							// comparison uses the raw keys.
							numBuilder.Append(UIUtility.KPValueToString(beforeLevelParam.m_ExtensionKey));
							if(diff > 0)
							{
								numBuilder.Append("→");
								var addBuilder = new StringBuilder();
								addBuilder.Append(UIUtility.KPValueToString(afterLevelParam.m_ExtensionKey));
								addBuilder = UIUtility.GetIncreaseString(addBuilder);
								numBuilder.Append(addBuilder);
							}
							
							text = GameSystem.Inst.DbMng.GetTextCommon(
									eText_CommonDB.TownBuildInfoRoom,
									numBuilder.ToString()
									);
						}
						break;
					}

					m_EffectText.text = text;
				}
				break;
			}
		}

		// ---------------------------------------
		// Protected methods

		/// <summary>
		/// 基本情報の反映
		/// </summary>
		private void ApplyBaseInfo(int objID, int lv)
		{
			// Sets the name, icon and description, then sets panel visibility and the buff
			// condition line from the category; callers set the panels again afterwards.
			TownObjectListDB_Param	param = GameSystem.Inst.DbMng.TownObjListDB.GetParam(objID);

			// 名前
			m_NameText.text = param.m_ObjName;

			// 画像
			m_Icon.Apply(objID, lv);

			// 詳細
			m_DetailText.text = param.m_DetailText;
			
			// Area is not listed here, so Area objects take the default branch and get no
			// condition text, even though callers then show the buff panel.
			switch((eTownObjectCategory)param.m_Category)
			{
				// バフ
				case eTownObjectCategory.Buf:
				// コンテンツ
				case eTownObjectCategory.Contents:
				{
					m_EffectObj.SetActive(false);
					m_BuffObj.SetActive(true);
					TownObjectBuffDB_Param buffParam = GameSystem.Inst.DbMng.TownObjBuffDB.GetParam(param.m_BuffParamID);
					string conditionName = string.Empty;
					// The target condition comes from the first buff entry only, so the buff data
					// must have at least one entry.
					switch((eTownObjectBuffTargetConditionType)buffParam.m_Datas[0].m_TargetConditionType)
					{
					case eTownObjectBuffTargetConditionType.ClassType:
						// Class and element conditions pick a common text entry by adding a fixed
						// base to the condition value, while title conditions use the title list's
						// display name.
						conditionName = GameSystem.Inst.DbMng.GetTextCommon((eText_CommonDB)(int)((eCharaType)buffParam.m_Datas[0].m_TargetCondition + 2101));
						break;
					case eTownObjectBuffTargetConditionType.ElementType:
						conditionName = GameSystem.Inst.DbMng.GetTextCommon((eText_CommonDB)(int)((eElementType)buffParam.m_Datas[0].m_TargetCondition + 2201));
						break;
					case eTownObjectBuffTargetConditionType.TitleType:
						conditionName = GameSystem.Inst.DbMng.TitleListDB.GetParam((eTitleType)buffParam.m_Datas[0].m_TargetCondition).m_DisplayName;
						break;
					}
					// Any other condition type leaves the name empty, which clears the condition
					// line instead of showing an empty quote.
					if(string.IsNullOrEmpty(conditionName))
					{
						m_BuffConditionText.text = string.Empty;
					}
					else
					{
						m_BuffConditionText.text = "※「" + conditionName + "」のキャラクターにのみ効果が適用されます。";
					}
				}
				break;

				default:
				{
					m_EffectObj.SetActive(true);
					m_BuffObj.SetActive(false);
					// Both texts are reset here; Apply and ApplyLvUp fill the effect text
					// afterwards for Money, Item and Room.
					m_EffectText.text = null;
					m_BuffConditionText.text = null;
				}
				break;
			}
		}

		/// <summary>
		/// ステータスタイプを配列のインデックスへ変換
		/// </summary>
		/// <returns>The to index.</returns>
		/// <param name="buffType">Buff type.</param>
		private int BuffTypeToIdx(eTownObjectBuffType buffType)
		{
			// The six stat types use their enum value as the slot index, and resist types and any
			// other type are shifted down by one, so an enum value of 7 maps to slot 6. The result
			// must fall inside m_StatusTexts and m_ValueChanges.
			int	ret = 0;

			switch(buffType)
			{
				case eTownObjectBuffType.Hp:
				case eTownObjectBuffType.Atk:
				case eTownObjectBuffType.Mgc:
				case eTownObjectBuffType.Def:
				case eTownObjectBuffType.MDef:
				case eTownObjectBuffType.Spd:
					ret = (int)buffType;
					break;

				case eTownObjectBuffType.ResistFire:
				case eTownObjectBuffType.ResistWater:
				case eTownObjectBuffType.ResistEarth:
				case eTownObjectBuffType.ResistWind:
				case eTownObjectBuffType.ResistMoon:
				case eTownObjectBuffType.ResistSun:
					ret = (int)buffType-1;
					break;

				default:
					ret = (int)buffType-1;
					break;
			}

			return ret;
		}
	}
}

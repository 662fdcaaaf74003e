/*
 * Builds a list of town buff entries from the player's built facilities and answers lookups on it,
 * and separately totals the KRRPoint drop amounts of open facilities. CalcTownBuff walks every
 * build object, finds its facility row and buff row, and adds one BuffData per buff row entry,
 * using the value for the object's current level. The Get methods filter that list by condition,
 * then merge entries of the same buff type by adding their values, so each returned list holds at
 * most one BuffParam per type. GetStatusBuff and GetBuffParamArray flatten that merged list into
 * fixed-size float arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star.Town
{
	/// <summary>
	/// タウンのバフデータ
	/// ロード時に作成して持っておきます
	/// </summary>
	[System.Serializable]
	public class TownBuff
	{
		/// <summary>
		/// バフタイプ
		/// </summary>
		[System.Serializable]
		public class BuffParam
		{
			/// タイプ
			public eTownObjectBuffType m_Type;
			
			/// 値
			public float m_Val;
		}
		
		/// <summary>
		/// バフデータ
		/// </summary>
		[System.Serializable]
		public class BuffData
		{
			/// タイプ
			public eTownObjectBuffTargetConditionType m_CondType;
			
			/// 適応状態
			public int m_Cond;
			
			/// バフデータ
			public BuffParam	m_Param = new BuffParam();
		}
		
		/// <summary>
		/// バフリスト
		/// </summary>
		[SerializeField] private List<BuffData> m_List = new List<BuffData>();

		/// <summary>
		/// バフの計算
		/// </summary>
		public static TownBuff CalcTownBuff()
		{
			// Each call returns a fresh object; nothing is cached on the class.
			TownBuff tmpbuff = new TownBuff();
				
			UserTownData utd = GameSystem.Inst.UserDataMng.UserTownData;

			// 施設バフ登録
			TownObjectListDB tlb = GameSystem.Inst.DbMng.TownObjListDB;
			
			for( int i=0;i<utd.GetBuildObjectDataNum();i++)
			{
				UserTownData.BuildObjectData bod = utd.GetBuildObjectDataAt(i);

				int objid = bod.m_ObjID;
				// The stored object ID goes through TownUtility.CalcAreaToContentID before the
				// facility lookup, so the table is read with the converted ID, not the raw one.
				objid = TownUtility.CalcAreaToContentID(objid);
				
				// Level 0 objects add no buffs; skipping them also keeps the lv - 1 index below
				// from going negative.
				if(bod.m_Lv == 0 )
				{	
					continue;
				}
				
				TownObjectListDB_Param param = tlb.GetParam( objid );
				// Both results are used directly, so every built object above level 0 must have a
				// facility row and a matching buff row.
				TownObjectBuffDB_Param buffParam = GameSystem.Inst.DbMng.TownObjBuffDB.GetParam(param.m_BuffParamID);
			
				// LvかLv-1
				int lv = bod.m_Lv;
				if( lv > 0 )
				{
					for (int j = 0; j < buffParam.m_Datas.Length; ++j)
					{
						TownBuff.BuffData data = new BuffData();
						data.m_CondType = (eTownObjectBuffTargetConditionType)buffParam.m_Datas[j].m_TargetConditionType;
						data.m_Cond = buffParam.m_Datas[j].m_TargetCondition;
						data.m_Param.m_Type = (eTownObjectBuffType)buffParam.m_Datas[j].m_BuffType;

						// Values are stored per level starting at level 1: for lv 3 the code reads
						// m_Value[2], so the array needs at least 3 values.
						if (buffParam.m_Datas[j].m_Value.Length > lv - 1)
						{
							data.m_Param.m_Val = buffParam.m_Datas[j].m_Value[lv - 1];
						}
						else
						{
							// When the level has no value, the entry is still added below with
							// m_Val left at 0, so it shows up in lookups but adds nothing.
							Debug.LogWarning("not found TownObjectBuffDB_Param BuffParamID=" + param.m_BuffParamID + " Lv=" + (lv - 1));
						}

						tmpbuff.AddBuffData(data);
					}
				}
			}

			return tmpbuff;
		}

		/// <summary>
		/// バフの追加
		/// </summary>
		/// <param name="data"></param>
		private void AddBuffData(BuffData data)
		{
			m_List.Add(data);
		}
		
		/// <summary>
		/// 資料売却金額視算
		/// </summary>
		public static long CalcTownGold()
		{
			UserTownData utd = GameSystem.Inst.UserDataMng.UserTownData;

			long pret = 0;

			for( int i=0;i<utd.GetBuildObjectDataNum();i++)
			{
				UserTownData.BuildObjectData bod = utd.GetBuildObjectDataAt(i);

				int objid = bod.m_ObjID;

				// Only open objects count here, unlike CalcTownBuff, which filters on level
				// instead.
				if( bod.m_IsOpen == false )
				{	
					continue;
				}
				
				TownItemDropDatabase.DropItemTool DropItemTool = TownItemDropDatabase.GetKeyIDToDatabase(GameSystem.Inst.DbMng.TownObjListDB.GetParam( objid).m_LevelUpListID);
				
				// Facilities whose level-up list has no drop table are skipped.
				if( DropItemTool == null ){
					continue;
				}

				// LvかLv-1
				int cashLv = bod.m_Lv;
				if( cashLv > 0 )
				{
					// 現在のＬｖからの差分
					for( int j=0;j<DropItemTool.m_Table.Length;j++)
					{
						// Only the row whose m_Level equals the current level is used, and the
						// search stops there; if no row matches, the object adds nothing.
						if( DropItemTool.m_Table[j].m_Level == cashLv ){
							
							// Only the first result of that row is read; its m_ResultNo is turned
							// into a drop through UserTownUtil.GetFieldDropItems.
							int effect_id = DropItemTool.m_Table[j].m_Table[0].m_ResultNo;
							UserScheduleData.DropState tmpdrop = UserTownUtil.GetFieldDropItems( effect_id  );
						
							if( tmpdrop != null )
							if (tmpdrop.m_Category == UserScheduleData.eDropCategory.KRRPoint)
							{
								// ちゃんとDropItemになっている必要がある
								pret += tmpdrop.m_Num;
							}
							
							break;
						}
					}
				}
			}
			
			return pret;
		}
		
		/// <summary>
		/// バフ取得
		/// </summary>
		/// <param name="conditionType"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public List<BuffParam> GetBuffData(eTownObjectBuffTargetConditionType conditionType, int condition)
		{
			// Example: matching entries (Atk 0.1), (Atk 0.2), (Def 0.5) give [Atk 0.3, Def 0.5];
			// the order follows the first appearance of each type.
			List<BuffParam> tmpret = new List<BuffParam>();
			
			//条件に合うやつ
			for( int i=0;i<m_List.Count;i++)
			{
				if( m_List[i].m_CondType == conditionType &&	//!< 条件タイプが一致
				    m_List[i].m_Cond == condition){			//!< 条件が一致
					bool hit = false;


					// 加算
					for( int j=0;j<tmpret.Count;j++)
					{
						if( tmpret[j].m_Type == m_List[i].m_Param.m_Type ){
							hit = true;
							tmpret[j].m_Val += m_List[i].m_Param.m_Val;
							break;
						}
					}

					//既存タイプじゃないので新規追加
					if( hit == false )
					{
						BuffParam tmpparam;
						tmpparam = new BuffParam();
						tmpparam.m_Type = m_List[i].m_Param.m_Type;
						tmpparam.m_Val = m_List[i].m_Param.m_Val;
						tmpret.Add( tmpparam );
					}
				}
			}

			return tmpret;
		}

		/// <summary>
		/// 種別取得
		/// </summary>
		/// <param name="conditionType"></param>
		/// <param name="buffType"></param>
		/// <returns></returns>
		public List<BuffParam> GetTypeData(eTownObjectBuffTargetConditionType conditionType, eTownObjectBuffType buffType )
		{
			// Both the condition type and the buff type must match, so the merge below folds every
			// hit into one entry: the result is empty or holds a single BuffParam with the summed
			// value.
			List<BuffParam> tmpret = new List<BuffParam>();
			
			//条件に合うやつ
			for( int i=0;i<m_List.Count;i++)
			{
				if( m_List[i].m_CondType == conditionType &&	//!< 条件タイプが一致
				    m_List[i].m_Param.m_Type == buffType){			//!< バフタイプが一致
					bool hit = false;
                    
					
					// 加算
					for( int j=0;j<tmpret.Count;j++)
					{
						if( tmpret[j].m_Type == m_List[i].m_Param.m_Type ){
							hit = true;
							tmpret[j].m_Val += m_List[i].m_Param.m_Val;
							break;
						}
					}
                    
					//既存タイプじゃないので新規追加
					if( hit == false )
					{
						BuffParam tmpparam;
						tmpparam = new BuffParam();
						tmpparam.m_Type = m_List[i].m_Param.m_Type;
						tmpparam.m_Val = m_List[i].m_Param.m_Val;
						tmpret.Add( tmpparam );
					}
				}
			}
			
			return tmpret;
		}
		
		/// <summary>
		/// バフ取得
		/// </summary>
		/// <param name="titleType"></param>
		/// <param name="classType"></param>
		/// <param name="elementType"></param>
		/// <returns></returns>
		public List<BuffParam> GetBuffParam( eTitleType titleType, eClassType classType, eElementType elementType )
		{
			// Unlike GetBuffData, each entry is checked against the character's title, class or
			// element; entries with condition type None match any character, and a condition type
			// without a case here never matches.
			List<BuffParam> tmpret = new List<BuffParam>();
			
			//条件に合うやつ
			for( int i=0;i<m_List.Count;i++)
			{
				bool flgOk = false;
				
				switch( m_List[i].m_CondType )
				{
				case eTownObjectBuffTargetConditionType.None:		//!< 
					flgOk = true;
					break;
					
				case eTownObjectBuffTargetConditionType.TitleType:	//!< 称号タイプ
					if( m_List[i].m_Cond == (int)titleType ){
						flgOk = true;
					}
					break;
					
				case eTownObjectBuffTargetConditionType.ClassType:	//!< クラスタイプ
					if( m_List[i].m_Cond == (int)classType ){
						flgOk = true;
					}
					break;
					
				case eTownObjectBuffTargetConditionType.ElementType:	//!< 属性タイプ
					if( m_List[i].m_Cond == (int)elementType ){
						flgOk = true;
					}
					break;
				}
				
				// Same merge as GetBuffData: values of matching entries with the same buff type
				// are added together.
				if( flgOk == true )
				{
					bool hit = false;
					// 加算
					for( int j=0;j<tmpret.Count;j++)
					{
						if( tmpret[j].m_Type == m_List[i].m_Param.m_Type ){
							hit = true;
							tmpret[j].m_Val += m_List[i].m_Param.m_Val;
							break;
						}
					}
					
					//既存タイプじゃないので新規追加
					if( hit == false )
					{
						BuffParam tmpparam;
						tmpparam = new BuffParam();
						tmpparam.m_Type = m_List[i].m_Param.m_Type;
						tmpparam.m_Val = m_List[i].m_Param.m_Val;
						tmpret.Add( tmpparam );
					}
				}
			}
			
			return tmpret;
		}

		/// <summary>
		/// buffParamをstatus配列に変換して返す
		/// heal 除く
		/// </summary>
		/// <param name="titleType"></param>
		/// <param name="classType"></param>
		/// <param name="elementType"></param>
		/// <returns></returns>
		public float[] GetStatusBuff( eTitleType titleType, eClassType classType, eElementType elementType )
		{
			// Six slots indexed by the numeric value of EditUtility.eState; buff types without a
			// case below are skipped.
			float[] status = new float[6];
			//条件に合うやつ
			List<BuffParam> tmplistbuf = GetBuffParam( titleType, classType, elementType );

			// 加算
			for( int j=0;j<tmplistbuf.Count;j++)
			{
				// Every path that reaches the addition sets index in a case; the default branch
				// skips the entry, so this start value is never used on its own.
				EditUtility.eState index = EditUtility.eState.Hp;

				switch( tmplistbuf[j].m_Type )
				{
				case eTownObjectBuffType.Hp:		//!< HP
					index = EditUtility.eState.Hp;
					break;
					
				case eTownObjectBuffType.Atk:		//!< Atk
					index = EditUtility.eState.Atk;
					break;
					
				case eTownObjectBuffType.Mgc:		//!< Mgc
					index = EditUtility.eState.Mgc;
					break;
					
				case eTownObjectBuffType.Def:		//!< Def
					index = EditUtility.eState.Def;
					break;
					
				case eTownObjectBuffType.MDef:		//!< MDef
					index = EditUtility.eState.MDef;
					break;
					
				case eTownObjectBuffType.Spd:		//!< Spd
					index = EditUtility.eState.Spd;
					break;

				default:
					// 想定してないフレーバー
					continue;
				}

				status[(int)index] += tmplistbuf[j].m_Val;
			}

			return status;
		}
		
		/// <summary>
		/// buffParamをstatus配列に変換して返す
		/// HEAL含む
		/// </summary>
		/// <param name="titleType"></param>
		/// <param name="classType"></param>
		/// <param name="elementType"></param>
		/// <returns></returns>
		public float[] GetBuffParamArray( eTitleType titleType, eClassType classType, eElementType elementType )
		{
			// Thirteen slots indexed directly by the numeric value of eTownObjectBuffType with no
			// type filtered out, so every buff type's value has to be below 13.
			float[] status = new float[13];
			//条件に合うやつ
			List<BuffParam> tmplistbuf = GetBuffParam( titleType, classType, elementType );

			// 加算
			for( int j=0;j<tmplistbuf.Count;j++)
			{
				status[(int)tmplistbuf[j].m_Type] += tmplistbuf[j].m_Val;
			}
			
			return status;
		}

    }
}

/*
 * Holds a skill's damage-side events and its keyed groups of callback events as an asset. After
 * Unity deserializes it, the callback list is copied into a dictionary by key. GetEffectIDs
 * tallies the damage effect IDs needed by the solve events, the damage effect events and every
 * callback group's solve events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// ダメージ・攻撃エフェクト再生制御。
	/// </summary>
	public class SkillActionPlan : ScriptableObject, ISerializationCallbackReceiver
	{
		/// <summary>
		/// Pairs a key with its own solve events; it is marked serializable so the list of these is
		/// saved with the asset.
		/// </summary>
		[Serializable]
		public class CallbackData
		{
			public string m_Key;
			public List<SkillActionEvent_Solve> m_evSolve;
		}
		public string m_ID;
		public List<SkillActionEvent_Solve>            m_evSolve;             //解決
		public List<SkillActionEvent_DamageAnim>       m_evDamageAnim;        //被弾時のアニメーション
		public List<SkillActionEvent_DamageEffect>     m_evDamageEffect;      //被弾時のエフェクト

		public List<CallbackData>						m_CallbackDatas;
		/// <summary>
		/// Filled only in OnAfterDeserialize, and left unchanged when the list is null or empty.
		/// </summary>
		public Dictionary<string, CallbackData>			m_CallbackDict;
		public void OnBeforeSerialize()
		{
		}
		public void OnAfterDeserialize()
		{
			if(m_CallbackDatas != null && 0 < m_CallbackDatas.Count){
				m_CallbackDict = new Dictionary<string, CallbackData>();
				for(int i = 0; i < m_CallbackDatas.Count; i++)
				{
					// Duplicate keys do not throw: the later entry replaces the earlier one.
					if(m_CallbackDict.ContainsKey(m_CallbackDatas[i].m_Key)){
						m_CallbackDict[ m_CallbackDatas[i].m_Key ] = m_CallbackDatas[ i ];
					}else{
						m_CallbackDict.Add(m_CallbackDatas[ i ].m_Key, m_CallbackDatas[ i ]);
					}
				}
			}
		}

		/// <summary>
		/// Counts each converted damage effect ID and skips null or empty converted IDs; damage
		/// animation events add nothing. Top-level solve events count only when their damage effect
		/// is both enabled and present. Callback solve events need only a non-null event and
		/// effect.
		/// </summary>
		public Dictionary<string, int> GetEffectIDs( eElementType elementType )
		{
			Dictionary<string, int> effectIdDict = new Dictionary<string, int>();
			//解決
			if( m_evSolve != null )
			{
				for( int i=0;i<m_evSolve.Count;i++ )
				{
					if( m_evSolve[ i ].m_IsEnableDamageEffect == false ){ continue; }
					if( m_evSolve[ i ].m_DamageEffect == null ){ continue; }
					
					string effectId = SkillActionUtility.ConvertDmgEffectID( m_evSolve[ i ].m_DamageEffect.TempEffectID, elementType, m_evSolve[ i ].m_DamageEffect.m_Grade, m_evSolve[ i ].m_DamageEffect.m_EffectType );
					if( string.IsNullOrEmpty( effectId ) ){
						continue;
					}
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}

			//被弾エフェクト
			if( m_evDamageEffect != null ){
				for( int i=0;i<m_evDamageEffect.Count;i++ )
				{
					if( m_evDamageEffect[ i ].m_DamageEffect == null ){ continue; }
					
					string effectId = SkillActionUtility.ConvertDmgEffectID( m_evDamageEffect[ i ].m_DamageEffect.TempEffectID, elementType, m_evDamageEffect[ i ].m_DamageEffect.m_Grade, m_evDamageEffect[ i ].m_DamageEffect.m_EffectType );
					if( string.IsNullOrEmpty( effectId ) ){
						continue;
					}
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}

			// CallbackData
			if(m_CallbackDatas != null){
				// Reads the list, not m_CallbackDict, so every entry counts, including ones whose
				// key was replaced in the dictionary.
				for(int i = 0; i < m_CallbackDatas.Count; i++)
				{
					if(m_CallbackDatas[i].m_evSolve != null){
						for( int j = 0; j < m_CallbackDatas[i].m_evSolve.Count; j++ ){
							if(m_CallbackDatas[i].m_evSolve[j] == null || m_CallbackDatas[i].m_evSolve[j].m_DamageEffect == null){
								continue;
							}
							string effectId = SkillActionUtility.ConvertDmgEffectID( m_CallbackDatas[i].m_evSolve[j].m_DamageEffect.TempEffectID, elementType, m_CallbackDatas[i].m_evSolve[j].m_DamageEffect.m_Grade, m_CallbackDatas[i].m_evSolve[j].m_DamageEffect.m_EffectType );
							if( string.IsNullOrEmpty( effectId ) ){
								continue;
							}
							if( effectIdDict.ContainsKey( effectId ) )
							{
								effectIdDict[ effectId ] ++;
							}
							else
							{
								effectIdDict.Add( effectId, 1 );
							}
						}
					}
				}
			}			

			return effectIdDict;
		}
	}
}

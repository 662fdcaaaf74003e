/*
 * Holds one battle command for a character. Setup chooses the skill and skill-content tables by
 * command type and owner, then resolves the skill parameters, recast maximum, load factor and
 * action key for that type, and builds the content entries with their target types. Callers then
 * read these through properties, query the skill's attack elements, count uses toward level-ups,
 * and move the recast value between zero and its maximum. Only UseNum and RecastVal are
 * serialized; every other field is NonSerialized and is filled by Setup or SetOwner.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    [System.Serializable]
    public class BattleCommandData
    {
        //==============================================================================
        // 列挙
        //==============================================================================
        public enum eCommandType
        {
            /// <summary>
            /// The type selects both the database tables and the per-type branch in Setup.
            /// </summary>
            NormalAttack = 0,       // 通常攻撃
            Guard,                  // 防御

            Skill,                  // 技
            WeaponSkill,            // 武器
            UniqueSkill,            // 固有
            MasterSkill,            // ジョブ
            Card,                   // カード
        }


        //==============================================================================
        // 変数
        //==============================================================================
        [System.NonSerialized]
        private eCommandType m_CommandType = eCommandType.NormalAttack;
        /// <summary>
        /// When this and m_SkillID are both -1, IsAvailable treats the command as empty.
        /// </summary>
        [System.NonSerialized]
        private int m_CommandIndex = -1;
        [System.NonSerialized]
        private int m_SkillID = -1;
        [System.NonSerialized]
        private int m_SkillLv = 0;
        [System.NonSerialized]
        private int m_SkillMaxLv = 0;
        [System.NonSerialized]
        private long m_TotalUseNum = 0;
        /// <summary>
        /// -1 means the command takes no part in use-count levelling, so IncrementSkillUseNum
        /// returns false at once.
        /// </summary>
        [System.NonSerialized]
        private sbyte m_ExpTableID = -1;
        /// <summary>
        /// Serialized count of uses recorded by IncrementSkillUseNum on this instance. It is
        /// separate from m_TotalUseNum, which starts from the value passed to Setup.
        /// </summary>
        [SerializeField]
        public int UseNum = 0;  
        [System.NonSerialized]
        private SkillListDB_Param m_SkillParam = null;
        [System.NonSerialized]
        private List<SkillContentSet> m_SkillContentSets = null;
        [System.NonSerialized]
        private eSkillTargetType m_MainSkillTargetType;
        [System.NonSerialized]
        private string m_ActKey = null;
        /// <summary>
        /// Current recast, which CalcRecast keeps between 0 and m_RecastMax; 0 means ready.
        /// </summary>
        [SerializeField]
        public int RecastVal = 0;
        /// <summary>
        /// Set when recast drops from a non-zero value to zero, and left set until
        /// ResetRecastRecoverdFlg, RecastZero or RecastFull.
        /// </summary>
        [System.NonSerialized]
        private bool m_RecastRecoveredFlg = false;
        [System.NonSerialized]
        private CharacterHandler m_Owner = null;
        [System.NonSerialized]
        private bool m_CanUseOnConfusion = true;
        /// <summary>
        /// Stays 1 on a fresh instance. Setup sets 0 for NormalAttack, Guard, MasterSkill and Card.
        /// </summary>
        [System.NonSerialized]
        private int m_RecastMax = 1;
        [System.NonSerialized]
        private float m_LoadFactor = 1f;
        [System.NonSerialized]
        private BattleCommandSolveResult m_SolveResult = new BattleCommandSolveResult();

        //==============================================================================
        // プロパティ(注意:プロパティに同名の変数は作成しないでください)
        //==============================================================================
        public eCommandType CommandType { get { return m_CommandType; } }
        public int CommandIndex { get { return m_CommandIndex; } }
        public int SkillID { get { return m_SkillID; } }
        public int SkillLv { get { return m_SkillLv; } }
        public SkillListDB_Param SkillParam { get { return m_SkillParam; } }
        public List<SkillContentSet> SkillContentSets { get { return m_SkillContentSets; } }

        /// <summary>
        /// Reads m_SkillParam, so it is valid only after Setup. An empty scene name is reported as
        /// null, and IsExistUniqueSkillScene is true only for a non-empty one.
        /// </summary>
        public string UniqueSkillScene
        {
            get
            {
                if(!string.IsNullOrEmpty(m_SkillParam.m_UniqueSkillScene))
                {
                    return m_SkillParam.m_UniqueSkillScene;
                }

                return null;
            }
        }

        public bool IsExistUniqueSkillScene
        {
            get
            {
                if (!string.IsNullOrEmpty(UniqueSkillScene))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Like UniqueSkillScene, these read m_SkillParam and need Setup to have run.
        /// </summary>
        public string SAP_ID { get { return m_SkillParam.m_SAP; } }
        public string SAG_ID { get { return m_SkillParam.m_SAG; } }
        public eSkillTargetType MainSkillTargetType { get { return m_MainSkillTargetType; } }
        public string ActionKey { get { return m_ActKey; } }
        
        /// <summary>
        /// Share of the recast already recovered. With m_RecastMax 4 and RecastVal 1 it is 1 - 1/4
        /// = 0.75, RecastVal 0 gives 1, and a maximum of zero or less always yields 0.
        /// </summary>
        public float Ratio
        {
            get
            {
                if(m_RecastMax <= 0)
                {
                    return 0f;
                }

                return 1f - ((float)RecastVal / (float)m_RecastMax);
            }
        }

        public int RecastMax { get { return m_RecastMax; } }
        public bool RecastRecoveredFlg { get { return m_RecastRecoveredFlg; } }
        public float LoadFactor { get { return m_LoadFactor; } }        
        public CharacterHandler Owner { get { return m_Owner; } }
        public BattleCommandSolveResult SolveResult { get { return m_SolveResult; } }
        public bool CanUseOnConfusion { get { return m_CanUseOnConfusion; } }

        //==============================================================================
        // 関数
        //==============================================================================

        /// <summary>
        /// このコマンドは有効か？
        /// </summary>
        /// <returns> true=有効, false=無効</returns>
        public bool IsAvailable()
        {
            // A command is unavailable only when both the index and the skill ID are -1, as on a
            // fresh instance or after Clear.
            if( m_CommandIndex == -1 &&  m_SkillID == -1)
                return false;

            return true;
        }

        /// <summary>
        /// コマンドの設定
        /// </summary>
        /// <param name="type"> タイプ					</param>
        /// <param name="commandIndex"> コマンド目録番号	</param>
        /// <param name="owner"> オーナー				</param>
        /// <param name="skillID"> 技ID				</param>
        /// <param name="skillLv"> 技Lv				</param>
        /// <param name="skillMaxLv"> 技Max			</param>
        /// <param name="totalUseNum"> 技使用回数		</param>
        /// <param name="expTableID"> 技経験値テーブルID	</param>
        /// <param name="canUseOnConfusion">混乱時が技を使用可能かどうか</param>
        public void Setup( eCommandType type, int commandIndex, CharacterHandler owner, int skillID, int skillLv, int skillMaxLv, long totalUseNum, sbyte expTableID, bool canUseOnConfusion = true )
        {
            // Every identity field is overwritten and a new content list is started. A field the
            // chosen branch does not assign, such as m_ActKey when no graphics entry is found,
            // keeps its previous value.
            m_CommandType = type;
            m_CommandIndex = commandIndex;
            m_Owner = owner;
            m_SkillID = skillID;
            m_SkillLv = skillLv;
            m_SkillMaxLv = skillMaxLv;
            m_TotalUseNum = totalUseNum;
            m_ExpTableID = expTableID;
            m_CanUseOnConfusion = canUseOnConfusion;

            m_SkillContentSets = new List<SkillContentSet>();

            // MasterSkill, WeaponSkill and Card have their own tables. Every other type uses the
            // player tables when the owner is user-controlled and the enemy tables otherwise,
            // including when there is no owner.
            DatabaseManager DBMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
            SkillListDB SkillListDB = null;
            SkillContentListDB SkillContentListDB = null;

            if( m_CommandType == eCommandType.MasterSkill )
            {
                SkillListDB = DBMng.SkillListDB_MST;
                SkillContentListDB = DBMng.SkillContentListDB_MST;
            }
            else if( m_CommandType == eCommandType.WeaponSkill )
            {
                SkillListDB = DBMng.SkillListDB_WPN;
                SkillContentListDB = DBMng.SkillContentListDB_WPN;
            }
            else if( m_CommandType == eCommandType.Card )
            {
                SkillListDB = DBMng.SkillListDB_CARD;
                SkillContentListDB = DBMng.SkillContentListDB_CARD;
            }
            else
            {
                if( m_Owner != null && m_Owner.IsUserControll )
                {
                    SkillListDB = DBMng.SkillListDB_PL;
                    SkillContentListDB = DBMng.SkillContentListDB_PL;
                }
                else
                {
                    SkillListDB = DBMng.SkillListDB_EN;
                    SkillContentListDB = DBMng.SkillContentListDB_EN;
                }
            }

            switch( m_CommandType )
            {
                case eCommandType.NormalAttack:
                    //通常攻撃.
                    m_SkillID = ClassListDB_Ext.GetParam( DBMng.ClassListDB, m_Owner.CharaParam.ClassType ).m_NormalAttackSkillID;
                    m_SkillParam = SkillListDB_Ext.GetParam( SkillListDB, m_SkillID );
                    m_RecastMax = 0;
                    m_LoadFactor = SkillContentListDB_Ext.GetLoadFactorFromSkillLv( ref m_SkillParam, m_SkillLv, BattleUtility.GetBorderFromSkillLvs() );
                    m_ActKey = "attack";
                    break;

                // Guard always uses skill ID 0 and gets no recast and an empty action key.
                case eCommandType.Guard:
                    //防御.
                    m_SkillID = 0;
                    m_SkillParam = SkillListDB_Ext.GetParam( SkillListDB, m_SkillID );
                    m_RecastMax = 0;
                    // Guard takes its LoadFactor from GetLoadFactorFromSkillLv, like the other
                    // types.
                    m_LoadFactor = SkillContentListDB_Ext.GetLoadFactorFromSkillLv( ref m_SkillParam, m_SkillLv, BattleUtility.GetBorderFromSkillLvs());
                    m_ActKey = string.Empty;
                    break;

                case eCommandType.Skill:
                case eCommandType.WeaponSkill:
                    m_SkillParam = SkillListDB_Ext.GetParam( SkillListDB, m_SkillID );
                    // The recast maximum and load factor both come from the skill level checked
                    // against the shared level borders.
                    m_RecastMax = SkillContentListDB_Ext.GetRecastFromSkillLv( ref m_SkillParam, m_SkillLv, BattleUtility.GetBorderFromSkillLvs() );
                    m_LoadFactor = SkillContentListDB_Ext.GetLoadFactorFromSkillLv(ref m_SkillParam, m_SkillLv, BattleUtility.GetBorderFromSkillLvs());

                    {
                        //アニメキーの決定.
                        string id = SkillListDB_Ext.GetSkillActionGraphicsID( SkillListDB, m_SkillParam.m_ID );
                        // The action key comes from the owner's SkillActionGraphics motion ID:
                        // "class_skill_" for player resources and "skill_" otherwise, so motion ID
                        // 2 gives "class_skill_2" or "skill_2". Without a matching entry the key
                        // is not assigned here.
                        if(m_Owner.CharaBattle.SAGs.ContainsKey(id))
                        {
                            SkillActionGraphics SAG = m_Owner.CharaBattle.SAGs[id];

                            if(m_Owner.CharaResource.ResourceType == eCharaResourceType.Player)
                            {
                                m_ActKey = "class_skill_" + SAG.m_SettingMotionID;
                            }
                            else
                            {
                                m_ActKey = "skill_" + SAG.m_SettingMotionID;
                            }
                        }
                    }
                    break;

                case eCommandType.UniqueSkill:
                    //固有技
                    m_SkillParam = SkillListDB_Ext.GetParam( SkillListDB, m_SkillID );
                    m_RecastMax = SkillContentListDB_Ext.GetRecastFromSkillLv( ref m_SkillParam, m_SkillLv , BattleUtility.GetBorderFromSkillLvs());
                    m_LoadFactor = SkillContentListDB_Ext.GetLoadFactorFromSkillLv(ref m_SkillParam, m_SkillLv, BattleUtility.GetBorderFromSkillLvs());

                    // Players fall back to the plain "attack" motion when no graphics entry
                    // exists.
                    if(m_Owner.CharaResource.ResourceType == eCharaResourceType.Player)
                    {
                        string id = SkillListDB_Ext.GetSkillActionGraphicsID( SkillListDB, m_SkillParam.m_ID );
                        if(m_Owner.CharaBattle.SAGs.ContainsKey(id))
                        {
                            SkillActionGraphics SAG = m_Owner.CharaBattle.SAGs[id];
                            m_ActKey = "class_skill_" + SAG.m_SettingMotionID;
                        }
                        //通常攻撃.
                        else
                        {
                           m_ActKey = "attack";
                        }
                    }
                    else
                    {
                        string id = SkillListDB_Ext.GetSkillActionGraphicsID( SkillListDB, m_SkillParam.m_ID );

                        // A boss resource always uses "charge_skill", checked before the graphics
                        // lookup. Other non-players use their motion ID, or "skill_0" when none is
                        // found.
                        if (m_Owner.CharaResource.IsBosssResource)
                        {
                            m_ActKey = "charge_skill";
                        }
                        else if (m_Owner.CharaBattle.SAGs.ContainsKey(id))
                        {
                            SkillActionGraphics SAG = m_Owner.CharaBattle.SAGs[id];
                            m_ActKey = "skill_" + SAG.m_SettingMotionID;
                        }
                        else
                        {
                            m_ActKey = "skill_0";
                        }
                    }
                    break;

                case eCommandType.MasterSkill:
                    //マスターの技
                    m_SkillParam = SkillListDB_Ext.GetParam( SkillListDB, m_SkillID );
                    // Master skills have no recast and a fixed load factor of 1, whatever their
                    // level.
                    m_RecastMax = 0;
                    m_LoadFactor = 1f;
                    m_ActKey = string.Empty;
                    break;

                case eCommandType.Card:
                    //カード
                    m_SkillParam = SkillListDB_Ext.GetParam( SkillListDB, m_SkillID );
                    // Cards get no recast but still take their load factor from the skill level.
                    m_RecastMax = 0;
                    m_LoadFactor = SkillContentListDB_Ext.GetLoadFactorFromSkillLv(ref m_SkillParam, m_SkillLv, BattleUtility.GetBorderFromSkillLvs());
                    m_ActKey = string.Empty;
                    break;

                default: break;
            }

            // Guard skips content loading, so its list stays empty and m_MainSkillTargetType keeps
            // its earlier value. For other types the content row must have at least one entry, and
            // the first entry's target becomes the main target type.
            if(m_CommandType != eCommandType.Guard)
            {
                SkillContentListDB_Param param = SkillContentListDB_Ext.GetParam(SkillContentListDB, m_SkillID);

                m_MainSkillTargetType = (eSkillTargetType)param.m_Datas[0].m_Target;

                for(int i = 0; i < param.m_Datas.Length; i++)
                {
                    SkillContentListDB_Data data = param.m_Datas[i];
                    eSkillTargetType _targetType = (eSkillTargetType)data.m_Target;

                    SkillContentSet set = new SkillContentSet(_targetType, data);

                    m_SkillContentSets.Add( set );
                }
            }
        }

        /// <summary>
        /// Only the identity, content list and owner are reset; recast, skill level and parameters
        /// stay until the next Setup.
        /// </summary>
        public void Clear()
        {
            m_CommandIndex = -1;
            m_SkillID = -1;

            if(m_SkillContentSets != null)
            {
                m_SkillContentSets.Clear();
                m_SkillContentSets = null;
            }

            m_Owner = null;
        }

        public void SetOwner(CharacterHandler owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// スキルが使用する属性を取得
        /// </summary>
        public List<eElementType> GetAttackSkillElementTypes()
        {
            // Only the four attack skill types are inspected; any other type returns an empty
            // list.
            List<eElementType> types = new List<eElementType>();

            switch((eSkillType)m_SkillParam.m_SkillType)
            {
                case eSkillType.NormalAttack_atk:
                case eSkillType.NormalAttack_mgc:
                case eSkillType.Attack_atk:
                case eSkillType.Attack_mgc:
                {
                    // Only the first Attack or Card content entry is used, because the loop breaks
                    // after it.
                    for( int i=0; i<m_SkillContentSets.Count; i++ )
                    {
                        eSkillContentType type = (eSkillContentType)m_SkillContentSets[ i ].m_Data.m_Type;
                        if( type == eSkillContentType.Attack || type == eSkillContentType.Card )
                        {
                            float[] args = m_SkillContentSets[ i ].m_Data.m_Args;
                            if(type == eSkillContentType.Card)
                            {
                                // For a card entry, args[1] holds a card skill ID, and the first
                                // Attack entry of that card's content row supplies the arguments.
                                // When args has fewer than two values or the card row has no
                                // Attack entry, the card entry's own args are kept.
                                int cardSkillId = args.Length > 1 ? (int)args[1] : -1;
                                if(cardSkillId != -1)
                                {
                                    SkillContentListDB_Param cardParam = SkillContentListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillContentListDB_CARD,cardSkillId);
                                    for(int j = 0;j < cardParam.m_Datas.Length;j++)
                                    {
                                        if(cardParam.m_Datas[j].m_Type == (int)eSkillContentType.Attack)
                                        {
                                            args = cardParam.m_Datas[j].m_Args;
                                            break;
                                        }
                                    }
                                }
                            }

                            // 属性判定
                            for( eElementType j=eElementType.Fire; j<eElementType.Num; j++ )
                            {
                                // Each element from Fire up to Num is read at argument index
                                // (int)element + 2, and a non-zero value marks it. The args array
                                // must therefore reach index (int)Num + 1.
                                if( args[ (int)j + 2 ] != 0.0f )
                                {
                                    types.Add( j );
                                }
                            }

                            // 属性無しは発動者の属性から設定する
                            if( types.Count <= 0 && m_Owner != null )
                            {
                                // When no element is flagged the owner's element is used; without
                                // an owner the list stays empty.
                                types.Add( m_Owner.CharaParam.ElementType );
                            }

                            break;
                        }
                    }
                    break;
                }

                default: break;
            }
            return types;
        }
        /// <summary>
        /// Returns true only when this use raises the skill level. Otherwise the total and UseNum
        /// both grow by one, and the level is recomputed from the total with the skill's table and
        /// maximum.
        /// </summary>
        public bool IncrementSkillUseNum()
        {   // 技の使用回数が上がった.
            // 技以外は対象外.
            if (m_ExpTableID == -1)
            {   // 行動がない
                return false;
            }
            if (m_SkillLv >= m_SkillMaxLv)
            {   // LvがMaxなので使用回数は関係ない.
                return false;
            }

            m_TotalUseNum ++;
            UseNum ++;

            int		tmpLv = EditUtility.CalcSkillLvFromTotalUseNum(m_SkillMaxLv, m_TotalUseNum, m_ExpTableID);
            // The level only moves upward; a computed level at or below the current one leaves it
            // unchanged.
            if (tmpLv > m_SkillLv)
            {
                m_SkillLv = tmpLv;
                return true;
            }

            return false;
        }

        /// <summary>
        /// リキャストの値を計算し、リキャストの現在値を返す.
        /// </summary>
        /// <param name="val"> リキャスト値 </param>
        /// <returns> リキャストの現在値 </returns>
        public int CalcRecast( int val )
        {
            int prevRecastVal = RecastVal;

            // The sum is clamped to 0..m_RecastMax. With RecastVal 2, a maximum of 4 and val -3,
            // the sum -1 becomes 0, and since it was 2 before, the recovered flag is set. With a
            // maximum of 0 the value stays 0 and this never sets the flag.
            RecastVal = Mathf.Clamp( RecastVal + val, 0, m_RecastMax );

            if( prevRecastVal != 0 && RecastVal == 0 )
            {
                m_RecastRecoveredFlg = true;
            }

            return RecastVal;
        }
        /// <summary>
        /// リキャストの回復フラグをリセットする
        /// </summary>
        public void ResetRecastRecoverdFlg()
        {
            m_RecastRecoveredFlg = false;
        }

        /// <summary>
        /// リキャスト値をゼロにする
        /// </summary>
        public void RecastZero( bool recastRecoveredFlg = false )
        {
            // The caller chooses whether this counts as a recovery; by default the flag is
            // cleared.
            RecastVal = 0;
            m_RecastRecoveredFlg = recastRecoveredFlg;
        }
        /// <summary>
        /// 最大リキャストにする
        /// </summary>
        public void RecastFull()
        {
            // Filling the recast also clears the recovered flag.
            RecastVal = m_RecastMax;
            m_RecastRecoveredFlg = false;
        }
        /// <summary>
        /// Pairs one content row with its target type, which Setup casts from the row's m_Target
        /// when it builds the list.
        /// </summary>
        public class SkillContentSet
        {
            public eSkillTargetType m_Target;
            public SkillContentListDB_Data m_Data;

            public SkillContentSet( eSkillTargetType target, SkillContentListDB_Data data )
            {
                m_Target = target;
                m_Data = data;
            }
        };
    }
}

/*
 * Holds one battle party's six character slots and a mapping from join positions to slots. Join
 * positions 0 to 2 are active members, 3 and 4 the bench, and GetFriend reads slot 5. Most lookups
 * go through GetMember, which turns a join position into a slot and returns null for unmapped
 * ones. Swapping members therefore only rewrites the mapping and syncs each character's Join. Wave
 * start, turn start and end, and revival fan out to the members and reset the party-wide
 * cooperative chain bonus and per-wave action counters. It also plays a random voice line and
 * queues effect loads for prepared characters' skills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Star
{
    public class BattlePartyData
    {
        private CharacterHandler[] m_Members = null;    // 全メンバー

        /// <summary>
        /// Indexed by eJoinMember cast to int; each entry is a slot index into m_Members, or -1
        /// after Destroy.
        /// </summary>
        private int[] m_JoinMemberIndices = null;   // eJoinNumberと、charaHndlsの参照インデックスの組

        /// <summary>
        /// Only ever raised by its setter, never lowered, until reset at wave start or on revival.
        /// </summary>
        private float m_TogetherAttackChainCoefChange = 0f; //協力攻撃時に設定する連鎖数ボーナス係数.

        //Wave毎の行動カウントデータ.
        public struct ActionCountData {
            public int m_Count;
            /// <summary>
            /// Defers clearing m_Count until TurnEndProcess, so a reset requested mid-turn does not
            /// hide the count during that turn.
            /// </summary>
            public bool m_RequestResetFlg;
        }
        public enum eActionCountType {
            NormalAttackUseCount = 0,
            SkillUseCount,
            TogetherAttackUseCount,
            MemberChangeCount,
            /// <summary>
            /// Num is the number of counters and sizes m_ActionCountDatas.
            /// </summary>
            Num
        }
        //Wave毎の行動カウントデータ.
        private BattlePartyData.ActionCountData[] m_ActionCountDatas = new BattlePartyData.ActionCountData[ (int)BattlePartyData.eActionCountType.Num ];

        // パーティメンバー ----------------

        // 陣営タイプ
        public BattleDefine.ePartyType PartyType { get; private set; }

        // 単体対象のインデックス
        public BattleDefine.eJoinMember SingleTargetIndex { get; set; }
        public long PartyMngID { get; set; }

        public bool IsPlayerParty { get { return PartyType == BattleDefine.ePartyType.Player; } }
        public bool IsEnemyParty { get { return PartyType == BattleDefine.ePartyType.Enemy; } }

        // ---------------- パーティメンバー

        // コンストラクタ
        public BattlePartyData( BattleDefine.ePartyType partyType, int[] joinMemberIndices )
        {
            // SingleTargetIndex starts at Join_1 and PartyMngID at -1 until the caller sets them.
            this.PartyType = partyType;
            this.SingleTargetIndex = BattleDefine.eJoinMember.Join_1;
            this.PartyMngID = -1;

            m_Members = new CharacterHandler[ 6 ];
            for( int i = 0;i < m_Members.Length;i++ )
            {
                m_Members[ i ] = null;
            }

            // A non-empty array is stored as given, not copied, so later swaps also write into the
            // caller's array.
            m_JoinMemberIndices = joinMemberIndices;
            if( m_JoinMemberIndices == null ||
                m_JoinMemberIndices.Length == 0 )
            {
                // A null or empty array falls back to identity: join position i maps to slot i.
                m_JoinMemberIndices = new int[ 6 ];
                for( int i = 0;i < m_JoinMemberIndices.Length;i++ )
                {
                    m_JoinMemberIndices[ i ] = i;
                }
            }
        }

        public void Destroy()
        {
            // Every held character is destroyed through the character manager, the slot array
            // dropped and every mapping set to -1; GetMember still returns null afterwards because
            // its range check fails before m_Members is read.
            this.PartyType = BattleDefine.ePartyType.None;
            this.SingleTargetIndex = BattleDefine.eJoinMember.Join_1;
            for( int i = 0;i < m_Members.Length;i++ )
            {
                if( m_Members[ i ] != null )
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.DestroyChara( m_Members[ i ] );
                    m_Members[ i ] = null;
                }
            }
            m_Members = null;

            m_JoinMemberIndices = new int[ 6 ];
            for( int i = 0;i < m_JoinMemberIndices.Length;i++ )
            {
                m_JoinMemberIndices[ i ] = -1;
            }
        }

        public void SetMemberAt( int slotIndex, CharacterHandler charaHndl )
        {
            // Only fills the slot; the character's Join is synced by SetJoinMemberIndex, so set
            // the member before mapping it.
            m_Members[ slotIndex ] = charaHndl;
        }

        public void SetJoinMemberIndex( BattleDefine.eJoinMember join, int slotIndex )
        {
            m_JoinMemberIndices[ (int)join ] = slotIndex;

            // 同期
            CharacterHandler charaHndl = GetMember( join );
            if( charaHndl != null )
            {
                // Keeps the character's own Join record equal to the position now mapped to its
                // slot.
                charaHndl.CharaBattle.Join = join;
            }
        }

        public BattleDefine.eJoinMember SlotIndexToJoin( int slotIndex )
        {
            // Reverse lookup returning the first join position mapped to the slot, or None when no
            // position maps to it.
            for( int i = 0;i < m_JoinMemberIndices.Length;i++ )
            {
                if( m_JoinMemberIndices[ i ] == slotIndex )
                {
                    return (BattleDefine.eJoinMember)i;
                }
            }

            return BattleDefine.eJoinMember.None;
        }

        public CharacterHandler GetMember( BattleDefine.eJoinMember join )
        {
            int index = m_JoinMemberIndices[ (int)join ];
            // -1 or any other out-of-range slot gives null instead of throwing.
            if( index >= 0 && index < m_Members.Length )
            {
                return m_Members[ index ];
            }

            return null;
        }

        public CharacterHandler GetMemberAt( int slotIndex )
        {
            // Reads the slot directly, without the join mapping or a range check.
            return m_Members[ slotIndex ];
        }

        public List<CharacterHandler> GetAvailableMembers()
        {
            // Walks slots rather than join positions, so bench and friend characters are included,
            // in slot order.
            List<CharacterHandler> charaHndls = new List<CharacterHandler>();

            if( m_Members != null )
            {
                for( int i = 0;i < m_Members.Length;i++ )
                {
                    if( m_Members[ i ] != null )
                    {
                        charaHndls.Add( m_Members[ i ] );
                    }
                }
            }
            return charaHndls;
        }
        public List<int> GetAvailableCharaIDs()
        {
            List<int> charaIDs = new List<int>();

            if( m_Members != null )
            {
                for( int i = 0;i < m_Members.Length;i++ )
                {
                    if( m_Members[ i ] != null )
                    {
                        // Slot order; an ID appears twice if two slots hold characters with the
                        // same ID.
                        charaIDs.Add( m_Members[ i ].CharaParam.CharaID );
                    }
                }
            }
            return charaIDs;
        }

        // Joinで参照する
        public List<CharacterHandler> GetMembers( List<BattleDefine.eJoinMember> joins )
        {
            List<CharacterHandler> charaHndls = new List<CharacterHandler>();

            // Order follows the joins list; empty positions are skipped, so the result can be
            // shorter than the input.
            for( int i = 0;i < joins.Count;i++ )
            {
                CharacterHandler charaHndl = GetMember( joins[ i ] );
                if( charaHndl != null )
                {
                    charaHndls.Add( charaHndl );
                }
            }

            return charaHndls;
        }

        public int GetJoinCharaNum( bool isAliveOnly = false )
        {
            int joinMemberNum = 0;
            //３体参加.
            for( int i = 0;i < 3;i++ )
            {
                // Only join positions 0 to 2; with isAliveOnly, dead members are left out of the
                // count.
                CharacterHandler charaHndl = GetMember( (BattleDefine.eJoinMember)i );
                if( charaHndl != null )
                {
                    if(isAliveOnly == true
                        && charaHndl.CharaBattle.Param.IsDead() == true )
                    {
                        continue;
                    }
                    joinMemberNum++;
                }
            }

            return joinMemberNum;
        }

        //いずれかの状態異常が付与されているキャラの数を数える.
        public int GetStateAbnormalCountAny(bool isJoinOnly=false) {
            // isJoinOnly limits the scan to positions 0 to 2, otherwise all six are scanned. Dead
            // members are excluded here and in the three counters below, so over one range the Any
            // and None counts add up to the living members.
            int maxCount = 3;
            if (isJoinOnly == false)
            {
                maxCount = 6;
            }

            int stateAbnormalCount = 0;
            for( int i = 0; i < maxCount; i++)
            {
                CharacterHandler charaHndl = GetMember((BattleDefine.eJoinMember)i);
                if( charaHndl != null )
                {
                    if (charaHndl.CharaBattle.Param.IsDead() == true)                               // 戦闘不能者は退場しているものとみなし、対象にしない.
                    {
                        continue;
                    }

                    if (charaHndl.CharaBattle.Param.IsEnableStateAbnormalAny())
                    {
                        stateAbnormalCount++;
                    }
                }
            }

            return stateAbnormalCount;
        }

        //どの状態異常も付与されていないキャラの数を数える.
        public int GetStateAbnormalCountNone(bool isJoinOnly=false) {
            int maxCount = 3;
            if (isJoinOnly == false) {
                maxCount = 6;
            }

            int stateAbnormalCount = 0;
            for( int i = 0; i < maxCount; i++)
            {
                CharacterHandler charaHndl = GetMember((BattleDefine.eJoinMember)i);
                if(charaHndl != null) {
                    if (charaHndl.CharaBattle.Param.IsDead() == true)                               // 戦闘不能者は退場しているものとみなし、対象にしない.
                    {
                        continue;
                    }

                    if (charaHndl.CharaBattle.Param.IsEnableStateAbnormalAny() == false) {
                        stateAbnormalCount++;
                    }
                }
            }

            return stateAbnormalCount;
        }

        //指定状態異常が付与されているキャラの数を数える.
        public int GetStateAbnormalCountSpecific(eStateAbnormal stateAbnormal, bool isJoinOnly=false) {
            int maxCount = 3;
            if (isJoinOnly == false) {
                maxCount = 6;
            }

            int stateAbnormalCount = 0;
            for( int i = 0;i < maxCount;i++ )
            {
                CharacterHandler charaHndl = GetMember((BattleDefine.eJoinMember)i);
                if( charaHndl != null )
                {
                    if (charaHndl.CharaBattle.Param.IsDead() == true)                               // 戦闘不能者は退場しているものとみなし、対象にしない.
                    {
                        continue;
                    }

                    // Same range and dead-member rule as above, but for one given abnormal state.
                    if (charaHndl.CharaBattle.Param.IsEnableStateAbnormal(stateAbnormal))
                    {
                        stateAbnormalCount++;
                    }
                }
            }

            return stateAbnormalCount;
        }

        //指定状態異常が付与されていないキャラの数を数える.
        public int GetStateAbnormalCountSpecificNone( eStateAbnormal stateAbnormal, bool isJoinOnly = false ) {
            int maxCount = 3;
            if (isJoinOnly == false) {
                maxCount = 6;
            }

            int stateAbnormalCount = 0;
            for( int i = 0;i < maxCount;i++ )
            {
                CharacterHandler charaHndl = GetMember((BattleDefine.eJoinMember)i);
                if( charaHndl != null )
                {
                    if (charaHndl.CharaBattle.Param.IsDead() == true)                               // 戦闘不能者は退場しているものとみなし、対象にしない.
                    {
                        continue;
                    }

                    if (charaHndl.CharaBattle.Param.IsEnableStateAbnormal(stateAbnormal) == false)
                    {
                        stateAbnormalCount++;
                    }
                }
            }

            return stateAbnormalCount;
        }

        public List<CharacterHandler> GetJoinMembers(bool isAliveOnly = false)
        {
            List<CharacterHandler> charaHndls = new List<CharacterHandler>();

            //３体参加.
            for( int i = 0; i < 3; i++ ) {
                CharacterHandler charaHndl = GetMember((BattleDefine.eJoinMember)i);
                if (charaHndl != null) {
                    if (isAliveOnly == true
                        && charaHndl.CharaBattle.Param.IsDead() == true)
                    {
                        continue;
                    }
                    charaHndls.Add(charaHndl);
                }
            }

            return charaHndls;
        }

        public List<CharacterHandler> GetBenchMembers(bool isAliveOnly = false)
        {
            List<CharacterHandler> charaHndls = new List<CharacterHandler>();

            //ベンチ.
            for( int i = 0; i < 2; i++ ) {
                // The bench is join positions 3 and 4 only.
                CharacterHandler charaHndl = GetMember((BattleDefine.eJoinMember)(i + 3));
                if (charaHndl != null) {
                    if (isAliveOnly == true
                        && charaHndl.CharaBattle.Param.IsDead() == true)
                    {
                        continue;
                    }
                    charaHndls.Add(charaHndl);
                }
            }

            return charaHndls;
        }

        public bool IsExistCharaID( int charaID,bool isIncludeFriend=true) {
            // Positions 0 to 4 are checked, and position 5 as well when isIncludeFriend is true.
            int maxIndex = 5;
            if (isIncludeFriend == true) {
                maxIndex = 6;
            }

            for( int i = 0; i < maxIndex; i++ ) {
                CharacterHandler charaHndl = GetMember((BattleDefine.eJoinMember)i);
                if (charaHndl != null) {
                    if (charaHndl.CharaParam.CharaID == charaID) {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsExistFriend() {
            // Reads slot 5 directly, bypassing the join mapping.
            if( m_Members[5] != null ) {
                return true;
            }

            return false;
        }

        public CharacterHandler GetFriend() {
            return m_Members[5];
        }

        public CharacterHandler FindMemberByName( string gameObjectName )
        {
            // Compares GameObject names over all six join positions and returns the first hit, or
            // null.
            for( int i = 0;i < 6;i++ )
            {
                CharacterHandler chara = GetMember( (BattleDefine.eJoinMember)i );
                if( chara != null &&
                    chara.gameObject.name == gameObjectName )
                {
                    return chara;
                }
            }

            return null;
        }

        public bool CanChangeJoinMember()
        {
            int availableBenchNum = 0;
            // Counts living members at positions 3 and 4; one is enough to allow a change.
            for( int i = 0;i < 2;i++ )
            {
                CharacterHandler bench = GetMember( (BattleDefine.eJoinMember)( 3 + i ) );
                if( bench != null && bench.CharaBattle.Param.IsDead() == false )
                {
                    availableBenchNum = availableBenchNum + 1;
                }
            }

            // 交代できる控えメンバーがいない
            if( availableBenchNum <= 0 )
            {
                return false;
            }

            return true;
        }

        public bool ChangeJoinMember( BattleDefine.eJoinMember join, BattleDefine.eJoinMember bench )
        {
            // Join must be 0 to 2 and bench 3 to 5, otherwise it returns false with nothing
            // changed; whether the bench member is alive is not checked here.
            if( (int)join < 0 || (int)join > 2 )
            {
                return false;
            }
            if( (int)bench < 3 || (int)bench > 5 )
            {
                return false;
            }

            // 入れ替える
            int joinedIndex = m_JoinMemberIndices[ (int)join ];
            m_JoinMemberIndices[ (int)join ] = m_JoinMemberIndices[ (int)bench ];
            m_JoinMemberIndices[ (int)bench ] = joinedIndex;

            // 同期
            CharacterHandler charaHndl = GetMember( join );
            if( charaHndl != null )
            {
                charaHndl.CharaBattle.Join = join;
            }

            charaHndl = GetMember( bench );
            if( charaHndl != null )
            {
                charaHndl.CharaBattle.Join = bench;
            }

            return true;
        }

        // Waveの開始
        public void WavePreProcess( int waveIndex )
        {
            // Every occupied slot gets the wave call, bench and friend included.
            if( m_Members != null )
            {
                for( int i = 0;i < m_Members.Length;i++ )
                {
                    if( m_Members[ i ] != null )
                    {
                        m_Members[ i ].CharaBattle.WavePreProcess( waveIndex );
                    }
                }
            }

            ResetTogetherAttackChainCoefChange(); //協力攻撃時に設定する連鎖数ボーナス係数.

            ResetAllActionCountDatas();     // 行動回数カウント.
        }

        // 全滅判定
        public bool CheckDeadAll()
        {
            // A null slot array, as after Destroy, reports a wipe.
            if( m_Members != null )
            {
                //３体参加
                for( int i = 0;i < 3;i++ )
                {
                    CharacterHandler charaHndl = GetMember( (BattleDefine.eJoinMember)i );
                    if(charaHndl == null) {
                        continue;
                    }

                    //参加中のフレンドキャラが生存している場合.
                    if( charaHndl.IsFriendChara == true
                        && charaHndl.CharaBattle.Param.IsDead() == false )
                    {
                        return false;
                    }
                }

                //フレンドキャラ以外の全メンバー.
                for( int i = 0;i < m_Members.Length;i++ )
                {
                    CharacterHandler charaHndl = m_Members[ i ];
                    if(charaHndl == null) {
                        continue;
                    }
                    
                    if (charaHndl.IsFriendChara == true) {
                        continue;
                    }
                    
                    if( charaHndl.CharaBattle.Param.IsDead() == false ) {
                        return false;
                    }
                }
            }

            return true;
        }

        // Turnの開始
        public void TurnStartProcess( CharacterHandler turnOwner )
        {
            // Active positions run the turn-start handling; bench positions 3 and 4 only count
            // down their member-change recast, and position 5 gets neither.
            for( int i = 0;i < 3;i++ )
            {
                CharacterHandler charaHndl = GetMember( (BattleDefine.eJoinMember)i );
                if( charaHndl != null )
                {
                    charaHndl.CharaBattle.TurnStartProcess( turnOwner );
                }
            }

            for( int i = 0;i < 2;i++ )
            {
                CharacterHandler charaHndl = GetMember( (BattleDefine.eJoinMember)( 3 + i ) );
                if( charaHndl != null )
                {
                    // 交代禁止ターン
                    charaHndl.CharaBattle.Param.MemberChangeRecastDecrement();
                }
            }
        }

        // Turnの終了
        public void TurnEndProcess( CharacterHandler turnOwner )
        {
            for( int i = 0;i < 3;i++ )
            {
                CharacterHandler charaHndl = GetMember( (BattleDefine.eJoinMember)i );
                if( charaHndl != null )
                {
                    charaHndl.CharaBattle.TurnEndProcess( turnOwner );
                }
            }

            // Counters flagged during the turn are cleared only here, so their values stay
            // readable until the turn ends.
            ResetRequestedActionCounts();   // 行動カウントをリセット要求が立っていたらリセットする
        }


        // 蘇生した際の戦闘設定のリセット
        public void ResetOnRevival()
        {
            // All six positions are reset; the action counters are left as they are.
            for( int i = 0;i < 6;i++ )
            {
                CharacterHandler charaHndl = GetMember( (BattleDefine.eJoinMember)i );
                if( charaHndl != null )
                {
                    charaHndl.CharaBattle.ResetOnRevival();
                }
            }
            ResetTogetherAttackChainCoefChange();   //協力攻撃時に設定する連鎖数ボーナス係数.
        }

        //協力攻撃時に設定する連鎖数ボーナス係数.
        public void SetTogetherAttackChainCoefChange( float togetherAttackChainCoefChange ) {
            // Keeps the largest value offered: setting 0.2 then 0.1 leaves 0.2.
            if( togetherAttackChainCoefChange > m_TogetherAttackChainCoefChange ) {
                m_TogetherAttackChainCoefChange = togetherAttackChainCoefChange;
            }
        }
        public float GetTogetherAttackChainCoefChange() {
            return m_TogetherAttackChainCoefChange;
        }
        public void ResetTogetherAttackChainCoefChange() {
            m_TogetherAttackChainCoefChange = 0f;
        }

        // 行動カウンター類 ----------------
        public int GetActionCount( eActionCountType actionCountType ) {
            return m_ActionCountDatas[ (int)actionCountType ].m_Count;
        }
        public void IncrementActionCount( eActionCountType actionCountType ) {
            // An array element is a variable, so the struct field is updated in place rather than
            // on a copy.
            ++m_ActionCountDatas[ (int)actionCountType ].m_Count;
        }
        public void RequestResetActionCount( eActionCountType actionCountType ) {
            // Only flags the counter; its count keeps its value until TurnEndProcess.
            m_ActionCountDatas[ (int)actionCountType ].m_RequestResetFlg = true;
        }
        private void ResetRequestedActionCounts() {
            for( int i = 0; i < (int)BattlePartyData.eActionCountType.Num; ++i ) {
                if( m_ActionCountDatas[ i ].m_RequestResetFlg ) {
                    m_ActionCountDatas[ i ].m_Count = 0;
                    m_ActionCountDatas[ i ].m_RequestResetFlg = false;
                }
            }
        }
        // 全リセット
        public void ResetAllActionCountDatas() {
            // Called at wave start, clearing both counts and pending reset flags.
            for( int i = 0; i < (int)BattlePartyData.eActionCountType.Num; ++i ) {
                m_ActionCountDatas[ i ].m_Count = 0;
                m_ActionCountDatas[ i ].m_RequestResetFlg = false;
            }
        }
        // ------------------ 行動カウンター類

        // 声の再生
        public bool PlayVoice( string cueName ) {
            // Candidates are living active members with an available voice resource. For members A
            // without voice, B and C, the candidates are indices 1 and 2, and Range's exclusive
            // upper bound lets either be picked. Returns false when no one can speak.
            List<CharacterHandler> joinMembers = GetJoinMembers(true);
            if( joinMembers != null && joinMembers.Count > 0 ) {
                List<int> availableIndexList = new List<int>();
                for( int i = 0; i < joinMembers.Count; ++i ) {
                    if( joinMembers[i].CharaResource.IsAvailableVoice ) {
                        availableIndexList.Add( i );
                    }
                }
                if( availableIndexList.Count > 0 ) {
                    //参加キャラの内、音声リソースを利用できるキャラがいる場合、ランダムで一声を流す.
                    int randomIndex = availableIndexList[UnityEngine.Random.Range( 0, availableIndexList.Count )];
                    joinMembers[ randomIndex ].PlayVoice( cueName,1.0f );
                    return true;
                }
            }
            return false;
        }
        //オーバーロード.
        public bool PlayVoice(eSoundVoiceListDB cueID) {
            // Same selection as the string overload, playing by cue ID.
            var joinMembers = GetJoinMembers(true);
            if( joinMembers != null && joinMembers.Count > 0 ) {
                var availableIndexList = new List<int>();
                for( int i = 0; i < joinMembers.Count; ++i ) {
                    if( joinMembers[i].CharaResource.IsAvailableVoice )
                    {
                        availableIndexList.Add(i);
                    }
                }
                if( availableIndexList.Count > 0 ) {
                //参加キャラの内、音声リソースを利用できるキャラがいる場合、ランダムで一声を流す.
                    var randomIndex = availableIndexList[UnityEngine.Random.Range(0, availableIndexList.Count)];
                    joinMembers[ randomIndex ].PlayVoice(cueID,1.0f);
                    return true;
                }
            }
            return false;
        }
        
        // 必要なエフェクトの読み込みを開始
        public bool PrepareEffect()
        {
            // True only when at least one ID was collected and its load requested; a null from the
            // collector gives false.
            string[] effectIDs = GetEffectIDFromSkillAction();
            if( effectIDs != null )
            {
                // いずれかにパフォーマンス内で使用されるエフェクトがヒットしている
                EffectManager effMng = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng;
                for( int i = 0;i < effectIDs.Length;i++ )
                {
                    effMng.LoadSingleEffect( effectIDs[ i ], true );
                }
                return true;
            }
            return false;
        }

        // エフェクトの読み込み中かどうか
        public bool IsPreparingEffect()
        {
            // Asks the effect manager about any load in progress, not only loads this party
            // requested.
            if( SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny() )
            {
                //エフェクトのリソースロード中
                return true;
            }
            return false;
        }

        /// <summary>
        /// 同時に呼び出されるスキルの中にPerformerのPerformでエフェクト表示しているものが含まれているか
        /// </summary>
        /// <returns>含まれているもののみidを返す</returns>
        private string[] GetEffectIDFromSkillAction()
        {
            // Use counts per effect ID are summed across characters, though only the keys are
            // returned.
            Dictionary<string, int> effectIDTable = new Dictionary<string, int>();
            for( int i = 0;i < m_Members.Length;i++ )
            {
                CharacterHandler charaHndl = m_Members[ i ];

                // 自身のターンで同時に使用されるスキルの中にパフォーマンスと同時にエフェクトを再生するものが含まれているか
                if( charaHndl != null && charaHndl.IsDonePreparePerfect() && charaHndl.CharaBattle.PreparedEffectWasFromSkillAction == false )
                {
                    Dictionary<string, int> table = charaHndl.CharaBattle.GetEffectIDFromSkillAction();
                    foreach( string key in table.Keys )
                    {
                        if( effectIDTable.ContainsKey( key ) ) // あるidのエフェクトの使用回数を記録
                        {
                            effectIDTable[ key ] += table[ key ];
                        }
                        else
                        {
                            effectIDTable.Add( key, table[ key ] );
                        }
                    }
                    charaHndl.CharaBattle.PreparedEffectWasFromSkillAction = true;
                }
            }

            // Null rather than an empty array when nothing was found.
            if( effectIDTable.Count > 0 )
            {
                string[] effectIDs = new string[ effectIDTable.Keys.Count ];
                effectIDTable.Keys.CopyTo( effectIDs, 0 );
                return effectIDs;
            }

            return null;
        }
        
        //リーダースキルIDを返す。
        public int GetLeaderSkillID()
        {
            // Reads slot 0 directly rather than join position 0, so member swaps, which only
            // change the mapping, do not change the leader; -1 when the slot is empty.
            CharacterHandler leaderCharaHndl = m_Members[0];
            if( leaderCharaHndl != null )
            {
                return leaderCharaHndl.CharaParam.LeaderSkillID;
            }

            return -1; // リーダーはいない
        }
    }
}

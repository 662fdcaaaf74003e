/*
 * Keeps a battle's turn order as a list of frames, each being a character's turn or a card tied to
 * a command. Sorted ascending by order value, index 0 is the next to act. Frames are added or
 * inserted, stably sorted, and advanced by subtracting the top frame's value from all of them.
 * They leave from the front as turns pass. SaveFrames snapshots the list and RevertFrames rebuilds
 * it from that snapshot, which MoveTopFrameWhileFixing relies on to place the top frame at a new
 * value. The list, the together gauge and a per-turn TogetherData also decide which leading frames
 * can join a cooperative attack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
    //行動順のための管理クラス.
    public class BattleOrder {
        //協力攻撃用のデータ.
        private TogetherData m_TogetherData     = null;
        //協力ゲージ.
        private BattleTogetherGauge m_Gauge     = null;
        //行動順用のデータ.
        private List<FrameData> m_Frames        = null;
        //退避用.
        private List<FrameData> m_SaveFrames    = null;
        /// <summary>
        /// Only stored and returned by the two accessors at the end of the class; nothing in the
        /// order or join calculations here reads it.
        /// </summary>
        private bool m_IsExecutableTogetherAttack = false; //協力攻撃実行が可能かどうか.

        //フレームのタイプ.
        public enum eFrameType {
            Chara,
            Card,
        }

        //協力攻撃用のデータ.
        public class TogetherData {
            //協力攻撃が利用可能なタイミングにあるかどうか.タップにフラグを設定して利用可能タイミングのときに実行しようとしたときに使用.
            private bool m_IsAvailable  = false;
            //現在のターンにおいて協力攻撃が実行可能かどうか.
            private bool m_Executable   = false;
            //協力要請の順番（抽出された時点の）.
            private List<BattleDefine.eJoinMember> m_JoinOrder = null;

            //協力要請実行済みの回数.協力要請の順をこのカウント値でたどるようにしている.
            private int m_Count = 0;

            //コンストラクタ.
            public TogetherData() {
                // m_Executable is not set here, so a new instance reports not executable through
                // its field initializer until SetupOnTurnStart or SetExecutable runs.
                m_IsAvailable   = false;
                m_JoinOrder     = null;
                m_Count         = 0;
            }

            //ターン開始時に呼ぶ初期化.
            public void SetupOnTurnStart( bool executable ) {
                // Clears the previous turn's join order and progress so the count restarts at
                // zero; SetJoinOrder has to be called again before IsEnd, which reads the join
                // order's Count.
                m_IsAvailable   = false;
                m_JoinOrder     = null;
                m_Count         = 0;

                SetExecutable( executable );
            }

            //利用できるかどうか.
            public bool IsAvailable() {
                return m_IsAvailable;
            }

            public void SetAvailable( bool flg ) {
                m_IsAvailable = flg;
            }

            public bool Executable() {
                return m_Executable;
            }
            public void SetExecutable( bool executable ) {
                m_Executable = executable;
            }

            //協力要請の順番（抽出された時点の）.
            public List<BattleDefine.eJoinMember> GetJoinOrder() {
                return m_JoinOrder;
            }

            public void SetJoinOrder( List<BattleDefine.eJoinMember> joinOrder ) {
                m_JoinOrder = joinOrder;
            }

            public int GetCount() {
                return m_Count;
            }

            /// <summary>
            /// Pre-increment returns the new count: with a three-member join order the third call
            /// returns 3, and IsEnd then becomes true.
            /// </summary>
            public int IncreaseCount() {
                return ++m_Count;
            }

            public bool IsEnd() {
                // True once every entry of the join order has been used; a count of 2 against two
                // joins is the end, and so is any larger count.
                if( m_Count >= m_JoinOrder.Count ) {
                    //実行可能回数値分を使用しきっている、もしくはオーバーしている場合
                    return true;
                }
                return false;
            }
        }

        //カードタイプの引数（SkillActionの引数とは違う）.
        public class CardArguments {
            public int    m_AliveNum;
            public int    m_RefID;                  // 参照ID
            /// <summary>
            /// Matched in FindCardFrameData, together with the command's owner, to find the card
            /// that was created from a given command index.
            /// </summary>
            public int    m_CommandIndexWasCreated;
            public BattleCommandData m_Command;    // 行動

            // 引数.
            public eSkillContentType  SkillContentType {
                // Only the first skill content's type is reported; Num serves as the no-content
                // value when the command, its content list, or the list's first entry is missing.
                get { 
                    if( m_Command != null
                        && m_Command.SkillContentSets != null
                        && m_Command.SkillContentSets.Count > 0 ) {
                        //スコアを受け取るのはスキル効果の１つ目だけ.
                        return (eSkillContentType)m_Command.SkillContentSets[0].m_Data.m_Type;
                    }
                    return eSkillContentType.Num;
                }
            }

            public CardArguments( int aliveNum, int refID, int commandIndexWasCreated, BattleCommandData command ) {
                m_AliveNum                   = aliveNum;
                m_RefID                      = refID;
                m_CommandIndexWasCreated     = commandIndexWasCreated;
                m_Command                    = command;
            }
        }

        //１フレームあたりのデータ.
        public class FrameData {
            public eFrameType m_FrameType;
            //キャラクターハンドル.
            public CharacterHandler m_Owner;
            //行動条件.
            public float m_OrderValue;
            public CardArguments m_CardArgs;

            //キャラタイプか.
            public bool IsCharaType   {
                get { return ( m_FrameType == eFrameType.Chara ); }
            }
            //カードタイプか.
            public bool IsCardType {
                // Anything that is not Chara counts as a card, so with the two enum values this
                // means Card.
                get { return ( m_FrameType != eFrameType.Chara ); }
            }

            //キャラクターオーナーだけを検索で比較する場合はこれを使う.
            public bool CompareOwnerCharaOnly( CharacterHandler charaHndl ) {
                // Card frames owned by the same character do not match, so a search for a
                // character's own turn ignores its cards.
                if( IsCharaType == true
                    && m_Owner == charaHndl )
                {
                    return true;
                }

                return false;
            }

            //コンストラクタ
            public FrameData( eFrameType frameType, CharacterHandler owner, float orderValue, CardArguments cardArgs ) {
                m_FrameType     = frameType;
                m_Owner         = owner;
                m_OrderValue    = orderValue;
                m_CardArgs      = cardArgs;
            }
        }


        //バトルオーダークラス初期化を作る.
        public BattleOrder( BattleTogetherGauge gauge ) {
            m_TogetherData  = new TogetherData();

            m_Gauge         = gauge;

            // m_SaveFrames stays null until SaveFrames runs, so RevertFrames and
            // MoveTopFrameWhileFixing need a save made first.
            m_Frames        = new List<FrameData>();
        }


        //リセットを作る.
        public void Reset() {
            // Only the live list is replaced; the saved backup and the TogetherData keep their
            // contents.
            m_Frames = new List<FrameData>();
        }

        //協力攻撃用のデータ.
        public TogetherData GetTogetherData() {
            return m_TogetherData;
        }

        //協力ゲージを取得する.
        public BattleTogetherGauge GetGauge() {
            return m_Gauge;
        }

        //フレームを作る.
        public void AddFrameData( eFrameType frameType, CharacterHandler owner, float orderValue, CardArguments cardArgs = null ) {
            // Appended at the end without regard to order value; SortOrder has to run before
            // position reflects value.
            m_Frames.Add( new FrameData( frameType, owner, orderValue, cardArgs ) );
        }

        //フレームをインサートする.
        public void InsertFrameData( int index, eFrameType frameType, CharacterHandler owner, float orderValue, CardArguments cardArgs = null ) {
            // The order value is not checked against the neighbours, so the caller picks an index
            // consistent with the sort.
            m_Frames.Insert( index, new FrameData( frameType, owner, orderValue, cardArgs ) );
        }

        //フレームを削除する.
        public void RemoveFrameData( eFrameType frameType, CharacterHandler owner, bool isRemoveIsFirstOnly=false ) {
            if( isRemoveIsFirstOnly == false ) {
                //最初の１個だけじゃない場合.
                for( int i=m_Frames.Count-1; i>=0; --i ) {
                    if( m_Frames[i].m_FrameType == frameType && m_Frames[i].m_Owner == owner ) {
                        m_Frames.RemoveAt( i );
                    }
                }
            } else {
                //最初の１個だけ消す場合
                for( int i=0; i<m_Frames.Count; ++i ) {
                    if( m_Frames[i].m_FrameType == frameType && m_Frames[i].m_Owner == owner ) {
                        m_Frames.RemoveAt( i );
                        break;
                    }
                }
            }
        }
        public void RemoveFrameData( eFrameType frameType, CharacterHandler owner, out int out_removeIndex, out float out_orderValue ) {
            out_removeIndex =  -1;
            out_orderValue  = -1f;

            // Removes every match walking backward, so the outputs end as the lowest-index
            // match's; for matches at 2 and 5, index 2 is reported, still valid because removing 5
            // first does not shift it. Both outputs stay -1 when nothing matches.
            for( int i=m_Frames.Count-1; i>=0; --i ) {
                if( m_Frames[i].m_FrameType == frameType && m_Frames[i].m_Owner == owner ) {
                    out_removeIndex = i;
                    out_orderValue  = m_Frames[i].m_OrderValue;
                    m_Frames.RemoveAt( i );
                }
            }
        }

        public void RemoveFrameDataAt( int index ) {
            // The index must lie within the list; List.RemoveAt throws otherwise.
            m_Frames.RemoveAt( index );
        }

        //行動順リストをシャッフルする.
        public void Shuffle() {
            //リストをシャッフルする.
            for( int i=0; i<m_Frames.Count; ++i ) {
                // Each of Count passes picks a random index, Range's int upper bound being
                // exclusive, and swaps that frame with the one at index 0.
                int n = UnityEngine.Random.Range( 0, m_Frames.Count );
                FrameData d = m_Frames[n];
                m_Frames[n] = m_Frames[0];
                m_Frames[0] = d;
            }
        }

        //フレームを行動順に安定ソートする.
        public void SortOrder() {
            // Ascending by order value through CompareFrame; the stable sort keeps insertion order
            // among equal values, so on a tie the earlier-added frame acts first.
            Star.Sort.StableSort( m_Frames, CompareFrame );
        }
        private static int CompareFrame( FrameData A, FrameData B )
        {
            if( A.m_OrderValue > B.m_OrderValue )
            {
                return 1;
            } else if( A.m_OrderValue < B.m_OrderValue ) {
                return -1;
            }
            return 0;
        }

        //行動順を更新する.
        public void UpdateOrderValue() {
            // Expects a sorted list so the top holds the smallest value: for 30, 45, 60 each drops
            // by 30 to give 0, 15, 30, and an empty list is left alone.
            FrameData top = GetFrameDataAt( 0 );
            if( top == null ) {
                //行動者がいなかったら行動値の更新はスキップする.
                return;
            }

            //１位の行動値を行動値から引いて、それだけ行動が先に進んだことにして数値調整をする.
            float timeEscape = top.m_OrderValue;

            //フレーム数分.
            for( int i=0; i<m_Frames.Count; ++i ) {
                //行動条件値を進んだ分だけ引いて、進行状態であることを明示する.
                m_Frames[i].m_OrderValue -= timeEscape;
                //マイナスにはなりえないので、マイナスになったらクランプして止める.
                if( m_Frames[i].m_OrderValue < 0f ) {
                    // Clamping matters only for frames whose value was below the top's, which
                    // happens when the list was not sorted first.
                    m_Frames[i].m_OrderValue = 0f;
                }
            }
        }

        //フレーム数を返す.
        public int GetFrameNum() {
            return m_Frames.Count;
        }

        //フレームを返す.
        public FrameData GetFrameDataAt( int index ) {
            // Out-of-range indices return null rather than throwing; UpdateOrderValue and
            // MoveTopFrameWhileFixing read index 0 through this.
            if( index < 0 || index >= m_Frames.Count ) {
                return null;
            }
            return m_Frames[index];
        }

        //対象キャラが実行者である引数のコマンドをもつカードを行動順リスト内から探す.
        public FrameData FindCardFrameData( CharacterHandler executor, int commandIndex ) {
            for( int i=0; i<m_Frames.Count; ++i ) {
                // Card frames are expected to carry CardArgs with a command; both the executor and
                // the command index the card was created from must match, and the first such frame
                // in order is returned.
                if( m_Frames[i].IsCardType == true
                    && m_Frames[i].m_CardArgs.m_Command.Owner == executor
                    && m_Frames[i].m_CardArgs.m_CommandIndexWasCreated == commandIndex
                ) {
                    return m_Frames[i];
                }
            }
            return null;
        }

        //指定位置のフレームのオーナーを返す.
        public CharacterHandler GetFrameOwnerAt( int index ) {
            if( index < 0 || index >= m_Frames.Count ) {
                return null;
            }
            return m_Frames[index].m_Owner;
        }


        //行動順リストをバックアップする.
        public void SaveFrames() {

            m_SaveFrames = new List<FrameData>();

            for( int i=0; i<m_Frames.Count; ++i ) {
                // Each frame is copied into a new FrameData so later changes to m_OrderValue in
                // the live list, such as UpdateOrderValue, leave the backup intact; owners and
                // CardArgs remain shared references.
                m_SaveFrames.Add( new FrameData( m_Frames[i].m_FrameType, m_Frames[i].m_Owner, m_Frames[i].m_OrderValue, m_Frames[i].m_CardArgs ) );
            }

        }
        //行動順リストを復元する.
        public void RevertFrames() {

            m_Frames = new List<FrameData>();

            for( int i=0; i<m_SaveFrames.Count; ++i ) {
                // Fresh copies again, so the backup is never mutated and can be restored any
                // number of times.
                m_Frames.Add( new FrameData( m_SaveFrames[i].m_FrameType, m_SaveFrames[i].m_Owner, m_SaveFrames[i].m_OrderValue, m_SaveFrames[i].m_CardArgs ) );
            }

        }


        //1位のフレームを新しい行動値の位置に挿入する.
        public int MoveTopFrameWhileFixing( float newOrderValue ) {
            // Starts from the saved list, so repeated calls with different values each work from
            // the same state instead of stacking inserts.
            RevertFrames();

            int i=0;

            // Finds the last frame whose value is at most the new one: for 0, 10, 20, 30 and a new
            // value of 15, i ends at 1 and the insert lands at 2; for 20, the equal value is
            // passed and it lands at 3.
            for( int j=i; j<m_Frames.Count; ++j ) {
                if( m_Frames[j].m_OrderValue > newOrderValue ) {
                    //新しい行動値より大きい行動値が見つかったらそこで止める.
                    break;
                }
                i = j;
            }

            //最後に見つかった位置の一つ後ろに挿入する.
            ++i;

            FrameData top = GetFrameDataAt( 0 );
            // The top frame itself stays at index 0; a copy carrying the new value is inserted and
            // its index returned.
            m_Frames.Insert( i, new FrameData( top.m_FrameType, top.m_Owner, newOrderValue, top.m_CardArgs ) );

            return i;
        }

        //行動順を一つずらす.
        public void SlideFrames() {
            // Drops the frame at index 0, the one that has just acted.
            m_Frames.RemoveAt( 0 );
        }


        //協力攻撃が可能かどうか.
        public bool CanBeTogehterAttack() {

            // A null result (gauge empty) and an empty one (no qualifying frame) both give false.
            List<BattleDefine.eJoinMember> joinOrders = CalcTogetherAttackDefaultOrders();

            if( joinOrders != null
                && joinOrders.Count > 0
            ) {
                return true;
            }

            return false;
        }

        //協力攻撃のオーダーリストを入手しておく.
        public List<BattleDefine.eJoinMember> CalcTogetherAttackDefaultOrders()
        {
            int out_topIndex, out_contiguousNum;
            return CalcTogetherAttackDefaultOrders( out out_topIndex, out out_contiguousNum, true );
        }

        public List<BattleDefine.eJoinMember> CalcTogetherAttackDefaultOrders( out int out_togetherTopIndex, out int out_togetherContiguousNum, bool includeTop=true ) {

            out_togetherTopIndex     = -1;
            out_togetherContiguousNum   =  0;

            //プレイヤーのタイム値協力要請状態を取得する.
            int timeRslt = (int)GetGauge().GetValue();
            if( timeRslt <= 0 ) {
                //協力ゲージが利用できない場合
                return null;
            }

            //プレイヤーの行動順リストから味方のキャラが何個連続しているかを調べる.
            int addTerm = 0;
            int startIndex = -1;

            List<BattleDefine.eJoinMember> roledLists = new List<BattleDefine.eJoinMember>();

            //これまで見つけたキャラハンドル.
            CharacterHandler tmpFoundHndl   = null;

            for( int i=0; i<m_Frames.Count; ++i ) {
                // Checked before each frame, so the list never grows past the gauge value.
                if( roledLists.Count >= timeRslt ) {
                    //協力要請許可数に達した場合はブレイク.
                    break;
                }

                //キャラハンドル取得.
                FrameData frm = GetFrameDataAt( i );
                
                //行動可能なキャラを順に見つける.

                //先頭をスキップするかどうか.
                if( i == 0 &&
                    includeTop == false ) {
                    continue;
                }

                // Player-owned card frames are passed over without ending the run, while enemy
                // cards end it below.
                if( frm.IsCardType == true &&
                    frm.m_Owner != null &&
                    frm.m_Owner.CharaBattle.MyParty.IsPlayerParty == true ) {
                    //カードタイプのフレームは行動者が味方である場合はスキップ.
                    continue;
                }

                //キャラハンドルデータ.
                CharacterHandler hndl = frm.m_Owner;

                if( hndl == null ) {
                    //行動者がいない場合は飛ばす.
                    continue;
                }

                // The first owner not allowed to join ends the scan, so only a run unbroken by
                // such a frame counts.
                if( hndl.CharaBattle.CanBeTogetherAttack() == false ) {
                    //協力攻撃の参加が許可されていない場合はここで終了.
                    break;
                }
                else if( frm.IsCardType == true &&
                         hndl.CharaBattle.MyParty.IsEnemyParty == true ) {
                    //カードタイプのフレームかつ敵キャラのカードだった場合はここで終了.
                    break;
                }

                // The first eligible frame fixes the start index and is counted; later frames of
                // that same character are skipped uncounted, while other characters each add one
                // to the run.
                if( startIndex == -1 ) {
                    //１個目も見つからない場合.
                    startIndex = i;

                    //フレームのキャラハンドルを覚えておく.
                    tmpFoundHndl = hndl;
                } else if (hndl == tmpFoundHndl) {
                    //１個目と同じキャラの場合はどんどん先を調べる.
                    continue;
                }

                //連続数加算&キャラリスト加算
                ++addTerm;

                //入っていなければ追加する.
                if( roledLists.Contains( hndl.CharaBattle.Join ) == false ) {
                    roledLists.Add( hndl.CharaBattle.Join );
                }
            }

            // With a gauge of 2 and frames A, A, B, C all eligible: A is counted at 0, the second
            // A skipped, B counted, and the cap stops the scan before C, giving start 0, run 2,
            // joins of A and B.
            out_togetherTopIndex = startIndex;
            out_togetherContiguousNum = addTerm;

            return roledLists;
        }

        //協力要請実行可能かどうか（行動順ではなくてキャラの基礎ステータスで判定）.
        public bool GetTogetherAttackExecutable() {
            return m_IsExecutableTogetherAttack;
        }
        public void SetTogetherAttackExecutable( bool isExecutableTogetherAttack ) {
            m_IsExecutableTogetherAttack = isExecutableTogetherAttack;
        }

    }

}

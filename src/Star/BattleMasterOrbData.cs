/*
 * Holds one master orb's ID and level and, once set up, a battle command for each master skill
 * that level has unlocked. Setup reads the orb's skill IDs and unlock levels from MasterOrbListDB
 * and builds the command list. CommandNum and GetCommandDataAt then expose that list by position.
 */
using System.Collections.Generic;


namespace Star
{
    public class BattleMasterOrbData
    {
        public int OrbID { get { return m_OrbID; } }
        public int OrbLv { get { return m_OrbLv; } }       
        public int CommandNum { get { return (m_Commands != null) ? m_Commands.Count : 0; } }     // このオーブが持つコマンドデータの数
        

        //==============================================================

        int m_OrbID = -1;

        // このオーブが持つコマンドリストへ
        List<BattleCommandData> m_Commands;
        
        int m_OrbLv = 1;

        //==============================================================
        
        public BattleMasterOrbData()
        {
        }
        
        /// <summary>
        /// An orb ID of -1, the default, marks a slot that has no orb.
        /// </summary>
        public bool IsAvailable()
        {
            if (m_OrbID == -1){
                return false;
            }

            return true;
        }
        
        // BattleMasterOrbData生成時にインスタンスごと生成するとGCの回収が大変なので、遅延初期化(実際に使用される時に初期化する)に切り替え
        public void Setup(int orbID, int orbLv)
        {
            m_OrbID = orbID;
            m_OrbLv = orbLv;

            // With an ID of -1 the command list is left as it was, so a fresh instance keeps
            // CommandNum at 0.
            if (m_OrbID != -1)
            {
                // オーブIDからオーブマスターパラメータを取得
                MasterOrbListDB_Param param = GameSystem.Inst.DbMng.MasterOrbListDB.GetParam(m_OrbID);
                // オーブコマンドデータをセットアップ
                m_Commands = new List<BattleCommandData>();

                // A skill is kept only if the orb level reaches its unlock level, so unlock levels
                // [1, 3, 5] at orb level 3 give two commands. Skipped skills close up the list, so
                // a command's index counts unlocked skills, not the database row.
                for( int i=0 ; i<param.m_SkillAavailableLvs.Length; ++i )
                {
                    if( m_OrbLv < param.m_SkillAavailableLvs[i] )
                        continue;
                    BattleCommandData cd = new BattleCommandData();
                    cd.Setup(BattleCommandData.eCommandType.MasterSkill, -1, null, param.m_SkillIDs[i], 1, 1, 0, -1);
                    m_Commands.Add(cd);
                }
            }
        }
        
        // 指定インデックスのコマンドデータ取得
        public BattleCommandData GetCommandDataAt(int commandIndex)
        {
            // Until Setup has built a list, every index yields null.
            if (m_Commands != null) {
                return m_Commands[commandIndex];
            }

            return null;
        }
    }
}

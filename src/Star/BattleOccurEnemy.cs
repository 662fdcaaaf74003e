/*
 * Decides which enemies appear in each wave of a quest and keeps the result in a list that Unity
 * serializes. Setup reads the quest's wave IDs, looks up each wave, and fills exactly three enemy
 * slots per wave. A slot with a random-table ID picks one row by weighted chance, a slot with a
 * fixed enemy ID copies that enemy, and any other slot gets -1 for ID, level and drop. GetWaves
 * and GetWaveNum read the list afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
    [Serializable]
    public class BattleOccurEnemy
    {
        [SerializeField]
        List<OneWave> m_Waves;

        public List<OneWave> GetWaves()
        {
            return m_Waves;
        }

        public int GetWaveNum()
        {
            // Before Setup the list may be null, and then the count is 0.
            return (m_Waves != null) ? m_Waves.Count : 0;
        }

        [Serializable]
        public class OneWave
        {
            public List<OneEnemy> m_Enemies = new List<OneEnemy>();
        }

        [Serializable]
        public class OneEnemy
        {
            public OneEnemy(int enemyID, int enemyLv, int dropID)
            {
                m_EnemyID = enemyID;
                m_EnemyLv = enemyLv;
                m_DropID = dropID;
            }

            public int m_EnemyID;
            public int m_EnemyLv;
            public int m_DropID;
        }

        public void Setup(ref QuestListDB_Param ref_questListParam, ref QuestWaveListDB ref_questWaveListDB, ref QuestWaveRandomListDB ref_questWaveRandomListDB )
        {
            // Each call rebuilds the list from scratch, so every random slot is rolled again.
            m_Waves = new List<OneWave>();

            // waveとenemyIDのセットアップ
            int waveNum = QuestListDB_Ext.GetWaveNum(ref ref_questListParam);
            for (int i = 0; i < waveNum; i++)
            {
                OneWave wave = new OneWave();

                QuestWaveListDB_Param paramQuestWave = QuestWaveListDB_Ext.GetParam(ref_questWaveListDB,ref_questListParam.m_WaveIDs[i]);

                // 1waveでは最大3体の敵データが存在できるので、それに合わせてデータ参照
                for (int j = 0, jlen = 3; j < jlen; j++)
                {
                    // デフォルトのパラメータセット
                    int enemyID = -1;
                    int enemyLv = -1;
                    int dropID = -1;

                    // ランダムで出るものも設定されている可能性がある。
                    if (paramQuestWave.m_QuestRandomIDs != null && j < paramQuestWave.m_QuestRandomIDs.Length && paramQuestWave.m_QuestRandomIDs[j] != -1)
                    {
                        // ランダムが設定されていたので、ランダム用ステータスを見て決定
                        QuestWaveRandomListDB_Param paramQuestRandom = ref_questWaveRandomListDB.GetParam(paramQuestWave.m_QuestRandomIDs[j]);

                        // Weights are summed over the first m_Num rows. An all-zero total is
                        // replaced by 100 so that the division below stays defined.
                        float probAll = 0.0f;
                        int pddy = paramQuestRandom.m_Num;
                        for (int y = 0; y < pddy; y++)
                        {
                            probAll += paramQuestRandom.m_Prob[y];
                        }
                        if (probAll == 0.0f) { probAll = 100.0f; };

                        // 百分率にする
                        float[] probRandoms = new float[pddy];
                        for (int y = 0; y < pddy; y++)
                        {
                            // Each weight becomes a share of the total, so weights 30 and 70 give
                            // 0.3 and 0.7.
                            probRandoms[y] = paramQuestRandom.m_Prob[y] / probAll;
                        }

                        // パーセンテージに従って、どのデータにリードするかの決定
                        float random = UnityEngine.Random.Range(0.0f, 1.0f);
                        float total = 0.0f;
                        int readData = -1;
                        // Scans cumulative ranges with both ends inclusive. With shares 0.3 and
                        // 0.7, a roll of 0.5 misses [0, 0.3] and falls in [0.3, 1.0], picking row
                        // 1. A roll of exactly 0.3 picks the earlier row 0.
                        for (int y = 0; y < pddy; y++)
                        {
                            if (random >= total &&
                                random <= total + probRandoms[y])
                            {
                                readData = y;
                                break;
                            }
                            total += probRandoms[y];
                        }
                        // When no range matches, as with all-zero weights and a nonzero roll, the
                        // first row is used.
                        if (readData == -1)
                        {
                            readData = 0;
                        }

                        enemyID = paramQuestRandom.m_QuestEnemyIDs[readData];
                        enemyLv = paramQuestRandom.m_QuestEnemyLvs[readData];
                        dropID = paramQuestRandom.m_DropIDs[readData];
                    }
                    else if(paramQuestWave.m_QuestEnemyIDs != null && j < paramQuestWave.m_QuestEnemyIDs.Length && paramQuestWave.m_QuestEnemyIDs[j] != -1)
                    {
                        // １体のキャラクターとして読み込んで問題が無い。
                        enemyID = paramQuestWave.m_QuestEnemyIDs[j];
                        enemyLv = paramQuestWave.m_QuestEnemyLvs[j];
                        dropID = paramQuestWave.m_DropIDs[j];
                    }
                    else
                    {
                        // 何も設定されていない
                    }

                    // Empty slots still add an enemy, with all three values set to -1.
                    OneEnemy enemy = new OneEnemy(enemyID, enemyLv, dropID);
                    wave.m_Enemies.Add(enemy);
                }

                m_Waves.Add(wave);
            }
        }
    }
}

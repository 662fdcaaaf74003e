/*
 * Serializable snapshot of an ongoing battle. It holds quest and order IDs, the wave position,
 * master skill use, each party member's battle parameter and commands, the friend support
 * character's IDs, levels and usage, the together gauge, the town buff, enemies and scheduled
 * drops. Unset IDs default to -1, and FrdWpID's -1 matches the no-weapon value that
 * InstantiateFriend checks for. WaveNum is NonSerialized, so it is not stored with the rest and
 * has to be set again after loading. SubVer starts as SUBVERSION, "4", while Ver has no default.
 */
using System.Collections.Generic;

using UnityEngine;


namespace Star
{
    /// <summary>
    /// バトルステータス情報.
    /// </summary>
    [System.Serializable]
    public class BattleSystemData
    {
        #region 定数.
        /// <summary>バージョン.</summary>
        public const string SUBVERSION = "4";
        #endregion // 定数.

        #region 変数.
        /// <summary>サブバージョン</summary>
        public string SubVer = SUBVERSION;

		/// <summary>ゲーム全体バージョン</summary>
		public string Ver;

        /// <summary>フェイズ</summary>
        public int Phase = -1;

        /// <summary>継続回数 .</summary>
        public int ContCount;

        /// <summary>Wave番号.</summary>
        public int WaveIdx;
        /// <summary>Wave番号(最大値).</summary>
        [System.NonSerialized]
        public int WaveNum;

        /// <summary>受注ID</summary>
        public long RecvID = -1;
        /// <summary>クエストID</summary>
        public int QuestID = -1;

        /// <summary>マスタースキルを使用した回数.</summary>
        public int MstSkillCount;
        
        /// <summary>マスタースキルのフラグ.</summary>
        public bool MstSkillFlg;

        #region PT情報.
        /// <summary>パーティMngID.</summary>
        public long PtyMngID = -1;
        /// <summary>PT.各キャラのBattleParameter.</summary>
        public BattleSystemDataForPL [] PLs;
        /// <summary>PT.各スロットのジョインステータス.</summary>
        public int[] PLJoinIdxs;

        /// <summary>友情キャラID.</summary>
        public int FrdCharaID = -1;
        /// <summary>友情キャラレベル.</summary>
        public int FrdCharaLv = 1;
        /// <summary>友情キャラ限界突破.</summary>
        public int FrdLB;
        /// <summary>友情キャラクラススキルレベル.</summary>
        public int[] FrdCSLvs;
        /// <summary>友情キャラユニークスキルレベル.</summary>
        public int FrdUSLv = 1;
        /// <summary>友情キャラ武器ID.</summary>
        public int FrdWpID = -1;
        /// <summary>友情キャラ武器レベル.</summary>
        public int FrdWpLv = 1;
        /// <summary>友情キャラ武器スキルレベル.</summary>
        public int FrdWpSLv = 1;
        /// <summary>友情キャラとのなかよし度.</summary>
        public int Frdship;
        /// <summary>友情キャラのタイプ.</summary>
        public int FrdType;
        /// <summary>友情キャラの残り発動ターン数.</summary>
        public int FrdRemainTurn;
        /// <summary>友情キャラの使用回数.</summary>
        public int FrdUseCount;
        /// <summary>友情キャラを使用済みかどうか.</summary>
        public bool FrdUsed;
        #endregion // PT情報.


        /// <summary>
        /// ゲージ情報.
        /// </summary>
        public BattleTogetherGauge Gauge;

        /// <summary>
        /// 街の強化情報.
        /// </summary>
        public Star.Town.TownBuff TBuff;

        /// <summary>
        /// 敵キャラ.
        /// </summary>
        public BattleOccurEnemy Enemies;

        /// <summary>
        /// スケジュールで落ちるアイテム
        /// </summary>
        public List<BattleDropItems> ScheduleItems;
        #endregion // 変数.
        

        /// <summary>コンストラクタ.</summary>
        public BattleSystemData()
        {
        }

        /// <summary>
        /// バージョンが正しいかどうか.
        /// </summary>
        /// <param name="version">新しいバージョン.</param>
        public bool VersionCheck(string version)
        {
			// Both conditions must hold: a null or empty Ver fails even when the argument is also
			// empty, and only an exact ordinal match passes; SubVer is not examined here.
			if (!string.IsNullOrEmpty(Ver) && Ver == version) { 
				return true;
			}
			return false;
        }
    }
    
    /// <summary>
    /// パーティ情報.
    /// </summary>
    [System.Serializable]
    public class BattleSystemDataForPL
    {
        /// <summary>
        /// One party member's battle parameter and its command list, stored side by side as an
        /// element of BattleSystemData.PLs.
        /// </summary>
        public CharacterBattleParam    Param;
        public BattleCommandData []    Cmds;
    }
}

/*
 * Holds one converted action script: the name, the access key that GetActionScript compares, the
 * link value taken from the tag's m_LinkKey, and the script entries in source order.
 */
using UnityEngine;

namespace Star
{
    public class RoomActionScriptDB
    {
        //==============================================================.
        // ワーク変数
        //==============================================================.
        public string m_Name;					// 識別登録名.
        public int m_AccessKey;					// 検索キー.
        public int m_LinkDir;					// リンク先.
        public IRoomScriptData[] m_Table;		// 抽出テーブル.

        public RoomActionScriptDB()
        {
        }
    }
}

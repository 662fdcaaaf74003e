/*
 * Carries a request to open a town UI, with the chosen build spot and selected object, which
 * GetBuildInfomation hands back through out parameters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    // メインのステートのみのコマンド
    public class TownComUI : IMainComCommand
    {
        public bool m_IsOpen;
        public eTownUICategory m_OpenUI;        // 開きたいUI
        public int m_BuildPoint;                // 選んだ建築可能地帯のblineno
        public ITownObjectHandler m_SelectHandle;  // 選んだオブジェクト
        public TownComUI(bool fopen)
        {
            m_IsOpen = fopen;
        }
        public void GetBuildInfomation(out int pbuildpoint, out long pbuildmngid, out int pbuildobjid)
        {
            pbuildpoint = m_BuildPoint;
            // m_SelectHandle must be set before this call, since both IDs are read from it.
            pbuildmngid = m_SelectHandle.GetManageID();
            pbuildobjid = m_SelectHandle.GetObjID();
        }
        public override int GetHashCode()
        {
            return 2;
        }
    }
}

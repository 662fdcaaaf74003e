/*
 * Base for per-update work held by IFldNetComManager: UpModule calls UpFunc on each module and
 * removes the module once UpFunc returns false.
 */
using UnityEngine;


namespace Star
{
    /// <summary>
    /// フィールド系で毎回処理したい時に使用する、
    /// 全部ここに入るわけじゃないまじで。
    /// </summary>
    public class IFldNetComModule
    {
        /// <summary>
        /// 終了を通答するデリゲート
        /// </summary>
        public delegate void CallBack(IFldNetComModule pmodule);
        
        protected IFldNetComManager m_NetMng;
        public IFldNetComModule.CallBack m_Callback;

        public IFldNetComModule(IFldNetComManager pmanager)
        {
            m_NetMng     = pmanager;
            m_Callback   = null;
        }

        public void EntryCallback(IFldNetComModule.CallBack pcallback)
        {
            m_Callback = pcallback;
        }

        /// <summary>
        /// The base version returns true, so a module that does not override it stays in the table.
        /// </summary>
        public virtual bool UpFunc()
        {
            return true;
        }
    }
}

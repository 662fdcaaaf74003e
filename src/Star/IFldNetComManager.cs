/*
 * Keeps a first-in, first-out queue of INetComHandle requests, with only the head started at a
 * time, and a list of IFldNetComModule objects updated on every call. SendCom appends a handle and
 * starts it when the queue was empty. UpCom drops the head once IsComEnd reports it done and
 * starts the next one. UpModule calls each module's UpFunc and removes those that return false.
 * AwakeCom must run before SendCom or AddModule, since it creates both tables and sets the static
 * Instance that DestroyCom clears.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// ネットワーク通信処理管理スクリプト(マネージャー）
    /// </summary>
    public class IFldNetComManager : MonoBehaviour
    {
        public static IFldNetComManager    Instance   = null;

        /// <summary>
        /// Slots 0 to m_ComNum-1 hold queued handles in send order; slot 0 is the one in flight.
        /// </summary>
        private INetComHandle[]         m_ComTable;

        protected int                   m_ComNum;
        private int                     m_ComMax;
        
        private IFldNetComModule[]      m_ModuleTable;
        protected int                   m_ModNum;
        private int                     m_ModMax;
        private bool                    m_OpenUI;               // コネクティング画面を開く

        
        public static void SetDebugMode(bool fset){ }
        
        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void AwakeCom()
        {
            Instance      = this;
            m_ComTable    = new INetComHandle[10];
            m_ComMax      = 10;

            m_ModuleTable = new IFldNetComModule[10];
            m_ModMax      = 10;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected void DestroyCom ( )
        {
            Instance      = null;
        }

        /// <summary>
        /// 通信処理１ｆＣ
        /// </summary>
        /// <returns></returns>
        protected bool UpCom()
        {
            if ( m_ComNum != 0 ) 
            {
                // Only the head is polled; the handles behind it have not been started yet.
                if ( m_ComTable [0].IsComEnd ())
                {
                    m_ComTable[0] = null;
                                                                                                    // そのまま入れ替えていく
                    for (int i=1; i<m_ComNum; i++)
                    {
                        m_ComTable[i-1] = m_ComTable[i];
                    }
                    m_ComNum--;
                    // Clears the vacated tail slot so the table keeps no reference past m_ComNum.
                    m_ComTable[m_ComNum] = null;

                    if ( m_ComNum != 0 )
                    {
                        // Starts the new head; CreateComParam resets its try count and sends it.
                        m_ComTable[0].CreateComParam();
                    }
                    else
                    {                                                                               // いなくなったから
                        // The icon closes only once the whole queue has drained, even if later
                        // handles were sent without fopenui.
                        if ( m_OpenUI )
                        {
                            GameSystem.Inst.ConnectingIcon.Close ();
                            m_OpenUI = false;
                        }
                    }
                }
            }

            return ( m_ComNum != 0 );
        }

        /// <summary>
        /// モジュールの更新
        /// </summary>
        /// <returns></returns>
        protected bool UpModule()
        {
            bool flag = false;
            int i, j;
            for (i=0; i<m_ModNum; i++)
            {
                if ( m_ModuleTable[i].UpFunc () == false )
                {
                    m_ModuleTable[i] = null;
                    flag = true;
                }
            }

            if ( flag == true )
            {
                // i advances only past a live entry, because after a shift slot i holds the next
                // entry, which may also be null. For example, [A, null, null, B] takes two shifts
                // to become [A, B] with m_ModNum 2.
                for (i=0; i<m_ModNum;)
                {
                    if ( m_ModuleTable[i] == null )
                    {
                        // 前に詰める
                        for (j=i+1; j<m_ModNum; j++)
                        {
                            m_ModuleTable[j-1] = m_ModuleTable[j];
                        }
                    
                        // 一匹いなくなった
                        m_ModNum--;
                        m_ModuleTable[m_ModNum] = null;
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            return ( m_ModNum != 0 );
        }
        
        /// <summary>
        /// 通信を行います
        /// </summary>
        public void SendCom(INetComHandle phandle ,INetComHandle.ResponseCallbak pcallback, bool fopenui = false )
        {
            // A full table grows by five slots, for example from ten to fifteen, and keeps the
            // queued order.
            if ( m_ComNum >= m_ComMax )
            {
                INetComHandle[] buf = new INetComHandle[m_ComMax + 5];
                for (int i=0; i<m_ComMax; i++)
                {
                    buf[i] = m_ComTable[i];
                }

                m_ComTable = null;
                m_ComTable = buf;
                m_ComMax   += 5;
            }

            phandle.SetCallback(pcallback);
            m_ComTable[m_ComNum] = phandle;
            // Only an empty queue starts the handle at once; otherwise UpCom starts it when it
            // reaches the head, and fopenui is then ignored.
            if ( m_ComNum == 0 )
            {
                phandle.CreateComParam();
                if ( fopenui )
                {
                    GameSystem.Inst.ConnectingIcon.Open ();
                    m_OpenUI = true;
                }
            }
            m_ComNum++;
        }
        
        /// <summary>
        /// モジュールを追加
        /// </summary>
        /// <param name="pmodule">追加するモジュール</param>
        public void AddModule(IFldNetComModule pmodule)
        {
            // Grows the table by five slots when full, in the same way SendCom does.
            if ( m_ModNum >= m_ModMax )
            {
                IFldNetComModule[]    buf = new IFldNetComModule[m_ModMax + 5];
                for (int i=0; i<m_ModMax; i++)
                {
                    buf[i] = m_ModuleTable[i];
                }

                m_ModuleTable = null;
                m_ModuleTable = buf;
                m_ModMax   += 5;
            }
            
            m_ModuleTable[m_ModNum] = pmodule;
            m_ModNum++;
        }
    }
}

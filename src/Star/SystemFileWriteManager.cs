/*
 * Writes byte arrays to files one at a time from a self-creating component on a DontDestroyOnLoad
 * object. EntryFileWrite queues a FileWriteInfo, and each frame Update advances the head entry's
 * steps: step 0 opens the file and starts an asynchronous write, step 1 waits for the write
 * callback to raise the step, and step 2 removes the entry. When the list empties, the component
 * clears Inst and destroys its object, so GetManager builds a new one next time.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 書き込みファイルを管理する処理
/// </summary>
namespace Star
{
    public class SystemFileWriteManager : MonoBehaviour
    {
        public class FileWriteInfo
        {
            public string m_Filename;
            public byte[] m_Data;
            public Byte m_Step;
            public FileStream m_File;

            public bool UpFunc()
            {
                bool fena = true;

                switch (m_Step)
                {
                    case 0:
                        try
                        {
                            // FileMode.Create overwrites an existing file, and the buffer size
                            // equals the data length. If opening fails, the error is logged and
                            // the step jumps to 2, so the entry is dropped.
                            m_File = new FileStream(m_Filename, FileMode.Create, FileAccess.Write, FileShare.Write, m_Data.Length, true);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                            m_Data = null;
                            m_Step = 2;
                            break;
                        }
                        if (m_File != null)
                        {
                            m_Step++;
                            // The step is raised to 1 before BeginWrite, so the callback's
                            // increment reaches 2 even if the write completes before BeginWrite
                            // returns.
                            m_File.BeginWrite(m_Data, 0, m_Data.Length, new AsyncCallback(CallbackWriteEnd), this);
                        }
                        break;
                    case 1:
                        //書き込み待ち
                        break;
                    case 2:
                        fena = false;
                        break;
                }

                return fena;
            }

            /// <summary>
            /// Runs when the asynchronous write completes. The file is closed in finally even if
            /// EndWrite throws, the exception is logged, and the step is advanced either way so
            /// Update removes the entry.
            /// </summary>
            void CallbackWriteEnd(System.IAsyncResult pres)
            {
                try
                {
                    try
                    {
                        m_File.EndWrite(pres);
                    }
                    finally
                    {
                        m_File.Close();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                m_File = null;
                m_Data = null;
                m_Step++;
            }
        }
        static public SystemFileWriteManager Inst;

        List<FileWriteInfo> m_List = new List<FileWriteInfo>();

        static public SystemFileWriteManager GetManager()
        {
            if (Inst == null)
            {
                GameObject fpobj = new GameObject("CashFileWrite");
                Inst = fpobj.AddComponent<SystemFileWriteManager>();
                GameObject.DontDestroyOnLoad(fpobj);
            }

            return Inst;
        }

        public void EntryFileWrite(string pfilename, byte[] pdata)
        {
            FileWriteInfo pset = new FileWriteInfo();

            pset.m_Filename = pfilename;
            pset.m_Data = pdata;

            m_List.Add(pset);
        }

        void Update()
        {
            // Only the head entry makes progress, so later files wait until the earlier write has
            // finished.
            FileWriteInfo pset = m_List[0];
            if (!pset.UpFunc())
            {
                m_List.RemoveAt(0);
            }

            if (m_List.Count == 0)
            {
                Inst = null;
                Destroy(gameObject);
            }
        }
    }
}

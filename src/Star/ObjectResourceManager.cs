/*
 * Keeps a reference-counted table of Galvitia resource handles keyed by file name plus ".muast",
 * so repeated requests for one file share a handle that is unloaded when the last holder releases
 * it. Alongside it run two queues of IObjectResourceHandle entries. One loads through Resources
 * one entry at a time and hands each result to SetUpResource in Update. The other creates Galvitia
 * handles when entries are registered, and Update polls its head until the handle is done,
 * retrying on error. The static entry points forward to the instance that Awake stores in Inst, so
 * a component must have been added and woken before they are called. Objects destroyed with the
 * unload flag are counted, and Update then runs one Resources.UnloadUnusedAssets pass at a time.
 */
using Galvitia;
using Galvitia.AssetBundles;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Star
{
    public class ObjectResourceManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared by OnDestroy and ReleaseCheck; ObjectDestroy and ReleaseCheck
        /// test it for null, while the other static methods that use it assume it is set.
        /// </summary>
        static ObjectResourceManager Inst;

        /// <summary>
        /// Slot table for the Resources-loaded queue; a null slot is free, the slot number returned
        /// by EntryResource indexes it, and it grows by five when full.
        /// </summary>
        IObjectResourceHandle[] m_ResTable;     //リソースのキャッシュテーブル
        int m_ResMax;           //キャッシュ数
        /// <summary>
        /// FIFO of slot numbers into m_ResTable, valid up to m_WaitResNum; index 0 is the entry
        /// currently being loaded.
        /// </summary>
        int[] m_WaitResTable;   //ロードを待つデータのキャッシュテーブル
        int m_WaitResNum;       //今何本ロード待ちがあるのか
        int m_WaitResMax;       //ロード待ちのキャッシュ数
        /// <summary>
        /// 0 means idle, 1 means a loader coroutine is running for the head entry, and 2 means the
        /// load finished and Update must hand the object over.
        /// </summary>
        byte m_ResUp;           //ファイル読み込み待ち

        /// <summary>
        /// Slot table for the handle-backed queue. AllResourceRelease sets it to null with
        /// m_ResMngMax zero, and the next EntryResManager then rebuilds it with five slots.
        /// </summary>
        IObjectResourceHandle[] m_ResMngTable;   //ロードを待つデータのキャッシュテーブル
        int m_ResMngMax;                         //ロード待ちのキャッシュ数

        /// <summary>
        /// FIFO of slot numbers into m_ResMngTable; only the head is polled by Update.
        /// </summary>
        int[] m_WaitResMngTable;  //ロードを待つデータのキャッシュテーブル
        int m_WaitResMngNum;      //今何本ロード待ちがあるのか
        int m_WaitResMngMax;      //ロード待ちのキャッシュ数

        /// <summary>
        /// Count of ObjectDestroy calls with the unload flag since the last sweep; only whether it
        /// is nonzero matters.
        /// </summary>
        int m_ResourceRefresh;//呼び出したオブジェクト数

        /// <summary>
        /// True while UnloadObjectCash runs, so only one sweep runs at a time; destroys made during
        /// a sweep stay counted and start another sweep after it ends.
        /// </summary>
        bool m_UncashPlay;

        //-----------------------------------------------------------------------//
        List<GalvitiaHandleRefState> m_GalvitiaHandleTable;

        /// <summary>
        /// One entry per distinct ".muast" name; m_RefCnt counts holders, and a preloaded entry
        /// starts at zero.
        /// </summary>
        public class GalvitiaHandleRefState
        {
            public int m_RefCnt;    //参照数
            public int m_Step;
            public string m_Name;
            public GalvitiaResource.Handler m_Handle;
        }
        //-----------------------------------------------------------------------//

        //--------------------------------------------------------------------------------------//
        /// <summary>
        /// メージリソースハンドルの作成リストチェックしてあれば回数加算してなければ新規作成して加算して返す
        /// </summary>
        public static GalvitiaResource.Handler CreateHandle(string pfilename)
        {
            // The suffix is part of the lookup key, so every name stored in the table carries it.
            string fchkname = pfilename + ".muast";
            GalvitiaResource.Handler phandle = null;

            // A hit raises the count inside ChkReshandleRefCnt, so each CreateHandle must be
            // balanced by one ReleaseHandle; two creates for the same name give a count of 2, the
            // first release leaves 1, and the second unloads.
            phandle = Inst.ChkReshandleRefCnt(fchkname);
            if (phandle == null)
            {
                phandle = GalvitiaResourceManager.LoadHandler(fchkname, GalvitiaResource.Option.ResourceKeep);
                // A new entry starts at the count passed, here one.
                Inst.AddReshandleRefCnt(phandle, fchkname, 1);
            }
            
            return phandle;
        }

        /// <summary>
        /// メージリソースハンドルの作成リストチェックしてあれば回数加算してなければ新規作成して加算して返す
        /// </summary>
        public static GalvitiaResource.Handler CreateHandle(string pfilename, Action<GalvitiaResource.Handler> pcallback)
        {
            string fchkname = pfilename + ".muast";
            GalvitiaResource.Handler phandle = null;

            phandle = Inst.ChkReshandleRefCnt(fchkname);
            if (phandle == null)
            {
                // For a new handle the callback goes to LoadHandler rather than to this class.
                phandle = GalvitiaResourceManager.LoadHandler(fchkname, pcallback, GalvitiaResource.Option.ResourceKeep);
                Inst.AddReshandleRefCnt(phandle, fchkname, 1);
            }
            else
            {
                // For a cached handle that has finished loading the callback fires at once and
                // synchronously, before this method returns; otherwise it fires once loading is done.
                if (phandle.IsDone && !phandle.IsError)
                {
                    pcallback(phandle);
                }
                else
                {
                    // WaitHandleCallback checks once per frame, and a handle in error keeps it
                    // waiting until a retry succeeds.
                    Inst.StartCoroutine(Inst.WaitHandleCallback(phandle, pcallback));
                }
            }
            return phandle;
        }

        /// <summary>
        /// プリリロード
        /// </summary>
        public static void PreloadHandle(string pfilename)
        {
            string fchkname = pfilename + ".muast";
            GalvitiaResource.Handler phandle = null;

            // If the name is already listed, the lookup still raises its count, so preloading a
            // cached name adds a reference that needs a release.
            phandle = Inst.ChkReshandleRefCnt(fchkname);
            if (phandle == null)
            {
                // With a count of zero, the first CreateHandle for this name finds the entry,
                // raises it to one and returns this preloaded handle instead of making a
                // ResourceKeep one.
                phandle = GalvitiaResourceManager.LoadHandler(fchkname, GalvitiaResource.Option.DownloadOnly);
                //プリロードなので参照カウントは加算しない
                Inst.AddReshandleRefCnt(phandle, fchkname, 0);
            }
        }

        /// <summary>
        /// エラー処置してリトライ
        /// </summary>
        public static void RetryHandle(GalvitiaResource.Handler phandle)
        {
            // The manager-wide error is cleared before the same handle is retried; Update does the
            // same two steps for the queue head.
            GalvitiaResourceManager.ClearError();
            GalvitiaResourceManager.RetryHandler(phandle);
        }

        public static void ReleaseHandle(GalvitiaResource.Handler phandle)
        {
            // Matches by resourceName; the result, true when something was unloaded, is dropped.
            Inst.CheckReshandleRefCnt(phandle);
        }

        /// <summary>
        /// リソースがからのプレハブをつくったものを消す時に利用してください
        /// </summary>
        public static void ObjectDestroy(GameObject pobj, bool funloader = false)
        {
            GameObject.Destroy(pobj);

            // Raising the count makes the next Update start an UnloadUnusedAssets sweep, which can
            // free what the destroyed object referenced.
            if (funloader && Inst != null)
            {
                Inst.m_ResourceRefresh++;
            }
        }

        //--------------------------------------------------------------------------------------//
        private GalvitiaResource.Handler ChkReshandleRefCnt(string presname)
        {
            // Linear search by exact name in which the first match wins and its count is raised as
            // a side effect; a miss returns null and changes nothing.
            int iCnt;
            int iNum = m_GalvitiaHandleTable.Count;
            for ( iCnt = 0; iCnt < iNum; iCnt++)
            {
                if (m_GalvitiaHandleTable[iCnt].m_Name == presname)
                {
                    m_GalvitiaHandleTable[iCnt].m_RefCnt++;

                    return m_GalvitiaHandleTable[iCnt].m_Handle;
                }
            }

            return null;
        }

        /// <summary>
        /// リファレンスカウント加算テーブル
        /// </summary>
        private void AddReshandleRefCnt(GalvitiaResource.Handler phandle, string fchkname, int fstep)
        {
            // Does nothing when the name is already listed, so the handle passed is then not
            // stored; the shown callers call it only after a lookup miss.
            int iCnt = 0, iNum;
            bool fset = false;
            iNum = m_GalvitiaHandleTable.Count;
            for (iCnt = 0; iCnt < iNum; iCnt++)
            {
                if (m_GalvitiaHandleTable[iCnt].m_Name == fchkname)
                {
                    fset = true;
                    break;
                }
            }
            if (!fset)
            {
                GalvitiaHandleRefState pset = new GalvitiaHandleRefState();
                pset.m_RefCnt = fstep;
                pset.m_Handle = phandle;
                pset.m_Name = fchkname;
                m_GalvitiaHandleTable.Add(pset);
            }
        }

        /// <summary>
        /// リファレンスカウント減算テーブル
        /// </summary>
        private bool CheckReshandleRefCnt(GalvitiaResource.Handler phandle)
        {
            // Searches the name table first. At a count of zero or below it unloads the handle and
            // removes the entry, and the break right after RemoveAt keeps the loop off shifted
            // indices.
            int iCnt;
            int iNum = 0;
            bool freturn = false;
            bool fsch = false;

            iNum = m_GalvitiaHandleTable.Count;

            for (iCnt = 0; iCnt < iNum; iCnt++)
            {
                // Compares resourceName rather than the stored ".muast" key, so a handle is found
                // through its own name.
                if (m_GalvitiaHandleTable[iCnt].m_Handle.resourceName == phandle.resourceName)
                {
                    fsch = true;
                    m_GalvitiaHandleTable[iCnt].m_RefCnt--;

                    if (m_GalvitiaHandleTable[iCnt].m_RefCnt <= 0)
                    {
                        //あればunload
                        m_GalvitiaHandleTable[iCnt].m_Handle = null;

                        GalvitiaResourceManager.UnloadHandler(phandle);

                        //テーブルから要素を削除する
                        m_GalvitiaHandleTable.RemoveAt(iCnt);

                        freturn = true;
                    }
                    break;
                }

            }

            // Reached only when the name table had no match. A handle created by EntryResManager
            // is unloaded on its first release, and its slot is freed.
            if (!fsch && m_ResMngTable != null)
            {
                for (iCnt = 0; iCnt < m_ResMngMax; iCnt++)
                {
                    if (m_ResMngTable[iCnt] != null && m_ResMngTable[iCnt].m_Handle == phandle)
                    {
                        GalvitiaResourceManager.UnloadHandler(m_ResMngTable[iCnt].m_Handle);

                        m_ResMngTable[iCnt] = null;
                        int fw;
                        int fq = 0;
                        // Compacts the wait queue in order and drops every entry that points at
                        // the freed slot; a queue of [3,1,3,4] with slot 3 freed becomes [1,4]
                        // with a count of 2.
                        for (fw = 0; fw < m_WaitResMngNum; fw++)
                        {
                            if (m_WaitResMngTable[fw] != iCnt)
                            {
                                m_WaitResMngTable[fq] = m_WaitResMngTable[fw];
                                fq++;
                            }
                        }
                        m_WaitResMngNum = fq;
                        //あればunload
                        freturn = true;
                        break;
                    }
                }
            }
            return freturn;
        }
        /// <summary>
        /// リソースのランダムロード中かチェック
        /// </summary>
        public static bool IsLoading()
        {
            // True while either queue holds an entry; handles in the name-keyed table do not
            // count.
            if (Inst.m_WaitResNum != 0 || Inst.m_WaitResMngNum != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// リソースのランダムロードをGameobjectに登録
        /// </summary>
        public static void SetUpManager(GameObject ptarget)
        {
            // Galvitia managers are added only when none exists, but an ObjectResourceManager is
            // added on every call, and its Awake sets Inst when the target is active.
            if (GalvitiaResourceManager.Instance == null)
            {
                //MEIGEの機能を利用するためのアタッチ
                ptarget.AddComponent<AssetBundleManager>();
                ptarget.AddComponent<GalvitiaResourceManager>();
            }

            ptarget.AddComponent<ObjectResourceManager>();
        }

        public static void ReleaseCheck()
        {
            if (GalvitiaResourceManager.Instance != null)
            {
                if (Inst != null)
                {
                    Inst.AllResourceRelease();
                }
            }
            // Inst is cleared even when nothing was released.
            Inst = null;
        }

        /// <summary>
        /// Sets the starting sizes: ten resource slots and five entries for each of the other
        /// tables, each growing by five when it fills.
        /// </summary>
        void Awake()
        {
            ObjectResourceManager.Inst = this;

            m_GalvitiaHandleTable = new List<GalvitiaHandleRefState>();

            m_ResTable = new IObjectResourceHandle[10];
            m_ResMax = 10;

            m_WaitResTable = new int[5];
            m_WaitResMax = 5;
            m_WaitResNum = 0;

            m_ResMngTable = new IObjectResourceHandle[5];
            m_ResMngMax = 5;

            m_WaitResMngTable = new int[5];
            m_WaitResMngMax = 5;
            m_WaitResMngNum = 0;
        }

        public void Update()
        {
            //処理を超えているかチェック

            if (m_ResUp != 0)
            {
                // The head's load has finished: its object is handed to SetUpResource and the
                // queue shifts left; a queue of [4,7] sets up slot 4, leaves [7] and starts the
                // loader on slot 7 with m_ResUp back at 1.
                if (m_ResUp >= 2)
                {
                    int fid;
                    int fcnt;

                    fid = m_WaitResTable[0];
                    m_ResTable[fid].SetUpResource(m_ResTable[fid].Obj);
                    m_ResUp = 0;
                    //リストから削除    
                    for (fcnt = 1; fcnt < m_WaitResNum; fcnt++)
                    {
                        m_WaitResTable[fcnt - 1] = m_WaitResTable[fcnt];
                    }
                    m_WaitResNum--;

                    if (m_WaitResNum != 0)
                    {
                        m_ResUp = 1;
                        StartCoroutine(ResourceLoader(m_ResTable[m_WaitResTable[0]]));
                    }
                }
            }

            // Only the head is polled, so at most one entry finishes per frame and a later entry
            // that is ready waits; an errored head is retried in place and stays at the head.
            if (m_WaitResMngNum != 0)
            {
                int fid = m_WaitResMngTable[0];

                //ランダムロードの場合
                if (m_ResMngTable[fid].m_Handle.IsDone)
                {
                    if (m_ResMngTable[fid].m_Handle.IsError)
                    {
                        GalvitiaResourceManager.ClearError();
                        GalvitiaResourceManager.RetryHandler(m_ResMngTable[fid].m_Handle);
                    }
                    else
                    {
                        int fcnt;

                        // Reads the loaded asset from the handle before SetUpResource, because
                        // this queue's loading is done by the handle rather than by a coroutine
                        // here.
                        m_ResMngTable[fid].Obj = m_ResMngTable[fid].m_Handle.GetAsset<UnityEngine.Object>();

                        m_ResMngTable[fid].SetUpResource(m_ResMngTable[fid].Obj);
                        m_ResMngTable[fid].m_ReadWait = false;
                        m_ResMngTable[fid].m_Active = true;

                        //リストから削除    
                        for (fcnt = 1; fcnt < m_WaitResMngNum; fcnt++)
                        {
                            m_WaitResMngTable[fcnt - 1] = m_WaitResMngTable[fcnt];
                        }
                        m_WaitResMngNum--;
                    }
                }
            }

            if (m_ResourceRefresh != 0)
            {
                // The counter is reset only when a sweep can start, so destroys during a running
                // sweep are kept for the next one.
                if (m_UncashPlay == false)
                {
                    m_ResourceRefresh = 0;
                    m_UncashPlay = true;
                    StartCoroutine(UnloadObjectCash());
                }
            }
        }

        IEnumerator UnloadObjectCash()
        {
            // Yielding the AsyncOperation waits until the unload completes before another sweep is
            // allowed.
            yield return Resources.UnloadUnusedAssets();
            m_UncashPlay = false;
        }

        private IEnumerator WaitHandleCallback(GalvitiaResource.Handler phandle, Action<GalvitiaResource.Handler> pcallback)
        {
            // Keeps waiting while the handle is not done or is in error, so the callback only ever
            // sees a handle that finished cleanly.
            while (!phandle.IsDone || phandle.IsError)
            {
                yield return null;
            }
            pcallback(phandle);
        }

        /// <summary>
        /// シーン切り替え時にリソースを開放する処理
        /// </summary>
        void AllResourceRelease()
        {
            // Releases only the handle-backed queue; the name-keyed table and the Resources queue
            // are left as they are.
            if (m_ResMngTable != null)
            {
                for (int iCnt = 0; iCnt < m_ResMngMax; iCnt++)
                {
                    if (m_ResMngTable[iCnt] != null)
                    {
                        if (m_ResMngTable[iCnt].m_Handle != null)
                        {
                            GalvitiaResourceManager.UnloadHandler(m_ResMngTable[iCnt].m_Handle);
                            m_ResMngTable[iCnt].m_Handle = null;
                        }
                    }
                }
                m_ResMngTable = null;
                m_ResMngMax = 0;
                m_WaitResMngNum = 0;
            }
        }

        void OnDestroy()
        {
            // Handles are unloaded only while the Galvitia manager still exists; the table and
            // Inst are cleared either way.
            if (GalvitiaResourceManager.Instance != null)
            {
                AllResourceRelease();
            }
            
            m_ResMngTable = null;

            Inst = null;
        }

        public static void EntryResMngQue(IObjectResourceHandle pque, string pfilename, string pext)
        {
            int fno;
            // The UID is the CRC32 of name plus extension, so the same string always yields the
            // same UID; it is stored before registration.
            uint fuid = CRC32.Calc(pfilename + pext);
            pque.m_UID = fuid;

            // Registration already creates the Galvitia handle, so loading starts here and
            // LoadQueMngCheck only appends the slot for Update to poll.
            fno = Inst.EntryResManager(pque, pfilename, pext);
            Inst.LoadQueMngCheck(fno, true);
        }

        public static void EntryResQue(IObjectResourceHandle pque, string pfilename, string pext)
        {
            int fno;

            uint fuid = CRC32.Calc(pfilename + pext);
            pque.m_UID = fuid;

            // Registered with m_Web false; loading begins only through LoadQueCheck.
            fno = Inst.EntryResource(pque, pfilename, pext, false);

            Inst.LoadQueCheck(fno);
        }

        /// <summary>
        /// リソースマネージャーに登録
        /// </summary>
        int EntryResource(IObjectResourceHandle phandle, string filepath, string fileext, bool fweb)
        {
            // Takes the first free slot, or else grows the table by five and uses the first new
            // slot; with all 10 slots full the table becomes 15 and slot 10 is used. The file name
            // is lowercased here.
            int fno;
            int fset = -1;

            for (fno = 0; fno < m_ResMax; fno++)
            {
                if (m_ResTable[fno] == null)
                {
                    fset = fno;
                    break;
                }
            }
            if (fset < 0)
            {
                IObjectResourceHandle[] fcash = new IObjectResourceHandle[m_ResMax + 5];

                for (fno = 0; fno < m_ResMax; fno++)
                {
                    fcash[fno] = m_ResTable[fno];	
                }
                m_ResTable = null;
                m_ResTable = fcash;
                fset = m_ResMax;
                m_ResMax += 5;
            }

            m_ResTable[fset] = phandle;
            m_ResTable[fset].m_FileName = (filepath.ToLower());
            m_ResTable[fset].m_FileExt = (fileext);

            m_ResTable[fset].m_Web = fweb;

            return fset;
        }

        void LoadQueCheck(int fresno)
        {
            // Entries that are already active or waiting are skipped. When idle the load starts at
            // once; otherwise the slot is appended and the table grows by five when full.
            if (!m_ResTable[fresno].m_Active && !m_ResTable[fresno].m_ReadWait)
            {
                if (m_ResUp == 0)
                {
                    m_ResUp = 1;
                    m_ResTable[fresno].m_ReadWait = true;

                    // With m_ResUp at zero the queue is empty, because Update resets it to 1
                    // whenever entries remain, so this slot lands at index 0, which Update treats
                    // as the one loading.
                    m_WaitResTable[m_WaitResNum] = fresno;
                    m_WaitResNum++;
                    StartCoroutine(ResourceLoader(m_ResTable[fresno]));
                }
                else
                {
                    if (m_WaitResNum >= m_WaitResMax)
                    {
                        int fno;
                        int[] fcash = new int[m_WaitResMax + 5];

                        for (fno = 0; fno < m_WaitResMax; fno++)
                        {
                            fcash[fno] = m_WaitResTable[fno];	
                        }
                        m_WaitResTable = null;
                        m_WaitResTable = fcash;
                        m_WaitResMax += 5;
                    }
                    m_WaitResTable[m_WaitResNum] = fresno;
                    m_WaitResNum++;
                }
            }
        }

        /// <summary>
        /// リソースマネージャーに登録
        /// </summary>
        int EntryResManager(IObjectResourceHandle phandle, string filepath, string fileext)
        {
            // Same slot search and growth as EntryResource, but the name is kept as given, m_Web
            // is forced true, and a Galvitia handle is created at once with ".muast" appended.
            int fno;
            int fset = -1;

            for (fno = 0; fno < m_ResMngMax; fno++)
            {
                if (m_ResMngTable[fno] == null)
                {
                    fset = fno;
                    break;
                }
            }
            if (fset < 0)
            {
                IObjectResourceHandle[] fcash = new IObjectResourceHandle[m_ResMngMax + 5];

                for (fno = 0; fno < m_ResMngMax; fno++)
                {
                    fcash[fno] = m_ResMngTable[fno];
                }
                m_ResMngTable = null;
                m_ResMngTable = fcash;
                fset = m_ResMngMax;
                m_ResMngMax += 5;
            }

            m_ResMngTable[fset] = phandle;
            m_ResMngTable[fset].m_FileName = filepath;
            m_ResMngTable[fset].m_FileExt = fileext;
            m_ResMngTable[fset].m_Web = true;

            //--------------------------------------------------------------//
            //ハンドル作成

            //クライアントモード作成
            m_ResMngTable[fset].m_Handle = GalvitiaResourceManager.LoadHandler(filepath + ".muast", GalvitiaResource.Option.ResourceKeep);

            return fset;
        }

        void LoadQueMngCheck(int fresno, bool fwww=false)
        {
            // Grows the wait table by five when full, then appends the slot number.
            if (m_WaitResMngNum >= m_WaitResMngMax)
            {
                int fno;
                int[] fcash = new int[m_WaitResMngMax + 5];

                for (fno = 0; fno < m_WaitResMngMax; fno++)
                {
                    fcash[fno] = m_WaitResMngTable[fno];
                }
                m_WaitResMngTable = null;
                m_WaitResMngTable = fcash;
                m_WaitResMngMax += 5;
            }
            m_WaitResMngTable[m_WaitResMngNum] = fresno;
            m_WaitResMngNum++;
        }

        /// <summary>
        /// 参照数を減らす
        /// </summary>
        void ReleaseRes(IObjectResourceHandle phandle)
        {
            // The slot comes from the entry's m_MappingNo. Each call lowers m_UseNum by one, and
            // at zero or below the entry is released and unused assets are swept.
            int fno = phandle.m_MappingNo;

            if (m_ResTable[fno] != null)
            {
                m_ResTable[fno].m_UseNum -= 1;

                if (m_ResTable[fno].m_UseNum <= 0)
                {
                    m_ResTable[fno].Release();

                    Resources.UnloadUnusedAssets();
                }
            }
        }

        public static string GetPlatformAssetPath()
        {

            string fpath;
            // Without an AssetBundleManager a fixed base path is returned; otherwise it is the
            // manager's download URL followed by the platform name.
            if (AssetBundleManager.Instance == null)
            {
                fpath = "http://asset-dev.example/sample/";
            }
            else
            {
                fpath = AssetBundleManager.BaseDownloadingURL;
                fpath += Galvitia.AssetBundles.Utility.GetPlatformName();
            }

            return fpath;
        }

        public static string GetPlatformExt()
        {
            string fext = ".unity3d";
            return fext;
        }

        IEnumerator ResourceLoader(IObjectResourceHandle pstate)
        {
            // Loads by the lowercased name stored at registration and polls each frame; setting
            // m_ResUp to 2 is the signal Update waits for.
            ResourceRequest resReq = Resources.LoadAsync(pstate.m_FileName);

            while (!resReq.isDone)
            {
                yield return 0;
            }

            pstate.Obj = resReq.asset;

            pstate.m_ReadWait = false;
            pstate.m_Active = true;
            m_ResUp = 2;
        }

        IEnumerator ResABWWWLoader(IObjectResourceHandle pstate)
        {
            WWW fhandle = null;
            string fpath = GetPlatformAssetPath();
            string fext = GetPlatformExt();

            // Cache-or-download with version 0. m_ResUp is set to 2 whether or not the download
            // succeeded, so Update advances the queue either way.
            using (fhandle = WWW.LoadFromCacheOrDownload(fpath + pstate.m_FileName + fext, 0))
            {
                yield return fhandle;
                if (string.IsNullOrEmpty(fhandle.error))
                {
                    var fasset = fhandle.assetBundle;

                    var prequest = fasset.LoadAllAssetsAsync(typeof(UnityEngine.Object));

                    yield return prequest;
                    pstate.Obj = prequest.asset;

                    pstate.m_ReadWait = false;
                    pstate.m_Active = true;

                    // Unload(false) frees the bundle but keeps the objects already loaded from it,
                    // so Obj stays usable.
                    fasset.Unload(false);
                }
                fhandle.Dispose();
            }
            m_ResUp = 2;
        }

        /// <summary>
        /// WWWでデータのダウンロードを行う
        /// </summary>
        IEnumerator ResourceWWWLoader(IObjectResourceHandle pstate)
        {
            WWW fhandle = null;
            string fpath = GetPlatformAssetPath();
            // Uses the entry's own extension rather than GetPlatformExt, downloads the raw bytes
            // and builds the bundle from memory.
            using (fhandle = new WWW(fpath + pstate.m_FileName + pstate.m_FileExt))
            {
                yield return fhandle;
                if (string.IsNullOrEmpty(fhandle.error))
                {
                    var pcreatereq = AssetBundle.LoadFromMemoryAsync(fhandle.bytes);

                    while (!pcreatereq.isDone)
                    {
                        yield return 0;
                    }

                    var fasset = pcreatereq.assetBundle;

                    var prequest = fasset.LoadAllAssetsAsync(typeof(UnityEngine.Object));

                    yield return prequest;
                    pstate.Obj = prequest.asset;

                    pstate.m_ReadWait = false;
                    pstate.m_Active = true;

                    fasset.Unload(false);
                }
                fhandle.Dispose();
            }
            m_ResUp = 2;
        }

    }
}

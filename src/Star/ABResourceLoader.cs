/*
 * Loads resources by path through GalvitiaResourceManager, counting references and capping how
 * many loads run at once. Each handler sits in one of three path-keyed dictionaries and moves from
 * reserve to loading to loaded as Update runs each frame. Load and the Unload overloads only
 * adjust reference counts or queue work, while Update does the actual starting, completing and
 * destroying. A handler whose count drops to zero is destroyed in a later Update unless its path
 * is on the ignore list. UnloadAll only sets a flag; the teardown runs at the end of the next
 * Update, and Load refuses requests until then.
 */
using System.Collections.Generic;
using Galvitia;

namespace Star
{
    public class ABResourceLoader
    {
        /// <summary>
        /// Upper bound on entries in m_LoadingResources; Update stops promoting reserved paths once
        /// it is reached.
        /// </summary>
        private int m_SimultaneouslyNum = 32;

        //--------------------------

        // ロード中
        private Dictionary<string, ABResourceObjectHandler> m_LoadingResources = null;

        // ロード完了
        private Dictionary<string, ABResourceObjectHandler> m_LoadedResources = null;

        // 予約待ち
        private Dictionary<string, ABResourceObjectHandler> m_ReserveResources = null;

        //--------------------------
        // 全てアンロード中フラグ
        private bool m_UnloadAllFlg = false;

        // アンロード除外対象のパスリスト参照のアンロード処理を行うかどうか
        private bool m_IsUnloadIgnoreUnloadPathListOnUnloadAll = false;

        // アンロード除外対象のパスリスト
        private List<string> m_IgnoreUnloadPathList = null;

        // Update中の一時リスト
        private List<string> m_RemoveKeys = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="simultaneouslyNum">最大同時ロード数(0以下の場合は既定値を使用)</param>
        public ABResourceLoader(int simultaneouslyNum = -1)
        {
            // Zero or a negative value keeps the default of 32; e.g. new ABResourceLoader(4) lets
            // at most four loads run at once.
            if (simultaneouslyNum > 0)
            {
                m_SimultaneouslyNum = simultaneouslyNum;
            }

            m_LoadingResources = new Dictionary<string, ABResourceObjectHandler>();
            m_LoadedResources = new Dictionary<string, ABResourceObjectHandler>();
            m_ReserveResources = new Dictionary<string, ABResourceObjectHandler>();

            // Scratch list reused by every phase of Update; keys are collected here and removed
            // after each foreach, because a Dictionary cannot be modified while it is being
            // enumerated.
            m_RemoveKeys = new List<string>();
        }


        // Update
        public void Update()
        {
            // 予約キュー
            if (m_ReserveResources.Count > 0)
            {
                m_RemoveKeys.Clear();

                // Promotes reserved paths in the dictionary's enumeration order until the loading
                // set is full; e.g. with a cap of 4 and 10 reserved paths, four start now and six
                // wait for later frames as loads finish.
                foreach (string path in m_ReserveResources.Keys)
                {
                    if (m_LoadingResources.Count >= m_SimultaneouslyNum)
                    {
                        break;
                    }

                    ABResourceObjectHandler hndl = m_ReserveResources[path];
                    // The real load starts only here; the handler created by Load was built with a
                    // null inner handle.
                    hndl.Hndl = GalvitiaResourceManager.LoadHandler(path, hndl.Options);
                    m_LoadingResources.Add(hndl.Path, hndl);
                    m_RemoveKeys.Add(path);
                }

                for (int i = 0; i < m_RemoveKeys.Count; i++)
                {
                    m_ReserveResources.Remove(m_RemoveKeys[i]);
                }
            }

            // ロード中のキュー
            if (m_LoadingResources.Count > 0)
            {
                m_RemoveKeys.Clear();

                // Runs right after promotion, so a load started this frame is already polled once
                // in the same Update.
                foreach (string path in m_LoadingResources.Keys)
                {
                    ABResourceObjectHandler hndl = m_LoadingResources[path];

                    // A handler stays in the loading set until its Update reports true; one that
                    // reports an error is left in place, so IsError and IsLoading keep returning
                    // true.
                    if (hndl.Update())
                    {
                        m_LoadedResources.Add(path, hndl);
                        m_RemoveKeys.Add(path);
                    }
                    else if (hndl.IsError())
                    {
                    }
                }

                for (int i = 0; i < m_RemoveKeys.Count; i++)
                {
                    m_LoadingResources.Remove(m_RemoveKeys[i]);
                }
            }

            // ロード完了のキュー
            if (m_LoadedResources.Count > 0)
            {
                m_RemoveKeys.Clear();

                // Handlers that finished this frame are checked here too, so a resource whose
                // references were all released during loading is destroyed in the same Update it
                // completes.
                foreach (string path in m_LoadedResources.Keys)
                {
                    ABResourceObjectHandler hndl = m_LoadedResources[path];

                    // Refcountが0になったらアンロード
                    if (hndl.RefCount <= 0)
                    {
                        // Paths on the ignore list stay loaded at zero references and are
                        // rechecked every frame.
                        if (IsContainsIgnorePathList(hndl.Path))
                        {
                            continue;
                        }

                        hndl.Destroy();
                        m_RemoveKeys.Add(path);

                    }
                }

                for (int i = 0; i < m_RemoveKeys.Count; i++)
                {
                    m_LoadedResources.Remove(m_RemoveKeys[i]);
                }
            }

            //------------------------
            // 全削除
            //------------------------
            if (m_UnloadAllFlg)
            {
                m_RemoveKeys.Clear();

                // Loaded entries are destroyed whatever their reference count; the ignore list is
                // honored unless UnloadAll was called with true.
                foreach (string path in m_LoadedResources.Keys)
                {
                    if (!m_IsUnloadIgnoreUnloadPathListOnUnloadAll
                    && IsContainsIgnorePathList(path))
                    {
                        continue;
                    }

                    m_LoadedResources[path].Destroy();
                    m_RemoveKeys.Add(path);
                }

                for (int i = 0; i < m_RemoveKeys.Count; i++)
                {
                    m_LoadedResources.Remove(m_RemoveKeys[i]);
                }

                // ロード中・予約中のものも破棄してしまう。
                foreach (ABResourceObjectHandler loadingHndl in m_LoadingResources.Values)
                {
                    loadingHndl.Destroy();
                }
                m_LoadingResources.Clear();
                m_ReserveResources.Clear();

                // Clearing both flags is what makes IsCompleteUnloadAll return true and lets Load
                // accept requests again.
                m_UnloadAllFlg = false;
                m_IsUnloadIgnoreUnloadPathListOnUnloadAll = false;
            }
        }

        public bool IsLoading()
        {
            // True while anything is queued or in flight, including failed loads that remain in
            // the loading set.
            return (m_LoadingResources.Count > 0)
                || (m_ReserveResources.Count > 0);
        }

        public bool IsExistLoadedObj()
        {
            return m_LoadedResources.Count > 0;
        }

        public bool IsError()
        {
            // Only the loading set is scanned, which is where Update keeps handlers that have not
            // reported completion.
            foreach (string key in m_LoadingResources.Keys)
            {
                // ロード失敗
                if (m_LoadingResources[key].IsError())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// ロード開始
        /// </summary>
        /// <param name="path"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public ABResourceObjectHandler Load(string path, params GalvitiaResource.Option[] options)
        {
            // Requests made while an unload-all is pending get null instead of a handler, so
            // callers must check for null.
            if (m_UnloadAllFlg)
            {
                return null;
            }

            ABResourceObjectHandler hndl = null;

            // ロード済み
            if (m_LoadedResources.TryGetValue(path, out hndl))
            {
                hndl.AddRef();
                return hndl;
            }

            // ロード中
            if (m_LoadingResources.TryGetValue(path, out hndl))
            {
                hndl.AddRef();
                return hndl;
            }

            // 予約中
            if (m_ReserveResources.TryGetValue(path, out hndl))
            {
                hndl.AddRef();
                return hndl;
            }

            // New handlers enter the reserve queue; the load itself starts in a later Update once
            // there is room.
            hndl = new ABResourceObjectHandler(null, path, options);

            m_ReserveResources.Add(path, hndl);

            return hndl;
        }

        /// <summary>
        /// アンロード開始
        /// </summary>
        /// <param name="unloadHndl"></param>
        public void Unload(ABResourceObjectHandler unloadHndl)
        {
            if (unloadHndl == null)
            {
                return;
            }

            ABResourceObjectHandler hndl = null;

            // どの処理中であるかにかかわらず、参照しているリソース
            if (!m_LoadedResources.TryGetValue(unloadHndl.Path, out hndl)
                && !m_LoadingResources.TryGetValue(unloadHndl.Path, out hndl)
                && !m_ReserveResources.TryGetValue(unloadHndl.Path, out hndl))
            {
                return;
            }

            // Only the instance the loader currently holds for that path loses a reference; a
            // stale handler from a path that was destroyed and later loaded again is ignored.
            if (hndl == unloadHndl)
            {
                hndl.RemoveRef();
            }
        }

        /// <summary>
        /// アンロード開始
        /// Loadのパスと同じパスを指定する
        /// </summary>
        /// <param name="path"></param>
        public void Unload(string path)
        {
            ABResourceObjectHandler hndl = null;

            // どの処理中であるかにかかわらず、参照しているリソース
            if (!m_LoadedResources.TryGetValue(path, out hndl)
                && !m_LoadingResources.TryGetValue(path, out hndl)
                && !m_ReserveResources.TryGetValue(path, out hndl))
            {
                return;
            }

            // Unlike the handler overload, this drops a reference from whichever handler currently
            // holds the path.
            hndl.RemoveRef();
        }

        /// <summary>
        /// 全アンロード処理開始
        /// </summary>
        public void UnloadAll(bool isUnloadIgnoreUnloadPathListOnUnloadAll = false)
        {
            // Teardown is deferred to the next Update; poll IsCompleteUnloadAll to know when it
            // has run.
            m_UnloadAllFlg = true;
            m_IsUnloadIgnoreUnloadPathListOnUnloadAll = isUnloadIgnoreUnloadPathListOnUnloadAll;
        }

        public bool IsCompleteUnloadAll()
        {
            return !m_UnloadAllFlg;
        }

        /// <summary>
        /// アンロード除外対象のパス追加
        /// </summary>
        /// <param name="path"></param>
        public void AddIgnoreUnloadPathList(string path)
        {
            if (m_IgnoreUnloadPathList == null)
            {
                m_IgnoreUnloadPathList = new List<string>();
            }

            // Duplicates are skipped, so a single RemoveIgnoreUnloadPathList call fully removes a
            // path.
            if (!IsContainsIgnorePathList(path))
            {
                m_IgnoreUnloadPathList.Add(path);
            }
        }

        /// <summary>
        /// アンロード除外対象のパス削除
        /// </summary>
        /// <param name="path"></param>
        public void RemoveIgnoreUnloadPathList(string path)
        {
            if (m_IgnoreUnloadPathList != null)
            {
                m_IgnoreUnloadPathList.Remove(path);
            }
        }

        /// <summary>
        /// アンロード除外対象のパスに含まれているかどうかチェック
        /// </summary>
        /// <param name="path"></param>
        /// <returns>true:含んでいる false:含んでいない</returns>
        private bool IsContainsIgnorePathList(string path)
        {
            if (m_IgnoreUnloadPathList != null)
            {
                // Linear ordinal string comparison; a list that was never created means no path is
                // excluded.
                for (int i = 0; i < m_IgnoreUnloadPathList.Count; i++)
                {
                    if (m_IgnoreUnloadPathList[i] == path)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}

/*
 * Manages a visual-novel scene's character portraits: it creates one portrait object per
 * character, keeps a limited budget of loaded pose images, and controls their display, position,
 * draw order and highlighting. Prepare must run first because it creates the lists that every
 * other method reads. Before pose loading, the need list is filled through ClearNeedList and
 * AddNeedList, and CreateAllNeedStandPic then creates the portraits, since LoadStandPic calls
 * LoadPose on the result of GetStandPic. During play, UnUse, ForceLoadPic and LoadRecentPicMax
 * move poses in and out of the budget, using the command indices that the player reports.
 * m_InstList holds every created portrait; m_PicList holds only the ones shown, in the order they
 * were shown.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Star.ADV
{
	///<summary>
	/// 立ち絵の管理クラス．
	///</summary>
	public class StandPicManager : MonoBehaviour
	{
		#region member

        /// <summary>
        /// Number of poses LoadFirstNeedStandPics loads at most, after it has first unloaded every
        /// pose.
        /// </summary>
        public const int STAND_PIC_FIRST_NUM = 5;
        /// <summary>
        /// Starting value of the pose budget m_PosePicMax, which LoadRecentPicMax and
        /// LoadFirstLoadStandPics try to keep filled.
        /// </summary>
        public const int STAND_PIC_POSE_MAX = 15;

        /// <summary>
        /// Z spacing per sibling step; a portrait at sibling index 3 gets z = -300, so later
        /// siblings sit nearer the camera in steps of 100.
        /// </summary>
        public const float ZSPACE = 100f;

        /// <summary>
        /// Load bookkeeping for one character-and-pose pair: the command indices that will need it,
        /// how many users currently hold it, and when it last fell out of use.
        /// </summary>
        private class StandPicLoadParam
        {
            /// <summary>
            /// Kept sorted ascending with no duplicates, so element 0 is always the nearest
            /// upcoming use.
            /// </summary>
            private List<int> m_UseIdxList; // 使用するタイミング
            public string m_AdvCharaID;     // キャラクター
            public string m_PoseName;        // ポーズ名

            /// <summary>
            /// Set when LoadStandPic really loads the pose, and cleared when UnloadUnusePose
            /// unloads it.
            /// </summary>
            public bool m_IsLoaded;         // ロード済みか？
            /// <summary>
            /// Raised by each LoadStandPic call and lowered by UnUse, never below zero; the pose is
            /// only loaded on the 0 to 1 step.
            /// </summary>
            public int m_UseCount;          // 使用数
            /// <summary>
            /// Command index from the player at the last UnUse, and -1 until then; UnloadUnusePose
            /// uses it to pick the pose that fell out of use earliest.
            /// </summary>
            public int m_UnuseIdx;         // 使用しなくなったタイミング

            public StandPicLoadParam(string advCharaId, string poseName)
            {
                m_AdvCharaID = advCharaId;
                m_PoseName = poseName;
                m_UseIdxList = new List<int>();
                
                m_UnuseIdx = -1;
			}
            // 使用するタイミングを追加
            public void AddUseIdx(int useStartIdx)
            {
                // A duplicate index is ignored, so adding the same command index twice leaves one
                // entry.
                if (!m_UseIdxList.Contains(useStartIdx))
                {
                    m_UseIdxList.Add(useStartIdx);
                    // Re-sorting after each insert keeps the smallest index at position 0 for
                    // GetRecentIdx and RemoveRecentUseIdx.
                    m_UseIdxList.Sort();
                }
			}

            /// <summary>
            /// Drops the nearest use after it has been served; List.RemoveAt(0) throws on an empty
            /// list, so callers need at least one index left.
            /// </summary>
            public void RemoveRecentUseIdx()
            {
                m_UseIdxList.RemoveAt(0);
            }

            public int GetUseIdxListNum()
            {
                return m_UseIdxList.Count;
            }

            // 使用する最も近いタイミングを取得
            public int GetRecentIdx()
            {
                // Returns -1 when no use is left, which GetRecentNeedStandPic treats as nothing to
                // load.
                if(m_UseIdxList.Count > 0)
                {
                    return m_UseIdxList[0];
                }
                return -1;
            }
        }

        /// <summary>
        /// One entry per distinct character-and-pose pair, in the order they were first added; it
        /// is the only source that the load and unload choices read.
        /// </summary>
        private List<StandPicLoadParam> m_NeedList; // 使う立ち絵の情報

		///<summary>
		/// 立ち絵プレファブ.
		///</summary>
		[SerializeField]
		private ADVStandPic m_StandPicPrefab;

		///<summary>
		/// 立ち絵の生成実体のリスト．
		///</summary>
		private List<ADVStandPic> m_InstList;

		///<summary>
		/// 表示させている立ち絵のリスト．
		/// 重なっている順番が入っている．
		///</summary>
		private List<ADVStandPic> m_PicList = new List<ADVStandPic>();

		///<summary>
		/// ADVのキャンバス．
		///</summary>
		[SerializeField]
		private RectTransform m_CanvasRectTransform;
		
		///<summary>
		/// 立ち絵の描画に使用するマテリアル．
		///</summary>
		[SerializeField]
		private Material m_PicMaterialBase;

		private RectTransform m_RectTransform;
		private ADVPlayer m_Player;

        /// <summary>
        /// Can grow past the constant: ForceLoadPic raises it by one each time it is asked for a
        /// pose that is not in the need list.
        /// </summary>
        private int m_PosePicMax = STAND_PIC_POSE_MAX;
		

		#endregion // member

		#region UnityMethod

		///<summary>
		/// 破棄.
		///</summary>
		void OnDestroy()
		{
			// Only drops this field's reference to the base material; it does not destroy the
			// per-portrait copies made in CreateStandPic.
			m_PicMaterialBase = null;
        }

		#endregion

		#region Method
		
		///<summary>
		/// RectTransform取得
		///</summary>
		public RectTransform RectTransform
		{
			get {return m_RectTransform;}
		}

		///<summary>
		/// 表示中の立ち絵がモーション再生中かどうか
		///</summary>
		public bool IsPlayingMotion
		{
			get
			{
				// True as soon as any shown portrait reports a motion; null entries are skipped.
				for (int i = 0; i < m_PicList.Count; i++)
				{
					if (m_PicList[i] != null && m_PicList[i].IsPlayingMotion)
					{
						return true;
					}
				}
				return false;
			}
		}

		///<summary>
		/// 表示中の立ち絵が移動中かどうか
		///</summary>
		public bool IsMoving
		{
			get
			{
				// Looks only at shown portraits, so a hidden one that is still moving does not
				// count.
				for (int i = 0; i < m_PicList.Count; i++)
				{
					if (m_PicList[i] != null && m_PicList[i].IsMoving)
					{
						return true;
					}
				}
				return false;
			}
		}

		///<summary>
		/// ADVPlayer取得
		///</summary>
		public ADVPlayer Player
		{
			get {return m_Player;}
		}

		///<summary>
		/// ADVのキャンバスのRectTransform取得
		///</summary>
		public RectTransform CanvasRectTransform
		{
			get {return m_CanvasRectTransform;}
		}

		#region 外部イベント

		///<summary> セットアップ</summary>
		public void Prepare(ADVPlayer player)
		{
			// Replaces all three lists, so calling this again forgets every portrait and need
			// entry without destroying the objects already created.
			m_Player = player;
            m_RectTransform = GetComponent<RectTransform>();

            m_NeedList = new List<StandPicLoadParam>();

            m_InstList = new List<ADVStandPic>();

            m_PicList = new List<ADVStandPic>();
		}

        // 今回使う立ち絵の情報全て削除
        public void ClearNeedList()
        {
            m_NeedList.Clear();
        }

        // 使う立ち絵の情報追加
        public void AddNeedList(int startIdx, string advCharaID, string poseName)
        {
            // Entries are matched on both character and pose; a known pair only gets the new use
            // index, and that index is ignored if it is already present.
            for (int i = 0; i < m_NeedList.Count; i++)
            {
                if (m_NeedList[i].m_AdvCharaID == advCharaID && m_NeedList[i].m_PoseName == poseName)
                {
                    // 追加済みなら、使用タイミング追加してreturn
                    m_NeedList[i].AddUseIdx(startIdx);
                    Debug.Log("AddNeedList(AddUseIdx): startIdx = " + startIdx + " : advCharaID = " + advCharaID + " : poseName = " + poseName);
                    return;
                }
            }

            Debug.Log("AddNeedList : startIdx = " + startIdx + " : advCharaID = " + advCharaID + " : poseName = " + poseName);

            // ポーズまで新規登録
            StandPicLoadParam newInfo = new StandPicLoadParam(advCharaID, poseName);
            // A new entry starts with its first use index, with m_UseCount 0 and m_IsLoaded false.
            newInfo.AddUseIdx(startIdx);

            m_NeedList.Add(newInfo);
        }

        // 今回使う予定のないキャラを全て削除
        public void DestroyAllNotNeedStandPic()
        {
            Debug.Log("DestroyAllNotNeedStandPic");
            // 他のキャラが表示されていない時を探す（そのタイミングで削除）
            HideAllChara();

            // Portraits are gathered first and removed from m_InstList after the scan, so removal
            // does not shift the indices the loop is walking.
            List<ADVStandPic> destroyNeedList = new List<ADVStandPic>();

            destroyNeedList.Clear();

            for (int i = 0; i < m_InstList.Count; i++)
            {
                // needListにない
                bool isDelete = true;
                // Matching is by character only, so a portrait stays if any of its poses is still
                // needed.
                for (int j = 0; j < m_NeedList.Count; j++)
                {
                    if(m_InstList[i].ADVCharaID == m_NeedList[j].m_AdvCharaID)
                    {
                        isDelete = false;
                        break;
                    }
                }
                
                // Unload and destroy happen together; the portrait's GameObject is destroyed while
                // the object stays in the list until the removal loop.
                if(isDelete)
                {
                    // 全ポーズアンロード
                    m_InstList[i].UnloadSprites();

                    // 削除処理
                    GameObject.Destroy(m_InstList[i].CacheGameObject);

                    destroyNeedList.Add(m_InstList[i]);
                }
            }

			// 削除
			for (int i = 0; i < destroyNeedList.Count; i++)
			{
				// Removes the portrait from m_InstList, so GetStandPic and LoadedPicNum no longer
				// see it.
				m_InstList.Remove(destroyNeedList[i]);
                destroyNeedList[i] = null;
			}

            destroyNeedList.Clear();
		}

        // 立ち絵を生成（エミッションは生成しない）
		private void CreateStandPic(string advCharaID)
		{
			int idx = -1;
			// Linear search by character ID; an existing portrait is kept as it is, so a second
			// call for the same ID creates nothing.
			for (int i = 0; i < m_InstList.Count; i++)
			{
				if (m_InstList[i].ADVCharaID == advCharaID)
				{
					// すでに生成済みなのでCreateしない
					idx = i;
					break;
				}
			}
			
			// 未生成の立ち絵の場合
			if (idx == -1)
			{
                Debug.Log("CreateNeedStandPic : " + advCharaID);
				// 立ち絵を生成し、セットアップ
				ADVStandPic pic = GameObject.Instantiate<ADVStandPic>(m_StandPicPrefab, m_RectTransform);
				pic.ADVCharaID = advCharaID;
				pic.Setup(this);

				// 立ち絵専用のマテリアルを生成し、変更
				if (m_PicMaterialBase != null)
				{
					// Each portrait gets its own copy of the base material, so per-portrait
					// changes through ChangeMaterial's material do not affect the shared asset.
					Material mat = GameObject.Instantiate<Material>(m_PicMaterialBase);
					if (mat != null)
					{
						pic.ChangeMaterial(mat);
					}
				}

				m_InstList.Add(pic);

                idx = m_InstList.Count - 1;

                // 立ち絵の優先順位を再設定
                for (int i = 0; i < m_InstList.Count; i++)
                {
                    // Resets every portrait's Z from its current sibling index, as
                    // RefreshPositionZ does; for example, a new fourth child at sibling 3 gets z =
                    // -300.
                    m_InstList[i].SetPositionZ(-(m_InstList[i].RectTransform.GetSiblingIndex() * ZSPACE));
                }
			}

            
		}

        /// <summary>
        /// Creates one portrait per distinct character; later entries for the same character find
        /// the existing portrait and are skipped.
        /// </summary>
        public void CreateAllNeedStandPic()
        {
            for (int i = 0; i < m_NeedList.Count; i++)
            {
                CreateStandPic(m_NeedList[i].m_AdvCharaID);
            }
        }

        // ポーズが使用しなくらなったので、カウント減らす + 使用しなくなったタイミング登録
        public void UnUse(string advCharaID, string poseName)
        {
            // Only the first entry with a use count above zero is handled; a pair that is not
            // listed, or whose count is already zero, leaves everything unchanged.
            for (int i = 0; i < m_NeedList.Count; i++)
            {
                if (m_NeedList[i].m_AdvCharaID == advCharaID && m_NeedList[i].m_PoseName == poseName)
                {
                    if(m_NeedList[i].m_UseCount > 0)
                    {
                        m_NeedList[i].m_UseCount--;

                        // The freed slot is recorded with the player's current command index, and
                        // LoadRecentPic then loads the next pose needed soonest. The pose itself
                        // stays loaded until UnloadUnusePose picks it.
                        m_NeedList[i].m_UnuseIdx = m_Player.GetCurrentCommandIdx();

                        Debug.Log("Unuse " + advCharaID + " pose" + m_NeedList[i].m_PoseName + " UseCount = " + m_NeedList[i].m_UseCount + " idx" + m_Player.GetCurrentCommandIdx());

                        // 空いた分ロード
                        LoadRecentPic();
                        break;
					}
                }
            }
        }

        // ポーズのアンロード
        public void UnloadUnusePose()
        {
            // 使用タイミングが一番早くて使用しなくなったポーズを探す
            int recentUnuseIdx = -1;
            // Candidates must be loaded and have a use count of 0; among them the smallest
            // m_UnuseIdx wins, and on a tie the first in list order wins.
            StandPicLoadParam targetState = null;
            for (int i = 0; i < m_NeedList.Count; i++)
            {
                // ロードされていない
                if (!m_NeedList[i].m_IsLoaded)
                    continue;

                // 使用されている
                if (m_NeedList[i].m_UseCount > 0)
                    continue;

                // An entry with m_UnuseIdx -1 resets the comparison, so a later candidate can
                // replace it even with a larger index.
                if (recentUnuseIdx == -1 || m_NeedList[i].m_UnuseIdx < recentUnuseIdx)
                {
                    targetState = m_NeedList[i];
                    recentUnuseIdx = m_NeedList[i].m_UnuseIdx;
                }
                else
                {
                    continue;
                }
            }

            // ポーズのアンロード
            if (targetState != null)
            {
                // Unloads one pose per call and clears its m_IsLoaded flag.
                GetStandPic(targetState.m_AdvCharaID).UnloadPose(targetState.m_PoseName);
                targetState.m_IsLoaded = false;
            }
        }


        // ポーズ最大数まで埋める
        public void LoadRecentPicMax()
        {
            // あきが無くなるまで解除 & ロードする
            for (int i = 0; i < m_PosePicMax; i++)
            {
                // Frees slots while the budget is full and some loaded pose has no user. With a
                // budget of 15, 15 loaded and 12 in use, one pose is unloaded, 14 is then below
                // 15, and the loop stops. If 17 are loaded, it unloads down to 14.
                int usingNum = UsingPicNum();
                int loadedNum = LoadedPicNum();
                if (usingNum < loadedNum && loadedNum >= m_PosePicMax)
                {
                    UnloadUnusePose();
                }
                else
                {
                    break;
                }
            }

            // Runs at most budget times and calls LoadRecentPic only while the loaded count, as
            // each portrait reports it, is under the budget; a pick that is already loaded raises
            // its use count without adding to the loaded count.
            for (int i = 0; i < m_PosePicMax; i++)
            {
                if (LoadedPicNum() < m_PosePicMax)
                {
                    LoadRecentPic();
                }
            }
        }

        // 新しくロードするポーズを選択, ロード
        private void LoadRecentPic()
        {
            // 使用タイミングが新しい順に、ロードする
            StandPicLoadParam needInfo = GetRecentNeedStandPic();
            // Null means no entry has an upcoming use left, and nothing changes.
            if (needInfo != null)
            {
                LoadStandPic(needInfo);
                // The served use index is consumed, so the next call moves on to that entry's next
                // use or to another entry.
                needInfo.RemoveRecentUseIdx();
            }
        }

        // 強制ロード
        public void ForceLoadPic(string advCharaID, string poseName)
        {
            // A listed pair is loaded at once, whatever the budget, and its nearest use index is
            // consumed.
            for (int i = 0; i < m_NeedList.Count; i++)
            {
                if (m_NeedList[i].m_AdvCharaID == advCharaID && m_NeedList[i].m_PoseName == poseName)
                {
                    LoadStandPic(m_NeedList[i]);
                    m_NeedList[i].RemoveRecentUseIdx();
                    return;
                }
            }

            //強制でポーズ枚数を追加
            m_PosePicMax++;
            Debug.LogError("ForceLoadPic:advCharaID = " + advCharaID + " pose = " + poseName);
        }

        // 使用中のポーズ数
        private int UsingPicNum()
        {
            // Counts entries, not uses: a pose held twice still counts once.
            int num = 0;
            for (int i = 0; i < m_NeedList.Count; i++)
            {
                if (m_NeedList[i].m_UseCount > 0)
                {
                    num++;
                }
            }

            return num;
        }

        // ロード済みのポーズ数
        private int LoadedPicNum()
        {
            int num = 0;
            for (int i = 0; i < m_InstList.Count; i++)
            {
                // The loaded count comes from each portrait's own GetLoadedPoseNum, not from
                // m_IsLoaded.
                num += m_InstList[i].GetLoadedPoseNum();
            }

            return num;
        }

        // 初めて表示するポーズをすべてロードする
        public void LoadFirstNeedStandPics()
        {
            // 現在ロードしているポーズは全てアンロード
            for (int i = 0; i < m_InstList.Count; i++)
            {
                // Every pose on every portrait is unloaded first, but the entries' m_IsLoaded and
                // m_UseCount are left as they are.
                m_InstList[i].UnloadSprites();
			}

            // 使用可能な数まで最近ロードしていないポーズ取得してロード
            for (int i = 0; i < STAND_PIC_FIRST_NUM; i++)
            {
                // Takes the pose needed soonest each time, up to STAND_PIC_FIRST_NUM of them, and
                // stops early once no entry has a use left.
                StandPicLoadParam needInfo = GetRecentNeedStandPic();
                if(needInfo != null)
                {
					LoadStandPic(needInfo);
                    needInfo.RemoveRecentUseIdx();
				}
                else
                {
                    break;
                }
            }
        }

        // 未ロードのポーズを埋める
        public void LoadFirstLoadStandPics(int currentIdx)
        {
            // Number of free budget slots; when the loaded count already meets or exceeds the
            // budget, this is zero or less and nothing loads. currentIdx is not read.
            int emptyNum = m_PosePicMax - LoadedPicNum();
            for (int i = 0; i < emptyNum; i++)
            {
                LoadRecentPic();
            }
        }

        // 最近使う&未ロードのポーズ取得
        private StandPicLoadParam GetRecentNeedStandPic()
        {
            // Scans for the smallest next use index over all entries; m_IsLoaded is not consulted,
            // so an already loaded pose can be returned.
            int recentIdx = -1;
            StandPicLoadParam ret = null;
            for (int i = 0; i < m_NeedList.Count; i++)
            {

                if (m_NeedList[i].GetUseIdxListNum() <= 0)
                {
                    // コマンドで使用していない
                    continue;
                }
                // 追加
                int useIdx = m_NeedList[i].GetRecentIdx();
                // Covers an entry whose list emptied; GetRecentIdx gives -1 only then.
                if(useIdx == -1)
                {
                    continue;
                }

                // The first entry with a use seeds the minimum, and later entries replace it only
                // with a strictly smaller index, so on a tie the earlier entry wins.
                if (recentIdx == -1)
                {
                    recentIdx = useIdx;
                    ret = m_NeedList[i];
                    continue;
                }
                else if (useIdx < recentIdx)
                {
                    recentIdx = useIdx;
                    ret = m_NeedList[i];
                }
                else
                {
                    continue;
                }
            }
            return ret;
        }

        // ポーズロード
        private void LoadStandPic(StandPicLoadParam param)
        {
            // A null parameter returns quietly, which lets callers pass GetRecentNeedStandPic's
            // result straight through.
            if (param == null)
                return;

            Debug.Log("LoadStandPic  :  advCharaID = " + param.m_AdvCharaID + " idx = " + param.GetRecentIdx() + " : poseName = " + param.m_PoseName);
            // Loads only on the first holder; for example, a second LoadStandPic for the same pose
            // only raises m_UseCount from 1 to 2. GetStandPic must find the portrait, so
            // CreateStandPic has to have run for this character.
            if (param.m_UseCount <= 0)
            {
                param.m_IsLoaded = true;
                GetStandPic(param.m_AdvCharaID).LoadPose(param.m_PoseName);
            }
            param.m_UseCount++;
        }

		///<summary>
		/// 立ち絵がロード中かどうか
		///</summary>	
		public bool IsLoading()
		{
            // True while any created portrait is not yet available, whether or not it is shown.
            for (int i = 0; i < m_InstList.Count; i++)
            {
                if (!m_InstList[i].IsAvailable())
                    return true;
            }
            return false;
		}

        ///<summary>
		/// 立ち絵のポーズ変更終了しているか
		///</summary>	
		public bool IsDoneApplyPose()
		{
            // Requires every created portrait, shown or not, to have finished applying its pose;
            // an empty list counts as done.
            for (int i = 0; i < m_InstList.Count; i++)
            {
                if (!m_InstList[i].IsDoneApplyPose())
                    return false;
            }

            return true;
        }

		///<summary>
		/// 立ち絵のフェード中かどうか
		///</summary>	
		public bool IsFading()
		{
			// Looks only at shown portraits and, unlike IsMoving, does not skip null entries.
			for (int i = 0; i < m_PicList.Count; i++)
			{
				if (m_PicList[i].IsFading())
				{
					return true;
				}
			}
			return false;
        }

        // Update is called once per frame
        void Update()
        {
            // The null check covers frames that run before Prepare has created the list.
            if (m_InstList != null)
            {
                for (int i = 0; i < m_InstList.Count; i++)
                {
                    // Advances pending pose changes on every created portrait, shown or not, once
                    // per frame; IsDoneApplyPose reports when they are all finished.
                    m_InstList[i].UpdateApplyPose();
                }
            }
        }

		///<summary>
		/// 全ての立ち絵の生成データを破棄
		///</summary>	
        public void Destroy()
        {
			// Unloads and destroys every portrait and empties m_InstList; m_NeedList and m_PicList
			// keep their contents.
			for (int i = 0; i < m_InstList.Count; i++)
			{
                m_InstList[i].UnloadSprites();

                GameObject.Destroy(m_InstList[i].CacheGameObject);
                m_InstList[i] = null;
            }
            m_InstList.Clear();

        }

		///<summary>
		/// 現在ロードされている立ち絵のリスト取得
		///</summary>	
		public List<ADVStandPic> GetStandPicList()
		{
			// Returns the live list itself, so a caller that changes it changes the manager's own
			// list.
			return (m_InstList);
		}
		
		///<summary>
		/// 立ち絵取得.
		///</summary>
		///<param name="advCharaID">ADVキャラクター.</param>
		public ADVStandPic GetStandPic(string advCharaID)
		{
			// First portrait with an equal ID, or null; most of the public methods below resolve
			// IDs through this and return quietly on null.
			for (int i = 0; i < m_InstList.Count; i++)
			{
				if (m_InstList[i].ADVCharaID == advCharaID)
				{
					return (m_InstList[i]);
				}
			}
			return null;
		}

		///<summary>
		/// 立ち絵消去.
		///</summary>
		///<param name="advCharaID">ADVキャラクター.</param>
		public void HideChara(string advCharaID)
		{
			ADVStandPic pic = GetStandPic(advCharaID);
			if (pic != null)
			{
				// Hides at once with no fade and takes the portrait out of the shown list.
				pic.SetEnableRender(false);
				m_PicList.Remove(pic);
			}
		}
		
		///<summary>
		/// 立ち絵全消去.
		///</summary>
		public void HideAllChara()
		{
			while (0 < m_PicList.Count)
			{
				m_PicList[0].SetEnableRender(false);
			}
			m_PicList.Clear();
		}

		///<summary>
		/// 立ち絵全フェードアウト
		///</summary>
		public void HideAllCharaFade(float sec)
		{
			// Starts a fade-out on each shown portrait but leaves m_PicList unchanged.
			for (int i = 0; i < m_PicList.Count; i++)
			{
				m_PicList[i].FadeOut(sec);
			}
		}

		///<summary>
		/// m_PicListの要素を削除する
		/// ※立ち絵フェード完了時のコールバックのため外部から呼ばないで下さい
		///</summary>
		public void RemovePicList(ADVStandPic standPic)
		{
			m_PicList.Remove(standPic);
		}

		///<summary>
		/// 立ち絵の表示・非表示
		///</summary>
		///<param name="advCharaID">ADVキャラクター.</param>
		///<param name="flg">True: 表示する, False: 非表示にする.</param>
		public void SetCharaEnableRender(string advCharaID, bool flg, float fadesec = 0)
		{
			ADVStandPic pic = GetStandPic(advCharaID);
			if (pic == null)
			{
				return;
			}
			
			// Acts only on a change of state: showing an already active portrait or hiding an
			// inactive one does nothing.
			if (flg == true)
			{
				if (!pic.IsActive())
				{
					if (fadesec > 0)
					{
						pic.FadeIn(fadesec);
					}
					else
					{
						pic.SetEnableRender(true);
					}
					// The portrait is listed as shown at once, even while its fade-in runs, and is
					// appended at the end, so m_PicList keeps show order.
					m_PicList.Add(pic);
				}
			}
			else
			{
				if (pic.IsActive())
				{
					if (fadesec > 0)
					{
						pic.FadeOut(fadesec);
					}
					else
					{
						pic.SetEnableRender(false);
					}
					// The portrait leaves the shown list at once, even if its fade-out is still
					// running.
					m_PicList.Remove(pic);
				}
			}
		}

		///<summary>
		/// 立ち絵表示位置 移動
		///</summary>
		///<param name="standPos">立ち絵配置位置.</param>
		///<param name="xOffset">X軸オフセット.</param>
		public void SetChara(string advCharaID, eADVStandPosition standPos, float xOffset, float sec = 0f, eADVCurveType curveType = eADVCurveType.Linear)
		{
			ADVStandPic pic = GetStandPic(advCharaID);
			if (pic == null)
			{
				return;
			}
			// The fixed slot position plus a horizontal offset; y and z come from the slot alone.
			Vector3 targetPos = ADVUtility.GetStandPosition(standPos) + new Vector3(xOffset, 0f, 0f);
			// A duration of zero or less places the portrait at once instead of animating it.
			if (sec > 0)
			{
				pic.MoveTo(targetPos, sec, curveType, false);
			}
			else
			{
				pic.SetAnchoredPosition(targetPos);
			}
		}

		///<summary>
		/// 立ち絵表示位置 移動
		///</summary>
		///<param name="side">立ち絵配置位置 画面左右.</param>
		///<param name="xOffset">X軸オフセット.</param>
		public void SetCharaScreenSide(string advCharaID, eADVSidePosition side, float xOffset, float sec, eADVCurveType curveType, bool charaOut = false)
		{

			ADVStandPic pic = GetStandPic(advCharaID);
			if (pic == null)
			{
				return;
			}

			Vector2 targetPos;
			if (side == eADVSidePosition.Left)
			{
				// Places the portrait just off the left edge: with this manager 1000 wide and the
				// portrait 400 wide, x = -500 - 200 + xOffset = -700 + xOffset. The right side
				// mirrors it at +700.
				targetPos = new Vector2(-m_RectTransform.rect.width * 0.5f - pic.RectTransform.rect.width * 0.5f + xOffset, 0f);
			}
			else
			{
				targetPos = new Vector2(+m_RectTransform.rect.width * 0.5f + pic.RectTransform.rect.width * 0.5f + xOffset, 0f);

			}

			// charaOut is applied here only in the instant case; the animated path passes true to
			// MoveTo instead.
			if(sec > 0)
			{
				pic.MoveTo(targetPos, sec, curveType, true);
			}
			else
			{
				pic.SetAnchoredPosition(targetPos);

				if(charaOut)
				{
					SetCharaEnableRender(advCharaID, false, 0.0f);
				}
			}
		}

		///<summary>
		/// キャラクター配置一部アライメント
		///</summary>
		///<param name="m_Sec">かかる時間</param>
		///<param name="curveType">アニメーションタイプ</param>
		public void CharaAlignment(float m_Sec, eADVCurveType curveType)
		{
			List<ADVStandPic> sortPic = new List<ADVStandPic>();

			// Insertion sort of the shown portraits by current x, ascending; equal x values keep
			// show order because only a strictly larger x goes before the new one.
			for (int i = 0; i < m_PicList.Count; i++)
			{
                bool inserted = false;
                for (int j = 0; j < sortPic.Count; j++)
                {
                    if (sortPic[j].GetCharaPosition().x > m_PicList[i].GetCharaPosition().x)
                    {
                        sortPic.Insert(j, m_PicList[i]);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                {
                    sortPic.Add(m_PicList[i]);
                }
			}

            for (int i = 0; i < sortPic.Count; i++)
			{
                // Spreads n portraits evenly across the width at x = -W/2 + (i+1)W/(n+1), with y
                // 0. For W = 1200 and three portraits that gives -300, 0 and 300.
                sortPic[i].MoveTo(new Vector3(-m_RectTransform.rect.width / 2 + (i + 1) * m_RectTransform.rect.width / (sortPic.Count + 1), 0), m_Sec, curveType, false);
			}
		}

        ///<summary>
        /// キャラクター表示位置取得
        ///</summary>
        ///<returns>座標</returns>
        public Vector2 GetCharaPosition(string advCharaID)
        {
            // advCharaIDのキャラクターの立ち絵取得
            for (int i = 0; i < m_InstList.Count; i++)
            {
                // Searches all created portraits, shown or hidden, and returns the anchored
                // position of the first match, or (0, 0) when none matches.
                if (m_InstList[i].ADVCharaID == advCharaID)
                {
                    Vector2 targetPos = new Vector3(0, 0);
                    targetPos.x = m_InstList[i].RectTransform.anchoredPosition.x;
                    targetPos.y = m_InstList[i].RectTransform.anchoredPosition.y;
                    return targetPos;
                }
            }
            // 取得できなかったとき
            return new Vector3(0, 0, 0);
        }

        ///<summary>
        /// 立ち絵キャラクターの感嘆符表示位置取得
        ///</summary>
        ///<param name="charaID">キャラID</param>
        ///<param name="position">感嘆符を表示する位置</param>
        ///<returns>立ち絵キャラクターの感嘆符座標</returns>
        public Vector2 GetCharaEmoPosition(string charaID, eADVEmotionPosition position)
        {
            Vector2 ret = new Vector2(0f, 0f);
            Vector2 offset = new Vector2(0f, 0f);

            // 足元指定の場合は立ち絵キャラクターの足元に感嘆符表示する
            if (position == eADVEmotionPosition.CharaBottom)
            {
                for (int i = 0; i < m_InstList.Count; i++)
                {
                    if (m_InstList[i].ADVCharaID == charaID)
                    {
                        // The foot position is shifted by this manager's own anchored y, and then
                        // ConvertPositionTo3D adds its local y and scales by canvas height.
                        ret = m_InstList[i].GetCharaFootPosition();
                        ret.y -= RectTransform.anchoredPosition.y;
                        break;
                    }
                }
                return ConvertPositionTo3D(ret);
            }

            // 感嘆符表示位置取得
            for (int i = 0; i < m_InstList.Count; i++)
            {
                // An unknown ID leaves the face position and the offset at zero, so the result is
                // the converted origin shifted by nothing.
                if (m_InstList[i].ADVCharaID == charaID)
                {
                    ret = m_InstList[i].GetCharaFacePosition();
                    offset = m_InstList[i].GetEmoOffset();
                    break;
                }
            }

            // 感嘆符位置ずらし
            switch (position)
            {
                // Face raises y by the offset's y, FaceRight and FaceLeft also add or subtract its
                // x, and any other position value gets no shift.
                case eADVEmotionPosition.CharaFace:
                    ret.y += 1f * offset.y;
                    break;
                case eADVEmotionPosition.CharaFaceRight:
                    ret.x += 1f * offset.x;
                    ret.y += 1f * offset.y;
                    break;
                case eADVEmotionPosition.CharaFaceLeft:
                    ret.x -= 1f * offset.x;
                    ret.y += 1f * offset.y;
                    break;
            }

            ret = ConvertPositionTo3D(ret);

            return ret;
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を一番上に設定する
        ///</summary>
        public void SetAsLastSibling(string advCharaID)
        {
            // Passes true, so only a portrait in the Normal group is moved; TopSet and BottomSet
            // portraits stay where they are.
            SetAsLastSibling(advCharaID, true);
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を一番上に設定する
        ///</summary>
        protected void SetAsLastSibling(string advCharaID, bool isExecNormalOnly)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
            {
                return;
            }

            // Each group moves the portrait to the front of its own group, not of the whole stack.
            switch (pic.GetPriorityState())
            {
                case ADVStandPic.ePriorityState.TopSet:
                    if (isExecNormalOnly) break;
                    SetAsTopSetGroupLastSibling(advCharaID);
                    break;
                case ADVStandPic.ePriorityState.Normal:
                    SetAsNormalGroupLastSibling(advCharaID);
                    break;
                case ADVStandPic.ePriorityState.BottomSet:
                    if (isExecNormalOnly) break;
                    SetAsBottomSetGroupLastSibling(advCharaID);
                    break;
            }
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を一番奥に設定する
        ///</summary>
        protected void SetAsFirstSibling(string advCharaID, bool isExecNormalOnly)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
            {
                return;
            }

            switch (pic.GetPriorityState())
            {
                case ADVStandPic.ePriorityState.TopSet:
                    if (isExecNormalOnly) break;
                    SetAsTopSetGroupFirstSibling(advCharaID);
                    break;
                case ADVStandPic.ePriorityState.Normal:
                    SetAsNormalGroupFirstSibling(advCharaID);
                    break;
                case ADVStandPic.ePriorityState.BottomSet:
                    if (isExecNormalOnly) break;
                    SetAsBottomSetGroupFirstSibling(advCharaID);
                    break;
            }
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を一番前面に設定する
        ///</summary>
        public void CharaPriorityTop(string advCharaID)
        {
            // Passes false, so a portrait goes to the front of whichever group it is in.
            SetAsLastSibling(advCharaID, false);
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を一番奥に設定する
        ///</summary>
        public void CharaPriorityBottom(string advCharaID)
        {
            SetAsFirstSibling(advCharaID, false);
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を「最前面(TopSet)グループの最前面」に設定する
        ///</summary>
        public void SetAsTopSetGroupLastSibling(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;

            pic.SetPriorityState(ADVStandPic.ePriorityState.TopSet);

            // Uses the count of portraits as the target, one past the highest index a portrait can
            // hold when they are the only children, which sends it to the front of the stack.
            InsertSiblingIndex(m_InstList.Count, pic);

            RefreshPositionZ();
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を「最前面(TopSet)グループの最背面」に設定する
        ///</summary>
        public void SetAsTopSetGroupFirstSibling(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;

            // The state is set before the group boundary is read, so the portrait's own sibling
            // index counts in GetPriorityTopSetGroupTailIndex.
            pic.SetPriorityState(ADVStandPic.ePriorityState.TopSet);

            InsertSiblingIndex(GetPriorityTopSetGroupTailIndex(), pic);

            RefreshPositionZ();
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を「通常(Normal)グループの最前面」に設定する
        ///</summary>
        public void SetAsNormalGroupLastSibling(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;

            // Example: portraits at siblings 0 to 4, TopSet at 3 and 4, and this portrait at 4 is
            // switched to Normal. The TopSet tail becomes 3, so the head is 2; since 2 < 4 the
            // target becomes 3, the portrait moves to 3 and the other TopSet shifts to 4.
            pic.SetPriorityState(ADVStandPic.ePriorityState.Normal);

            int beforeFrontSiblingIndex = GetPriorityNormalGroupHeadIndex();//処理直前の「通常(Normal)グループ」のHeadSiblingIndex取得
            if (beforeFrontSiblingIndex < pic.RectTransform.GetSiblingIndex())//もし指定Picが「通常(Normal)グループ」にいたなら
                beforeFrontSiblingIndex++;//"真"の「通常(Normal)グループ」のHeadSiblingIndexに訂正
            InsertSiblingIndex(beforeFrontSiblingIndex, pic);//指定PicのSiblingIndexを変更

            RefreshPositionZ();
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を「通常(Normal)グループの最背面」に設定する
        ///</summary>
        public void SetAsNormalGroupFirstSibling(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;

            // Example: BottomSet at 0 and 1, and the portrait at 0 is switched to Normal. The
            // Bottom head is 1, so the tail is 2; since 0 < 2 the target becomes 1, the portrait
            // moves to 1 and the other BottomSet shifts to 0.
            pic.SetPriorityState(ADVStandPic.ePriorityState.Normal);

            int beforeBackSiblingIndex = GetPriorityNormalGroupTailIndex();//処理直前の「通常(Normal)グループ」のTailSiblingIndex取得
            if (pic.RectTransform.GetSiblingIndex() < beforeBackSiblingIndex)//もし指定Picが「通常(Normal)グループ」にいたなら
                beforeBackSiblingIndex--;//"真"の「通常(Normal)グループ」のTailSiblingIndexに訂正
            InsertSiblingIndex(beforeBackSiblingIndex, pic);//指定PicのSiblingIndexを変更

            RefreshPositionZ();
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を「最背面(BottomSet)グループの最前面」に設定する
        ///</summary>
        public void SetAsBottomSetGroupLastSibling(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;

            // Target is the highest BottomSet sibling index, read after this portrait has been
            // marked BottomSet.
            pic.SetPriorityState(ADVStandPic.ePriorityState.BottomSet);

            InsertSiblingIndex(GetPriorityBottomSetGroupHeadIndex(), pic);

            RefreshPositionZ();
        }

        ///<summary>
        /// advCharaIDの立ち絵を描画順を「最背面(BottomSet)グループの最背面」に設定する
        ///</summary>
        public void SetAsBottomSetGroupFirstSibling(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;

            pic.SetPriorityState(ADVStandPic.ePriorityState.BottomSet);

            // Sibling 0 is the back of the whole stack.
            InsertSiblingIndex(0, pic);

            RefreshPositionZ();
        }


        /// <summary>
        /// advCharaIDの立ち絵を明るくする時の強さを設定する
        /// </summary>
        public void SetHDRFactor(string advCharaID, float hdrFactor)
        {
            // A null ID returns before the lookup.
            if (advCharaID == null)
            {
                return;
            }
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
            {
                return;
            }

            pic.SetHDRFactor(hdrFactor);
        }


        ///<summary>
        /// 立ち絵の描画順を設定する
        ///</summary>
        private void InsertSiblingIndex(int index, ADVStandPic pic)
        {
            if (pic == null)
            {
                return;
            }

            // An equal index returns without a call; otherwise both directions end in the same
            // SetSiblingIndex, and Unity shifts the siblings in between by one.
            int beforeSiblingIndex = pic.RectTransform.GetSiblingIndex();//処理直前のSiblingIndex取得

            //後ろにするなら前へ移動
            //前にするなら後ろへ移動
            if (beforeSiblingIndex < index)
                InsertSiblingIndexFront(index, pic);
            else if (index < beforeSiblingIndex)
                InsertSiblingIndexBack(index, pic);
            else
                return;
        }


        ///<summary>
        /// 立ち絵の描画順を前へ設定する
        ///</summary>
        private void InsertSiblingIndexFront(int index, ADVStandPic pic)
        {
            if (pic == null)
            {
                return;
            }

            // Used when the target is above the current index; the siblings in between move back
            // one step.
            pic.RectTransform.SetSiblingIndex(index);

        }

        ///<summary>
        /// 立ち絵の描画順を後ろへ設定する
        ///</summary>
        private void InsertSiblingIndexBack(int index, ADVStandPic pic)
        {
            if (pic == null)
            {
                return;
            }

            // Used when the target is below the current index; the siblings in between move
            // forward one step.
            pic.RectTransform.SetSiblingIndex(index);
        }

        ///<summary>
        /// 立ち絵の描画順をリセットする
        ///</summary>
        ///<param name="advCharaID"></param>
        public void CharaPriorityReset(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
            {
                return;
            }

            // Trace: a TopSet portrait is switched to Normal, and CharaPriorityTop then sees
            // Normal and moves it to the front of the Normal group. A BottomSet portrait goes to
            // the back of Normal. A Normal portrait is neither re-marked nor moved.
            ADVStandPic.ePriorityState currentState = GetPriorityState(pic);//修正前取得
            SetPriorityState(pic, ADVStandPic.ePriorityState.Normal);//優先度グループを{通常(Normal)}に設定
            switch(currentState)//修正前の優先度グループにより修正
            {
                case ADVStandPic.ePriorityState.TopSet:
                    CharaPriorityTop(advCharaID);
                    break;

                case ADVStandPic.ePriorityState.BottomSet:
                    CharaPriorityBottom(advCharaID);
                    break;
            }
        }


        /// <summary>
        /// Called after every group reorder so that Z matches sibling order at ZSPACE per step.
        /// </summary>
        private void RefreshPositionZ()
        {
            for (int i = 0; i < m_InstList.Count; i++)
            {
                int index = m_InstList[i].RectTransform.GetSiblingIndex();
                m_InstList[i].SetPositionZ(-index * ZSPACE);
            }
        }

        private int GetPriorityTopSetGroupTailIndex()
        {
            // Lowest sibling index among TopSet portraits, or the portrait count when there are
            // none; for example, TopSet at 3 and 4 gives 3.
            int ret = m_InstList.Count;

            for (int i = 0; i < m_InstList.Count; i++)
            {
                if (m_InstList[i].GetPriorityState() == ADVStandPic.ePriorityState.TopSet)
                {
                    int index = m_InstList[i].RectTransform.GetSiblingIndex();
                    if (index < ret)
                    {
                        ret = index;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Just below the TopSet group; with no TopSet portraits and five portraits it is 4.
        /// </summary>
        private int GetPriorityNormalGroupHeadIndex()
        {
            return GetPriorityTopSetGroupTailIndex() - 1;
        }

        /// <summary>
        /// Just above the BottomSet group; with no BottomSet portraits it is 0.
        /// </summary>
        private int GetPriorityNormalGroupTailIndex()
        {
            return GetPriorityBottomSetGroupHeadIndex() + 1;
        }

        private int GetPriorityBottomSetGroupHeadIndex()
        {
            // Highest sibling index among BottomSet portraits, or -1 when there are none.
            int ret = -1;

            for (int i = 0; i < m_InstList.Count; i++)
            {
                if (m_InstList[i].GetPriorityState() == ADVStandPic.ePriorityState.BottomSet)
                {
                    int index = m_InstList[i].RectTransform.GetSiblingIndex();
                    if (ret < index)
                    {
                        ret = index;
                    }
                }
            }

            return ret;
        }

        ///<summary>
        /// advCharaIDの立ち絵の優先度グループを設定
        ///</summary>
        public void SetPriorityState(string advCharaID, ADVStandPic.ePriorityState state)
        {
            SetPriorityState(GetStandPic(advCharaID), state);
        }

        ///<summary>
        /// picの立ち絵の優先度グループを設定
        ///</summary>
        public void SetPriorityState(ADVStandPic pic, ADVStandPic.ePriorityState state)
        {
            // A null portrait, for example from an unknown ID in the string overload, is ignored.
            if (pic == null)
            {
                return;
            }

            pic.SetPriorityState(state);
        }

        public ADVStandPic.ePriorityState GetPriorityState(string advCharaID)
        {
            return GetPriorityState(GetStandPic(advCharaID));
        }

        public ADVStandPic.ePriorityState GetPriorityState(ADVStandPic pic)
        {
            // A null portrait yields Error instead of throwing.
            if (pic == null)
                return ADVStandPic.ePriorityState.Error;
            return pic.GetPriorityState();
        }

        /// <summary>
        /// Queue of IDs to highlight on the next HighlightTalker call;
        /// AddNextTalkTalkerHighlightCharacter fills it and HighlightTalker empties it.
        /// </summary>
        List<string> m_NextTalkTalkerHighlightCharacters = new List<string>();

        ///<summary>
        /// 現在画面に表示されているキャラクターの立ち絵のハイライトをリセットして
        /// advCharaIDのキャラクターの立ち絵をハイライト
        ///</summary>
        public void HighlightTalker(string advCharaID = null)
        {
            // Resets shown portraits only, but highlights are looked up among all created
            // portraits, so a queued hidden one still gets highlighted.
            HighlightTalkerResetAll();
            if(advCharaID!=null) AddNextTalkTalkerHighlightCharacter(advCharaID);
            for(int i = 0; i < m_NextTalkTalkerHighlightCharacters.Count; i++)
            {
                ADVStandPic pic = GetStandPic(m_NextTalkTalkerHighlightCharacters[i]);
                if(pic!=null) pic.HighlightTalker();
            }
            // The queue is cleared each call, so queued IDs apply to one talk only.
            m_NextTalkTalkerHighlightCharacters.Clear();
        }

        public void HighlightTalkerResetAll()
        {
            if (m_PicList != null)
            {
                for (int i = 0; i < m_PicList.Count; i++)
                {
                    m_PicList[i].HighlightTalkerReset();
                }
            }
        }

        /// <summary>
        /// Duplicates are not filtered; the same portrait is then highlighted once per entry.
        /// </summary>
        public void AddNextTalkTalkerHighlightCharacter(string advCharaID)
        {
            m_NextTalkTalkerHighlightCharacters.Add(advCharaID);
        }

        ///<summary>
        /// advCharaIDの立ち絵を明るくする
        ///</summary>
        public void Highlight(string advCharaID)
        {
            // An unknown ID does nothing.
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;
            pic.Highlight();
        }

        /// <summary>
        /// Resolves each shown portrait back through its ID, so it acts on the first created
        /// portrait with that ID.
        /// </summary>
        public void HighlightAll()
        {
            if (m_PicList != null)
            {
                for (int i = 0; i < m_PicList.Count; i++)
                {
                    Highlight(m_PicList[i].ADVCharaID);
                }
            }
        }

        ///<summary>
        /// advCharaIDの立ち絵を通常の明るさに戻す
        ///</summary>
        public void HighlightDefault(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;
            pic.HighlightDefault();
        }

        public void HighlightDefaultAll()
        {
            if (m_PicList != null)
            {
                for (int i = 0; i < m_PicList.Count; i++)
                {
                    HighlightDefault(m_PicList[i].ADVCharaID);
                }
            }
        }

        ///<summary>
        /// advCharaIDの立ち絵を暗くする
        ///</summary>
        public void Shading(string advCharaID)
        {
            ADVStandPic pic = GetStandPic(advCharaID);
            if (pic == null)
                return;
            pic.Shading();
        }
        /// <summary>
        /// Darkens every shown portrait through Shading, one ID at a time.
        /// </summary>
        public void ShadingAll()
        {
            if (m_PicList != null)
            {
                for (int i = 0; i < m_PicList.Count; i++)
                {
                    Shading(m_PicList[i].ADVCharaID);
                }
            }
        }

        ///<summary>
        /// 現在画面に配置されている全キャラクター の立ち絵のαチャンネルを変化させる.
        ///</summary>
        public void AlphaToAll(uint alpha, float duration, eADVCurveType easeType)
        {
            // Applies to shown portraits only; alpha, duration and easing are passed through
            // unchanged.
            for (int i = 0; i < m_PicList.Count; i++)
            {
                m_PicList[i].AlphaTo(alpha, duration, easeType);
            }

        }

        ///<summary>
        /// RectTransform上の座標を3次元の座標に変換する
        ///</summary>
        public Vector3 ConvertPositionTo3D(Vector2 pos)
        {
            // Adds this manager's local y, then divides both axes by the canvas height. For a
            // height of 1080, local y 0 and input (540, 0), the result is (0.5, 0, 0).
            pos.y += m_RectTransform.localPosition.y;
            pos.x = pos.x / m_CanvasRectTransform.sizeDelta.y;
            pos.y = pos.y / m_CanvasRectTransform.sizeDelta.y;
            return (Vector3)pos;
        }

        public bool IsMovingChara(string charaId)
        {
            for (int i = 0; i < m_PicList.Count; i++)
            {
                // Only shown portraits are checked; a hidden or unknown character reports false,
                // and the first match decides.
                if(m_PicList[i]!=null && m_PicList[i].ADVCharaID==charaId) return m_PicList[i].IsMoving;
            }
            return false;
        }
		#endregion // 外部イベント

		#endregion // Method
    }
}

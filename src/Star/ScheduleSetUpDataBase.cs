/*
 * Turns setup rows into a character's 24-hour schedule. SetUpResource splits the rows into a
 * weekday category and a holiday category. Within each category, every run of consecutive rows
 * with the same build priority becomes one pack, and the pack's subclass is chosen from that
 * priority. CreateList picks the category for a given time and lets each pack, in order, roll its
 * rows and add hour segments to one shared ScheduleUpParam. That object tracks taken hours in a
 * byte mask, resolves overlaps by priority, fills gaps with room segments and emits entries in
 * seconds that end with an End marker.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    /// <summary>
    /// スケジュールセットアップ
    /// </summary>
    public class ScheduleSetUpDataBase : IDataBaseResource
    {
        /// <summary>
        /// One setup row with its enum fields cast. Times and durations are whole hours, and
        /// CreateSceduleFixSeg treats a negative m_StartTime or m_EndTime as unset for S-priority
        /// rows.
        /// </summary>
        public struct ScheduleUpElement
        {
            /// <summary>
            /// Copied into Seg.m_ID; blank segments use -1 instead.
            /// </summary>
            public int m_ID;
            //priority
            public ushort m_BuildPriority;
            /// <summary>
            /// Used as the segment tag when fusetag is true; m_ScheduleTagOther is used otherwise.
            /// </summary>
            public int m_ScheduleTagSelf;
            public int m_ScheduleTagOther;
            /// <summary>
            /// Title the row belongs to; ScheudlePackContent only rolls rows whose content equals
            /// the title it drew.
            /// </summary>
            public eTitleType m_Content;
            /// <summary>
            /// Stored into Seg.m_Type and later mapped to a UserScheduleData type by
            /// ChangeXlsKeyToType.
            /// </summary>
            public ushort m_MakePoint;
            /// <summary>
            /// A value other than None puts the row in the weekday category, and m_Holyday likewise
            /// puts it in the holiday category; a row with both set is in both.
            /// </summary>
            public ushort m_Week;
            public ushort m_Holyday;
            /// <summary>
            /// Selects fixed placement, derived placement (chained after the last added segment) or
            /// free placement (first open hour).
            /// </summary>
            public eXlsScheduleMakeType m_BuildType;
            /// <summary>
            /// Window for the start hour; both bounds are inclusive wherever they feed Random.Range
            /// or GetFreeHour.
            /// </summary>
            public int m_StartTime;
            public int m_EndTime;
            /// <summary>
            /// Inclusive duration range in hours. Random.Range is called with m_EndLife + 1 because
            /// Unity's integer overload excludes its maximum.
            /// </summary>
            public int m_StartLife; //使用する時間
            public int m_EndLife;
            /// <summary>
            /// Roll threshold. A roll of 0..99 passes when it is at most this value, so 0 gives a 1
            /// in 100 chance and 99 or more always passes.
            /// </summary>
            public short m_BuildUpPer;
            /// <summary>
            /// Copies every field of the row. The two enum fields are plain casts, so values
            /// outside the enums pass through unchanged.
            /// </summary>
            public void SetUp(ref ScheduleSetupDB_Param pbase)
            {
                m_ID = pbase.m_ID;
                m_BuildPriority = pbase.m_BuildPriority;
                m_ScheduleTagSelf = pbase.m_ScheduleTagSelf;
                m_ScheduleTagOther = pbase.m_ScheduleTagOther;
                m_Content = (eTitleType)pbase.m_Content;
                m_MakePoint = pbase.m_MakePoint;
                m_Week = pbase.m_Week;
                m_Holyday = pbase.m_Holyday;
                m_BuildType = (eXlsScheduleMakeType)pbase.m_BuildType;
                m_StartTime = pbase.m_StartTime;
                m_EndTime = pbase.m_EndTime;
                m_StartLife = pbase.m_StartLife;
                m_EndLife = pbase.m_EndLife;
                m_BuildUpPer = pbase.m_BuildUpPer;
            }
        }
        //----------------------------
        public class ScheudlePackBase
        {
            /// <summary>
            /// Rows of one run with the same build priority, in database order; SetUpResource
            /// assigns this after Create.
            /// </summary>
            public ScheduleUpElement[] m_List;
            //----------------
            public static ScheudlePackBase Create(int fkey)
            {
                // The key is the run's build priority read as eXlsScheduleMakeTag. A runs become
                // content packs, B runs become buff packs, and every other value, S and C
                // included, becomes a normal pack.
                ScheudlePackBase cret = null;
                switch ((eXlsScheduleMakeTag)fkey)
                {
                case eXlsScheduleMakeTag.A:
                    cret = new ScheudlePackContent();
                break;
                case eXlsScheduleMakeTag.B:
                    cret = new ScheudlePackBuff();
                break;
                default:
                    cret = new ScheudlePackNormal();
                break;
                }
                return cret;
            }
            /// <summary>
            /// Adds segments for this pack's rows to psetup; the base version adds nothing.
            /// </summary>
            public virtual void ListUp( ref TownAccessCheck.ChrCheckDataBase pchrparam, ScheduleUpParam psetup )
            {
            }
        }
        //--------------------------
        public class ScheudlePackNormal : ScheudlePackBase
        {
            //----------------
            public override void ListUp(ref TownAccessCheck.ChrCheckDataBase pchrparam, ScheduleUpParam psetup)
            {
                // Rolls each row independently and places every row that passes, always with the
                // self tag. Example: m_BuildUpPer 49 passes on rolls 0..49, a 50% chance.
                int cnt;
                int loopmax;
                int ret;
                loopmax = m_List.Length;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    ret = UnityEngine.Random.Range(0, 100);
                    if (ret <= m_List[cnt].m_BuildUpPer)
                    {
                        switch (m_List[cnt].m_BuildType)
                        {
                        case eXlsScheduleMakeType.Fix: psetup.CreateSceduleFixSeg(ref m_List[cnt], true); break;
                        case eXlsScheduleMakeType.Derive: psetup.CreateSceduleDeriveSeg(ref m_List[cnt], true); break;
                        case eXlsScheduleMakeType.Free: psetup.CreateSceduleFreeSeg(ref m_List[cnt], true); break;
                        }
                    }
                }
            }
            //----------------
        }
        //--------------------------
        public class ScheudlePackContent : ScheudlePackBase
        {
            //----
            public class Up
            {
                /// <summary>
                /// Relative weight, later divided by the total so that all weights sum to 1.
                /// </summary>
                public float m_Per;
                /// <summary>
                /// Position of the building in the town's build object list.
                /// </summary>
                public int m_Index;
                public eTitleType m_Title;
                public Up(int fpoint, float fper, eTitleType ftitle)
                {
                    m_Index = fpoint;
                    m_Per = fper;
                    m_Title = ftitle;
                }
            }
            //-------
            void CheckTownBuildToContent(ref TownAccessCheck.ChrCheckDataBase pchrparam, List<Up> flist)
            {
                // Adds one entry per built town object whose point category is ChrSchedule.
                // Buildings sharing the character's title get weight 2 and others 1, so a matching
                // title is twice as likely to be drawn. bparam is reused for each building and
                // refilled by SetBuildParam.
                int cnt,loopmax;
                UserTownData town = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
                UserTownData.BuildObjectData bdata = null;
                TownAccessCheck.BuildCheckDataBase bparam = new TownAccessCheck.BuildCheckDataBase();
                //町に建てたオブジェクトで作業できる場所
                loopmax = town.GetBuildObjectDataNum();
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    bdata = town.GetBuildObjectDataAt(cnt);
                    if (bdata.m_BuildPointIndex != 0 && TownUtility.GetPointToBuildType(bdata.m_BuildPointIndex) == (int)eBuildCategory.ChrSchedule)
                    {
                        bparam.SetBuildParam(bdata.m_ManageID);
                        Up pnt = new Up(cnt, 1.0f, bparam.m_Title);
                        if(pchrparam.m_Title == bparam.m_Title)
                        {
                            pnt.m_Per *= 2.0f;
                        }
                        flist.Add(pnt);
                    }
                }
            }
            //--------------
            public override void ListUp(ref TownAccessCheck.ChrCheckDataBase pchrparam, ScheduleUpParam psetup)
            {
                // Draws one title among the town's schedule buildings, then rolls only the rows of
                // that title. The self tag is used only when the drawn title is the character's
                // own; otherwise rows use m_ScheduleTagOther.
                int cnt;
                int loopmax;
                float frand;
                //----
                List<Up> flistup = new List<Up>();
                CheckTownBuildToContent(ref pchrparam, flistup);
                loopmax = flistup.Count;
                // With no schedule buildings there is nothing to draw from, and returning here
                // also avoids dividing by a zero total.
                if (loopmax == 0)
                {
                    return;
                }
                float ftotal=0.0f;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    ftotal += flistup[cnt].m_Per;
                }
                //正規化
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    flistup[cnt].m_Per /= ftotal;
                }
                // Roulette selection: each normalized weight is subtracted until the remainder
                // reaches zero. Example: weights 2, 1, 1 normalize to 0.5, 0.25, 0.25. A draw of
                // 0.6 leaves 0.1 after the first entry and -0.15 after the second, so the second
                // title is chosen.
                frand = UnityEngine.Random.Range(0.0f, 1.0f);
                // Stays None if rounding leaves the draw slightly above zero after the last entry;
                // then only rows whose content is None can match.
                eTitleType ntitle = eTitleType.None;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    frand -= flistup[cnt].m_Per;
                    if (frand <= 0.0f)
                    {
                        ntitle = flistup[cnt].m_Title;
                        break;
                    }
                }
                loopmax = m_List.Length;
                int nrand;
                // Set once a row of the drawn title has passed its roll. Derive rows are placed
                // only after that has happened earlier in this pack.
                eTitleType ntitleold = eTitleType.None;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    if (ntitle != m_List[cnt].m_Content)
                    {
                        continue;
                    }
                    // Same pass rule as the normal pack: rolls above m_BuildUpPer skip the row.
                    nrand = UnityEngine.Random.Range(0, 100);
                    if (nrand > m_List[cnt].m_BuildUpPer)
                    {
                        continue;
                    }
                    switch (m_List[cnt].m_BuildType)
                    {
                    case eXlsScheduleMakeType.Fix: psetup.CreateSceduleFixSeg(ref m_List[cnt], ntitle == pchrparam.m_Title); break;
                    case eXlsScheduleMakeType.Derive: if (ntitleold == m_List[cnt].m_Content) { psetup.CreateSceduleDeriveSeg(ref m_List[cnt], ntitle == pchrparam.m_Title); } break;
                    case eXlsScheduleMakeType.Free: psetup.CreateSceduleFreeSeg(ref m_List[cnt], ntitle == pchrparam.m_Title); break;
                    }
                    ntitleold = ntitle;
                }
            }
        }
        //--------------------------
        public class ScheudlePackBuff : ScheudlePackBase
        {
            //----------------
            bool CheckTownBuffToPoint(ref TownAccessCheck.ChrCheckDataBase pchrparam, int ftagnameid)
            {
                // Returns true as soon as one open building whose point category is TownSchedule
                // passes TownAccessCheck.IsAccessSearchBuild for the character and ftagnameid.
                // Unopened buildings and those with point index 0 are skipped.
                int cnt, loopmax;
                bool bchk = false;
                UserTownData town = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
                UserTownData.BuildObjectData bdata = null;
                TownAccessCheck.BuildCheckDataBase bparam = new TownAccessCheck.BuildCheckDataBase();
                //町に建てたオブジェクトで作業できる場所
                loopmax = town.GetBuildObjectDataNum();
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    bdata = town.GetBuildObjectDataAt(cnt);
                    if (bdata.m_BuildPointIndex != 0 && bdata.m_IsOpen && TownUtility.GetPointToBuildType(bdata.m_BuildPointIndex) == (int)eBuildCategoryBenefit.TownSchedule)
                    {
                        bparam.SetBuildParam(bdata.m_ManageID);
                        if (TownAccessCheck.IsAccessSearchBuild(ref pchrparam, ref bparam, ftagnameid))
                        {
                            bchk = true;
                            break;
                        }
                    }
                }
                return bchk;
            }
            //----------------
            public override void ListUp(ref TownAccessCheck.ChrCheckDataBase pchrparam, ScheduleUpParam psetup)
            {
                // Places at most three rows. A row is considered only if some town buff building
                // accepts its self tag, and only rows that pass the roll count toward the limit.
                // Rows after the third placement are not examined.
                int cnt;
                int loopmax;
                loopmax = m_List.Length;
                int kcount = 3;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    if (kcount <= 0)
                    {
                        break;
                    }
                    if (!CheckTownBuffToPoint(ref pchrparam, m_List[cnt].m_ScheduleTagSelf))
                    {
                        continue;
                    }
                    int ret;
                    ret = UnityEngine.Random.Range(0, 100);
                    if (ret <= m_List[cnt].m_BuildUpPer)
                    {
                        switch (m_List[cnt].m_BuildType)
                        {
                        case eXlsScheduleMakeType.Fix: psetup.CreateSceduleFixSeg(ref m_List[cnt], true); break;
                        case eXlsScheduleMakeType.Derive: psetup.CreateSceduleDeriveSeg(ref m_List[cnt], true); break;
                        case eXlsScheduleMakeType.Free: psetup.CreateSceduleFreeSeg(ref m_List[cnt], true); break;
                        }
                        // Counted even when nothing is added, for example a C-priority fixed row
                        // whose window has no free hour.
                        kcount--;
                    }
                }
            }
            //----------------
        }
        //--------------------------
        public class ScheduleCategory
        {
            //リストアップする数
            public int m_ListUpNum;
            //各行のタグリスト
            public ScheudlePackBase[] m_Pack;
            //----------------
            public ScheduleCategory()
            {
            }
            //--------------------
        }
        //------------------
        public class Seg
        {
            //行動タイプ
            public int m_Type;
            //開始時間(時刻)
            public int m_WakeTime;
            //使用時間
            public int m_UseTime;
            //タグ名ID
            public int m_TagNameID;
            //管理ID
            public int m_ID;
            /// <summary>
            /// Build priority copied from the row. In CreateSheduleTable, the segment with the
            /// smaller value keeps its hours when two overlap; blank segments use the value of C.
            /// </summary>
            public int m_Priority;
            //----------------
            public Seg()
            {
            }
        }
        /// <summary>
        /// Working state for one schedule build: segments in insertion order plus an hour mask
        /// where 0 means free and 0xff means taken. Segment builders fill it through AddSeg, and
        /// CreateSheduleTable rewrites both the list and the mask in place.
        /// </summary>
        public class ScheduleUpParam
        {
            /// <summary>
            /// Holds segments in the order they were added until CreateSheduleTable sorts them;
            /// GetLastSeg relies on that order.
            /// </summary>
            public List<Seg> m_List;
            //----
            public byte[] m_Mask;
            /// <summary>
            /// The mask has 25 entries, and the whole-day loops here use indexes 0..23, one per
            /// hour.
            /// </summary>
            public ScheduleUpParam(long fmanageid)
            {
                m_Mask = new byte[25];
                m_List = new List<ScheduleSetUpDataBase.Seg>();
            }
            //-----
            public int GetFreeHour()
            {
                // Earliest free hour of the day, or -1 when all 24 hours are taken.
                int cnt;
                for (cnt = 0; cnt < 24; cnt++)
                {
                    if (m_Mask[cnt] == 0)
                    {
                        return cnt;
                    }
                }
                return -1;
            }
            //空いてる時間を返す
            public int GetFreeHour(int fstart, int fend)
            {
                // Earliest free hour between fstart and fend, both inclusive, or -1 if none. The
                // bounds index the mask without clamping, so they must be valid mask indexes.
                int cnt;
                for (cnt = fstart; cnt <= fend; cnt++)
                {
                    if (m_Mask[cnt] == 0)
                    {
                        return cnt;
                    }
                }
                return -1;
            }
            //-----
            public void AddSeg(Seg pseg)
            {
                // Clips the segment to end by hour 24, marks its hours taken and appends it; the
                // passed Seg itself is modified. Overlaps with earlier segments are not checked
                // here and are resolved later in CreateSheduleTable. Example: wake 22 with use 5
                // becomes use 2, marking hours 22 and 23.
                if ((pseg.m_WakeTime + pseg.m_UseTime) >= 24)
                {
                    pseg.m_UseTime = 24 - pseg.m_WakeTime;
                }
                int cnt;
                for (cnt = 0; cnt < pseg.m_UseTime; cnt++)
                {
                    m_Mask[pseg.m_WakeTime + cnt] = 0xff;
                }
                m_List.Add(pseg);
            }
            /// <summary>
            /// Returns the most recently added segment, which is not necessarily the latest in
            /// time; returns null when none were added.
            /// </summary>
            public Seg GetLastSeg()
            {
                if (m_List.Count != 0)
                {
                    return m_List[m_List.Count - 1];
                }
                return null;
            }
            //------
            void SortTable()
            {
                // Orders segments by ascending wake hour by swapping in each later element that
                // starts before the current holder of position i. The relative order of equal wake
                // hours is not guaranteed to be kept.
                int i;
                int j;
                int cnt = m_List.Count;
                Seg pbuf;
                for (i = 0; i < cnt; i++)
                {
                    pbuf = m_List[i];
                    for (j = i + 1; j < cnt; j++)
                    {
                        if (pbuf.m_WakeTime > m_List[j].m_WakeTime)
                        {
                            pbuf = m_List[j];
                            m_List[j] = m_List[i];
                            m_List[i] = pbuf;
                        }
                    }
                }
            }
            /// <summary>
            /// Replaces every tag above 1 with 1, the room tag, so the whole day reads as room
            /// time; tags of 1 or less are kept.
            /// </summary>
            void ReactRoomTag()
            {
                int cnt;
                int loopmax;
                loopmax = m_List.Count;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    if (m_List[cnt].m_TagNameID > 1)
                    {
                        m_List[cnt].m_TagNameID = 1;
                    }
                }
            }
            /// <summary>
            /// Joins neighbouring segments with the same tag into the first one, adding the
            /// durations and dropping the second; the first keeps its type, priority and ID. It
            /// expects a sorted, gap-free list, as CreateSheduleTable provides. Example: tag 1 at
            /// hour 0 for 7h followed by tag 1 at hour 7 for 2h becomes one segment at 0 for 9h.
            /// </summary>
            void MargeSeg()
            {
                int cnt;
                int loopmax;
                loopmax = m_List.Count - 1;
                cnt = 0;
                while (cnt < loopmax)
                {
                    if (m_List[cnt].m_TagNameID == m_List[cnt + 1].m_TagNameID)
                    {
                        m_List[cnt].m_UseTime += m_List[cnt + 1].m_UseTime;
                        m_List.RemoveAt(cnt + 1);
                        // The count is recomputed after removal, and cnt stays put, so the merged
                        // segment is compared with its new neighbour and runs of three or more
                        // collapse.
                        loopmax = m_List.Count - 1;
                    }
                    else
                    {
                        cnt++;
                    }
                }
            }
            /// <summary>
            /// Covers each run of free hours with one room segment (tag 1, priority C, ID -1) and
            /// marks those hours taken. Example: free hours 0..6 and 22..23 give a segment at 0 for
            /// 7h and one at 22 for 2h.
            /// </summary>
            void SetBlankSeg()
            {
                int cnt;
                Seg seg = null;
                for (cnt = 0; cnt < 24; cnt++)
                {
                    if (m_Mask[cnt] == 0)
                    {
                        if (seg == null)
                        {
                            seg = new Seg();
                            seg.m_WakeTime = cnt;
                            seg.m_UseTime = 1;
                            seg.m_TagNameID = 1;
                            seg.m_Priority = (int)eXlsScheduleMakeTag.C;
                            seg.m_ID = -1;
                            seg.m_Type = (int)eXlsScheduleMakePoint.Room;
                        }
                        else
                        {
                            seg.m_UseTime++;
                        }
                        m_Mask[cnt] = 0xff;
                    }
                    else if (seg != null)
                    {
                        m_List.Add(seg);
                        seg = null;
                    }
                }
                // Flushes a blank run that lasts through hour 23.
                if (seg != null)
                {
                    m_List.Add(seg);
                }
            }
            /// <summary>
            /// Fills gaps, sorts and resolves overlaps, then rebuilds the mask from the adjusted
            /// segments and fills any gaps that shortening opened. It then sorts again, optionally
            /// forces room tags, merges equal tags and converts hours to seconds. The result has
            /// one entry per merged segment plus a closing End entry, so it is never empty.
            /// </summary>
            public UserScheduleData.Seg[] CreateSheduleTable(bool fixroom)
            {
                SetBlankSeg();
                SortTable();

                int cnt, cnt2;
                int loopmax;
                //重なり合う場合、優先度の高いほうを使用する
                loopmax = m_List.Count;
                // Each segment is compared only with its next neighbour, and the one with the
                // smaller priority value keeps its span. Example: A at 8..12 with priority 1
                // against B at 10 for 3h with priority 2 moves B to 12..15. If A had priority 2
                // and B priority 1, A would be cut to 8..10. With equal priorities, the earlier
                // segment is shortened.
                for (cnt = 0; cnt < loopmax - 1; cnt++)
                {
                    if ((m_List[cnt].m_WakeTime + m_List[cnt].m_UseTime) > m_List[cnt + 1].m_WakeTime)
                    {
                        if (m_List[cnt].m_Priority < m_List[cnt + 1].m_Priority)
                        {
                            m_List[cnt + 1].m_WakeTime = m_List[cnt].m_WakeTime + m_List[cnt].m_UseTime;
                            // A pushed segment is clipped so it still ends by hour 24.
                            if ((m_List[cnt + 1].m_WakeTime + m_List[cnt + 1].m_UseTime) > 24)
                            {
                                m_List[cnt + 1].m_UseTime = 24 - m_List[cnt + 1].m_WakeTime;
                            }
                        }
                        else
                        {
                            m_List[cnt].m_UseTime = m_List[cnt + 1].m_WakeTime - m_List[cnt].m_WakeTime;
                        }
                    }
                }
                //時間を正しくセットし直す
                //Maskをリセットしてからもう一度生成する
                for (cnt = 0; cnt < 24; cnt++)
                {
                    m_Mask[cnt] = 0x00;
                }
                // loopmax still holds the earlier count, which matches because the overlap pass
                // neither adds nor removes segments.
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    //時間を潰す
                    for (cnt2 = 0; cnt2 < m_List[cnt].m_UseTime; cnt2++)
                    {
                        m_Mask[m_List[cnt].m_WakeTime + cnt2] = 0xff;
                    }
                }
                //ブランクにいろいろ値をセットする
                SetBlankSeg();
                // Sorting again places the new blank segments among the others before tags are
                // rewritten and merged.
                SortTable();
                if (fixroom == true)
                {
                    //ルーム以外出来ないようにする
                    ReactRoomTag();
                }
                //マージさせる
                MargeSeg();
                int ncnt;
                int sect;
                // One extra slot holds the End marker.
                ncnt = m_List.Count + 1;
                // Hours become seconds: wake hour 7 with 2 hours becomes 25200 and 7200.
                sect = 60 * 60;
                UserScheduleData.Seg[] ptable;
                ptable = new UserScheduleData.Seg[ncnt];
                //マージした結果分セットする
                loopmax = m_List.Count;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    ptable[cnt] = new UserScheduleData.Seg();
                    ptable[cnt].m_Type = ChangeXlsKeyToType(m_List[cnt].m_Type);
                    ptable[cnt].m_WakeTime = m_List[cnt].m_WakeTime * sect;
                    ptable[cnt].m_UseTime = m_List[cnt].m_UseTime * sect;
                    ptable[cnt].m_TagNameID = m_List[cnt].m_TagNameID;
                }
                // The End entry sits at 86400 seconds, the end of the day, with no duration and
                // tag 0.
                ptable[ncnt - 1] = new UserScheduleData.Seg();
                ptable[ncnt - 1].m_Type = UserScheduleData.eType.End;
                ptable[ncnt - 1].m_WakeTime = 24 * sect;
                ptable[ncnt - 1].m_UseTime = 0;
                ptable[ncnt - 1].m_TagNameID = 0;
                return ptable;
            }
            //-----
            public void CreateSceduleFixSeg(ref ScheduleUpElement pseg, bool fusetag = true)
            {
                // Places a row at a time chosen by its build priority; priorities other than S, A,
                // B and C add nothing. S with both bounds gives exactly start..end, and S with
                // only a start draws the duration. S without a start ends at m_EndTime: for
                // example, end 8 with a drawn duration of 2 starts at 6.
                Seg add = new Seg();
                add.m_Type = pseg.m_MakePoint;
                add.m_TagNameID = fusetag?pseg.m_ScheduleTagSelf : pseg.m_ScheduleTagOther;
                add.m_Priority = pseg.m_BuildPriority;
                add.m_ID = pseg.m_ID;
                switch ((eXlsScheduleMakeTag)pseg.m_BuildPriority)
                {
                case eXlsScheduleMakeTag.S:
                    if (pseg.m_StartTime >= 0 && pseg.m_EndTime >= 0)
                    {
                        add.m_WakeTime = pseg.m_StartTime;
                        add.m_UseTime = pseg.m_EndTime - pseg.m_StartTime;
                    }
                    else if (pseg.m_StartTime >= 0)
                    {
                        add.m_WakeTime = pseg.m_StartTime;
                        add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                    }
                    else
                    {
                        add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                        add.m_WakeTime = pseg.m_EndTime - add.m_UseTime;
                    }
                    AddSeg(add);
                    break;
                case eXlsScheduleMakeTag.A:
                    // A and B draw the start anywhere in the inclusive window, regardless of which
                    // hours are already taken.
                    add.m_WakeTime = UnityEngine.Random.Range(pseg.m_StartTime, pseg.m_EndTime + 1);
                    add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                    AddSeg(add);
                    break;
                case eXlsScheduleMakeTag.B:
                    add.m_WakeTime = UnityEngine.Random.Range(pseg.m_StartTime, pseg.m_EndTime + 1);
                    add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                    AddSeg(add);
                    break;
                case eXlsScheduleMakeTag.C:
                    // C takes the first free hour in the window and is skipped entirely when the
                    // window is full.
                    add.m_WakeTime = GetFreeHour(pseg.m_StartTime, pseg.m_EndTime);
                    if (add.m_WakeTime != -1)
                    {
                        add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                        AddSeg(add);
                    }
                    break;
                }
            }
            /// <summary>
            /// Chains a row directly after the most recently added segment, so the result depends
            /// on ListUp call order; with no earlier segment nothing is added. S uses the fixed
            /// length end minus start, while A, B and C draw a length from the life range.
            /// </summary>
            public void CreateSceduleDeriveSeg(ref ScheduleUpElement pseg, bool fusetag = true)
            {
                Seg pold = GetLastSeg();
                Seg add;
                if (pold != null)
                {
                    add = new Seg();
                    add.m_Type = pseg.m_MakePoint;
                    add.m_TagNameID = fusetag ? pseg.m_ScheduleTagSelf : pseg.m_ScheduleTagOther;
                    add.m_Priority = pseg.m_BuildPriority;
                    add.m_ID = pseg.m_ID;
                    add.m_WakeTime = pold.m_WakeTime + pold.m_UseTime;
                    switch ((eXlsScheduleMakeTag)pseg.m_BuildPriority)
                    {
                    case eXlsScheduleMakeTag.S:
                        add.m_UseTime = pseg.m_EndTime - pseg.m_StartTime;
                        break;
                    case eXlsScheduleMakeTag.A:
                        add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                        break;
                    case eXlsScheduleMakeTag.B:
                        add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                        break;
                    case eXlsScheduleMakeTag.C:
                        add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                        break;
                    }
                    AddSeg(add);
                }
            }
            /// <summary>
            /// Starts at the first free hour of the day, ignoring the row's time window, and is
            /// skipped when the day is full. The duration is drawn from the life range and clipped
            /// by AddSeg.
            /// </summary>
            public void CreateSceduleFreeSeg(ref ScheduleUpElement pseg, bool fusetag = true)
            {
                int nfreehour = GetFreeHour();
                if (nfreehour >= 0)
                {
                    Seg add = new Seg();
                    add.m_Type = pseg.m_MakePoint;
                    add.m_Priority = pseg.m_BuildPriority;
                    add.m_ID = pseg.m_ID;
                    add.m_TagNameID = fusetag ? pseg.m_ScheduleTagSelf : pseg.m_ScheduleTagOther;
                    add.m_WakeTime = nfreehour;
                    add.m_UseTime = UnityEngine.Random.Range(pseg.m_StartLife, pseg.m_EndLife + 1);
                    AddSeg(add);
                }
            }
            //--------------------
        }
        //--------------------
        private const int TIME_HOUR_TO_SEC = 3600;
        /// <summary>
        /// Same value that SetBlankSeg and ReactRoomTag write as the room tag.
        /// </summary>
        public const int ROOM_TAG = 1;
        //--------------------
        private ScheduleSetupDB m_Database;
        //タグ
        private ScheduleCategory[] m_CategoryDB;
        //--------------------
        public ScheduleSetUpDataBase()
        {
        }
        /// <summary>
        /// The first pass counts runs of equal build priority per category to size m_Pack. The
        /// second pass collects each run's elements and, when the priority changes, stores the
        /// finished run as a pack created from the previous priority. A priority that reappears
        /// after a different one starts a new pack: priorities S, S, A, S give three packs.
        /// </summary>
        public override void SetUpResource(UnityEngine.Object pdataobj)
        {
            m_Database = pdataobj as ScheduleSetupDB;
            m_CategoryDB = new ScheduleCategory[2];
            m_CategoryDB[0] = new ScheduleCategory();
            m_CategoryDB[1] = new ScheduleCategory();
            int i;
            int j = -1;
            int k = -1;
            //数を調べる
            for (i = 0; i < m_Database.m_Params.Length; i++)
            {
                // The week flag feeds category 0 and the holiday flag category 1; each category
                // tracks its own previous priority in j and k.
                if (m_Database.m_Params[i].m_Week != (int)eXlsHoliday.None)
                {
                    if (m_Database.m_Params[i].m_BuildPriority != j)
                    {
                        m_CategoryDB[0].m_ListUpNum++;
                    }
                    j = m_Database.m_Params[i].m_BuildPriority;
                }
                if (m_Database.m_Params[i].m_Holyday != (int)eXlsHoliday.None)
                {
                    if (m_Database.m_Params[i].m_BuildPriority != k)
                    {
                        m_CategoryDB[1].m_ListUpNum++;
                    }
                    k = m_Database.m_Params[i].m_BuildPriority;
                }
            }
            for (i = 0; i < (int)m_CategoryDB.Length; i++)
            {
                m_CategoryDB[i].m_Pack = new ScheudlePackBase[m_CategoryDB[i].m_ListUpNum];
            }
            int crt;
            int crt2;
            List<ScheduleUpElement> pList = new List<ScheduleUpElement>();
            List<ScheduleUpElement> pList2 = new List<ScheduleUpElement>();
            ScheduleUpElement pelement = new ScheduleUpElement();
            j = -1;
            k = -1;
            crt = -1;
            crt2 = -1;
            for (i = 0; i < m_Database.m_Params.Length; i++)
            {
                if (m_Database.m_Params[i].m_Week != (int)eXlsHoliday.None)
                {
                    if (m_Database.m_Params[i].m_BuildPriority != j)
                    {
                        if (crt >= 0)
                        {
                            // Uses j, the previous row's priority, because the pack being closed
                            // is the run that just ended.
                            m_CategoryDB[0].m_Pack[crt] = ScheudlePackBase.Create(j);
                            m_CategoryDB[0].m_Pack[crt].m_List = pList.ToArray();
                            pList.Clear();
                        }
                        crt++;
                    }
                    pelement = new ScheduleUpElement();
                    pelement.SetUp(ref m_Database.m_Params[i]);
                    pList.Add(pelement);
                    j = m_Database.m_Params[i].m_BuildPriority;
                }
                if (m_Database.m_Params[i].m_Holyday != (int)eXlsHoliday.None)
                {
                    if (m_Database.m_Params[i].m_BuildPriority != k)
                    {
                        if (crt2 >= 0)
                        {
                            m_CategoryDB[1].m_Pack[crt2] = ScheudlePackBase.Create(k);
                            m_CategoryDB[1].m_Pack[crt2].m_List = pList2.ToArray();
                            pList2.Clear();
                        }
                        crt2++;
                    }
                    pelement = new ScheduleUpElement();
                    pelement.SetUp(ref m_Database.m_Params[i]);
                    pList2.Add(pelement);
                    k = m_Database.m_Params[i].m_BuildPriority;
                }
            }
            // Closes the final run of each category, which the loop never stores.
            m_CategoryDB[0].m_Pack[crt] = ScheudlePackBase.Create(j);
            m_CategoryDB[0].m_Pack[crt].m_List = pList.ToArray();
            pList.Clear();
            m_CategoryDB[1].m_Pack[crt2] = ScheudlePackBase.Create(k);
            m_CategoryDB[1].m_Pack[crt2].m_List = pList2.ToArray();
            pList2.Clear();
        }
        /// <summary>
        /// Maps a make point to the user schedule type; values outside the five listed stay Non.
        /// </summary>
        private static UserScheduleData.eType ChangeXlsKeyToType(int fmakewark)
        {
            UserScheduleData.eType crt = UserScheduleData.eType.Non;
            switch ((eXlsScheduleMakePoint)fmakewark)
            {
            case eXlsScheduleMakePoint.Sleep: crt = UserScheduleData.eType.Sleep; break;
            case eXlsScheduleMakePoint.Room: crt = UserScheduleData.eType.Room; break;
            case eXlsScheduleMakePoint.Content: crt = UserScheduleData.eType.Office; break;
            case eXlsScheduleMakePoint.Buf: crt = UserScheduleData.eType.Town; break;
            case eXlsScheduleMakePoint.Menu: crt = UserScheduleData.eType.System; break;
            }
            return crt;
        }
        //--------------------
        private bool CheckTownBuildToPoint(int fmakewark, ref TownAccessCheck.ChrCheckDataBase pchrparam, int ftagnameid)
        {
            // Sleep, Room and Menu are always available and Buf never is. Content needs at least
            // one built object with a non-zero point index whose build type maps to 0.
            int cnt;
            int loopmax;
            bool bret;
            bret = false;
            switch ((eXlsScheduleMakePoint)fmakewark)
            {
            case eXlsScheduleMakePoint.Sleep:
                bret = true;
                break;
            case eXlsScheduleMakePoint.Room:
                bret = true;
                break;
            case eXlsScheduleMakePoint.Content:
                UserTownData town = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
                //特別に町に建てたオブジェクトで作業できる場所
                loopmax = town.GetBuildObjectDataNum();
                UserTownData.BuildObjectData bdata;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    bdata = town.GetBuildObjectDataAt(cnt);
                    if (bdata.m_BuildPointIndex != 0 && TownUtility.GetPointToBuildType(bdata.m_BuildPointIndex) == 0 )
                    {
                        bret = true;
                        break;
                    }
                }
                break;
            case eXlsScheduleMakePoint.Buf:
                break;
            case eXlsScheduleMakePoint.Menu:
                bret = true;
                break;
            }
            return bret;
        }
        //--------------------
        public void CreateList(long fmanageid, long fsettime, ref UserScheduleData.ListPack pbase, bool fixroom)
        {
            // Builds a schedule only when the character's data exists; otherwise pbase is left
            // untouched. The holiday type of fsettime indexes m_CategoryDB, so it must be 0 or 1.
            // Each pack's ListUp runs in order, so Derive rows chain onto segments added by
            // earlier packs.
            int cnt;
            int loopmax;
            DatabaseManager dbM = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
            UserCharacterData charadata = UserCharaUtil.GetCharaData(fmanageid);
            int ncategory;
            if (charadata != null)
            {
                ncategory = ScheduleDataBase.GetScheduleHolyday().GetSecToHolydayType(fsettime);
                ScheduleUpParam addparam = new ScheduleUpParam(fmanageid);
                ScheduleCategory pCategory = m_CategoryDB[ncategory];
                TownAccessCheck.ChrCheckDataBase ccheck = new TownAccessCheck.ChrCheckDataBase(fmanageid);
                loopmax = pCategory.m_ListUpNum;
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    //結果だけしか記録しないので、取得したタグ情報は一切残さない
                    pCategory.m_Pack[cnt].ListUp(ref ccheck, addparam);
                }
                // Scales fsettime by 10,000,000, so 1 becomes 10,000,000; both timestamps start
                // out equal.
                pbase.m_SettingTime = fsettime * 1000L * 1000L * 10L;
                pbase.m_ChangeStateTime = fsettime * 1000L * 1000L * 10L;
                pbase.m_Table = addparam.CreateSheduleTable(fixroom);
            }
        }
        /// <summary>
        /// Finds the first row whose self tag is fscheduletag, then the first row with title ftitle
        /// and the same week and holiday flags, and returns that row's other tag. If either search
        /// finds nothing, fscheduletag is returned unchanged.
        /// </summary>
        public int ChangeFailTag(int fscheduletag, eTitleType ftitle)
        {
            int cnt;
            int loopmax;
            loopmax = m_Database.m_Params.Length;
            ushort tweek;
            ushort tholyday;
            bool bchk = false;
            tweek = 0;
            tholyday = 0;
            for (cnt = 0; cnt < loopmax; cnt++)
            {
                if (m_Database.m_Params[cnt].m_ScheduleTagSelf == fscheduletag)
                {
                    tweek = m_Database.m_Params[cnt].m_Week;
                    tholyday = m_Database.m_Params[cnt].m_Holyday;
                    bchk = true;
                    break;
                }
            }
            if (bchk == true)
            {
                for (cnt = 0; cnt < loopmax; cnt++)
                {
                    if (m_Database.m_Params[cnt].m_Content == (int)ftitle && m_Database.m_Params[cnt].m_Week == tweek && m_Database.m_Params[cnt].m_Holyday == tholyday)
                    {
                        fscheduletag = m_Database.m_Params[cnt].m_ScheduleTagOther;
                        bchk = true;
                        break;
                    }
                }
            }
            return fscheduletag;
        }
        //-------------------
        public void ChangeSegState(UserScheduleData.Seg pseg, int fchg)
        {
            // Sets the segment's type from the first row whose self tag is fchg; the tag is set to
            // fchg even when no row matches, and then the type is left as it was.
            int cnt;
            int loopmax;
            loopmax = m_Database.m_Params.Length;
            for (cnt = 0; cnt < loopmax; cnt++)
            {
                if (m_Database.m_Params[cnt].m_ScheduleTagSelf == fchg)
                {
                    pseg.m_Type = ChangeXlsKeyToType(m_Database.m_Params[cnt].m_MakePoint);
                    break;
                }
            }
            pseg.m_TagNameID = fchg;
        }
    }
}

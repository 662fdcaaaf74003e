/*
 * Converts between DateTime and a "base time", a count of 100-nanosecond ticks since the Unix
 * epoch, and keeps one managed base time sampled from the game server clock by SetMarkingTime. In
 * debug mode that sample comes from GetDebugTimeBase, which starts at the server time, adds the
 * server clock's forward movement scaled by m_DebugSpeed, and includes any shifts from
 * SetDebugAddTime. GetSystemTimeSec, GetSystemTimeMs and the GetManage methods only read the last
 * marked value, so they move only when SetMarkingTime runs.
 */
using System;
using UnityEngine;

namespace Star
{
    /// <summary>
    /// 時間関連統合クラス
    /// </summary>
    public static class ScheduleTimeUtil
    {
        /// <summary>
        /// Ticks per second and ticks per millisecond; dividing a base time by them gives seconds
        /// or milliseconds since the epoch.
        /// </summary>
        public const long BASE_TIME_SEC = 10000000L;
        public const long BASE_TIME_MS = 10000L;
        public const int TIME_HOUR = 3600;
        public static readonly DateTime UnitBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        static public long m_DebugDeltaTime;
        static public long ms_BackTimeKey;
        static public long m_SettingTimeBase;
        static public bool m_DebugSetUp;

        static public bool m_MainDebug = false;
        static public float m_DebugSpeed = 1.0f;

        static long GetUniversalTime()
        {
            // Converts to UTC before subtracting, whereas GetLocalTimeBase uses ServerTime's ticks
            // as they are.
            return (SingletonMonoBehaviour<GameSystem>.Inst.ServerTime.ToUniversalTime().Ticks - UnitBaseTime.Ticks) / BASE_TIME_SEC;
        }

        /// <summary>
        /// 現在のサーバ時間を起点として取得する
        /// </summary>
        static long GetLocalTimeBase()
        {
            return SingletonMonoBehaviour<GameSystem>.Inst.ServerTime.Ticks - UnitBaseTime.Ticks;
        }

        /// <summary>
        /// デバッグの進み度合いを計算する処理
        /// </summary>
        static long GetDebugTimeBase()
        {
            long fdelta;
            long fnow = SingletonMonoBehaviour<GameSystem>.Inst.ServerTime.Ticks;

            // The first debug sample seeds the debug clock with the current server time.
            if (!m_MainDebug)
            {
                m_DebugDeltaTime = GetLocalTimeBase();
                m_MainDebug = true;
            }
            fdelta = 0;
            // The first sample adds no elapsed time because there is no earlier time to subtract, and
            // a server time set back by a reply adds none either, so the debug clock never runs back.
            if (ms_BackTimeKey != 0 && fnow > ms_BackTimeKey)
            {
                // With a speed of 2 and one second of server time between samples, fdelta is
                // 10,000,000 ticks and the debug clock gains 20,000,000.
                fdelta = (fnow - ms_BackTimeKey);
            }
            ms_BackTimeKey = fnow;
            //デバック経過時間加算
            m_DebugDeltaTime += (long)(fdelta * m_DebugSpeed);

            return m_DebugDeltaTime;
        }

        /// <summary>
        /// 現在の管理用タイマーを秒単位の数値に変換して返す処理
        /// </summary>
        static public long GetSystemTimeSec()
        {
            return (m_SettingTimeBase / BASE_TIME_SEC);
        }

        /// <summary>
        /// 現在の管理用タイマーをミリ秒単位の数値に変換して返す処理
        /// </summary>
        static public long GetSystemTimeMs()
        {
            return (m_SettingTimeBase / BASE_TIME_MS);
        }

        /// <summary>
        /// 現在マネージャーに設定されているベース時間をリターンする処理
        /// </summary>
        static public long GetSystemTimeBase()
        {
            // Seeded on first read while the value is still zero.
            if (m_SettingTimeBase == 0)
            {
                m_SettingTimeBase = GetLocalTimeBase();
            }

            return m_SettingTimeBase;
        }

        static public int GetTimeCalcMode()
        {
            int fmode = 0;

            if (m_DebugSetUp)
            {
                // Mode 1 is debug time and mode 0 is server time, matching the choice in
                // SetMarkingTime.
                fmode = 1;
            }

            return fmode;
        }

        /// <summary>
        /// 現時点の時間をベース時間として記録する処理
        /// </summary>
        static public void SetMarkingTime()
        {
            long fbase;

            if (m_DebugSetUp)
            {
                fbase = GetDebugTimeBase();
            }
            else
            {
                fbase = GetLocalTimeBase();
            }

            //アプリ内で管理している時間をセットする
            m_SettingTimeBase = fbase;
        }

        /// <summary>
        /// デバック中のタイマーの進み方
        /// </summary>
        static public void SetDebugSpeed(float fspeed)
        {
            m_DebugSpeed = fspeed;
        }
        /// <summary>
        /// デバック中の時間を加算する処理
        /// </summary>
        static public void SetDebugAddTime(int fday, int fhour, int fminute)
        {
            long ftime = fminute * 60;
            ftime += fhour * 60 * 60;
            // For 1 day, 2 hours and 3 minutes this gives 180 + 7,200 + 86,400 = 93,780 seconds,
            // which is then scaled to ticks.
            ftime += fday * 24 * 60 * 60;

            m_DebugDeltaTime += (ftime * ScheduleTimeUtil.BASE_TIME_SEC);
        }

        static public void ResetBaseTime(int fday, int fhour, int fminute)
        {
            DateTime fnow = SingletonMonoBehaviour<GameSystem>.Inst.ServerTime;

            // Keeps today's server date with the given hour and minute. Both the base time and the
            // debug clock are set, and the debug clock is marked started so GetDebugTimeBase will
            // not reseed it.
            DateTime ftimes = new DateTime(fnow.Year, fnow.Month, fnow.Day, fhour, fminute, 0, DateTimeKind.Utc);
            m_SettingTimeBase = m_DebugDeltaTime = ftimes.Ticks - UnitBaseTime.Ticks;
            m_MainDebug = true;
        }

        /// <summary>
        /// 一番数小さな時間（分）の計算方法
        /// </summary>
        static public int GetDayTimeMinute(long ftime)
        {
            // Takes seconds since the epoch; 90,061 gives 90,061 % 86,400 = 3,661 seconds into the
            // day, which is minute 61.
            return (int)(ftime % (24 * 60 * 60)) / 60;
        }
        static public int GetDayTimeSec(long ftime)
        {
            return (int)(ftime % (24 * 60 * 60));
        }

        static public long GetDayKey(long ftime)
        {
            // Whole days since the epoch; 90,061 seconds gives day key 1.
            return ftime / (24 * 60 * 60);
        }

        static public int ChangeUnitTimeMinute(int fday, int fhour, int fminute)
        {
            return ((fday * 60 * 24) + (fhour * 60) + fminute);
        }

        static public int ChangeUnitTimeSec(int fday, int fhour, int fminute)
        {
            return ((fday * TIME_HOUR * 24) + (fhour * TIME_HOUR) + (fminute * 60));
        }

        static public long ChangeUnitTimeSecToBase(long fsec)
        {
            // Multiplies by 10,000,000, the same factor as BASE_TIME_SEC.
            return fsec * 1000 * 1000 * 10;
        }

        static public DateTime ChangeBaseTimeToDateTime(long fbasetime)
        {
            return DateTime.FromBinary(fbasetime + UnitBaseTime.Ticks);
        }

        static public long DebugUnitTimeSec(int fmonth, int fday, int fhour, int fminute, int fsec)
        {
            // Defaults come from the device's local date, where zero month or day means the
            // current one, and the result is seconds since the epoch with the inputs read as UTC.
            DateTime fnow = DateTime.Now;

            if (fmonth == 0)
            {
                fmonth = fnow.Month;
            }
            if (fday == 0)
            {
                fday = fnow.Day;
            }

            DateTime ftimes = new DateTime(fnow.Year, fmonth, fday, fhour, fminute, fsec, DateTimeKind.Utc);
            return (ftimes.Ticks - UnitBaseTime.Ticks) / ScheduleTimeUtil.BASE_TIME_SEC;
        }

        static public DateTime GetManageUnixTime()
        {
            DateTime ftime = DateTime.FromBinary(m_SettingTimeBase + UnitBaseTime.Ticks);
            return ftime;
        }
        static public DateTime GetManageUniversalTime()
        {
            DateTime ftime = DateTime.FromBinary(m_SettingTimeBase + UnitBaseTime.Ticks);
            return ftime;
        }

        static public DateTime GetMsTimeToDateTime(long ftimes)
        {
            // Milliseconds times 10,000 gives ticks, and the epoch is added back.
            DateTime ftime = DateTime.FromBinary((ftimes * (1000 * 10)) + UnitBaseTime.Ticks);
            return ftime;
        }
        static public void SetDebugMode(bool fena)
        {
            m_DebugSetUp = fena;
        }
    }
}

/*
 * Keeps the game clocks and drives per-frame work. Static properties derive local and server
 * second-based timestamps from Unity's unscaled play time plus a start offset, and SyncServerTime
 * re-anchors the server offset. Each Update fires the due alarms from a list kept sorted by
 * timestamp, removes them after the scan, then ticks every registered ITick with the frame delta.
 * Initialize must run before Update or any Register call, because it creates all three lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Util;

namespace Galletor.Hunter.Framework.GameTime
{
    [SingletonMono(Hierarchy = "Framework")]
    public class TimeManager : MonoBehaviour
    {
        /// <summary>
        /// Captured once when the type initializes, so NowLocal is that wall-clock second plus
        /// elapsed play seconds rather than a fresh clock read.
        /// </summary>
        private static readonly int _localStart = TimeUtil.DateTimeToTimestamp(DateTime.Now);
        /// <summary>
        /// -1 means never synced; NowServer and NowServerMs fall back to local time while this is
        /// zero or below.
        /// </summary>
        private static int _serverStart = -1;
        /// <summary>
        /// Allowed drift in seconds before a later sync moves the server offset.
        /// </summary>
        public static int TolerantTime = 3;

        private List<Alarm> _waitForRemoveAlarm;
        private List<ITick> _tickObjs;
        private List<Alarm> _alarms;

        public static void SyncServerTime(int time)
        {
            if (time > 0)
            {
                // The first sync always anchors; later ones only when drift exceeds TolerantTime.
                // With tolerance 3 and a computed time of 1002, a server time of 1000 keeps the
                // offset, while 1005 re-anchors it.
                if (_serverStart == -1 || Mathf.Abs(time - NowServer) > TolerantTime)
                {
                    // Stores the server time at play start, so NowServer equals _serverStart +
                    // NowGame from here on.
                    _serverStart = time - NowGame;
                }
            }
        }

        public static int NowGame
        {
            // Truncated to whole seconds, and unscaled, so changing Time.timeScale does not slow
            // these clocks.
            get { return (int)Time.unscaledTime; }
        }

        public static int NowLocal
        {
            get { return _localStart + NowGame; }
        }

        public static long NowLocalMs
        {
            // Multiplies as long so seconds*1000 cannot overflow int, and takes the millisecond
            // part straight from unscaledTime instead of the truncated NowGame.
            get { return _localStart * 1000L + (long)(Time.unscaledTime * 1000); }
        }
        public static int NowServer
        {
            get
            {
                if (_serverStart <= 0)
                {
                    return NowLocal;
                }
                return _serverStart + NowGame;
            }
        }

        public static long NowServerMs
        {
            get
            {
                if (_serverStart <= 0)
                {
                    return NowLocalMs;
                }
                return _serverStart * 1000L + (long)(Time.unscaledTime * 1000);
            }
        }
        

        private void Update()
        {
            long nowMS = NowServerMs;
            for (int i = 0; i < _alarms.Count; i++)
            {
                Alarm alarm = _alarms[i];
                // The list is sorted ascending, so the first alarm still in the future ends the
                // scan.
                if (alarm.Timestamp > nowMS)
                {
                    break;
                }
                alarm.Handler.Invoke();
                // Removal waits until after the loop so the loop index stays valid.
                _waitForRemoveAlarm.Add(alarm);
            }

            foreach (Alarm alarm in _waitForRemoveAlarm)
            {
                _alarms.Remove(alarm);
            }
            _waitForRemoveAlarm.Clear();

            foreach (var tickObj in _tickObjs)
            {
                // Ticks get the scaled Time.deltaTime, unlike the unscaled clocks above.
                tickObj.Tick(Time.deltaTime);
            }
        }

        public void RegisterTick(ITick tickObj)
        {
            if (!_tickObjs.Contains(tickObj))
            {
                _tickObjs.Add(tickObj);
            }
        }

        public void UnRegisterTick(ITick tickObj)
        {
            if (_tickObjs.Contains(tickObj))
            {
                _tickObjs.Remove(tickObj);
            }
        }

        public void Initialize()
        {
            _tickObjs = new List<ITick>();
            _alarms = new List<Alarm>();
            _waitForRemoveAlarm = new List<Alarm>();
        }

        public void RegisterAlarm(Alarm alarm)
        {
            if (_alarms.Contains(alarm))
            {
                return;
            }

            // Inserts before the first strictly later alarm to keep ascending order; an alarm with
            // an equal timestamp goes after the existing ones, so ties fire in registration order.
            bool isAdd = false;
            for (int i = 0; i < _alarms.Count; i++)
            {
                if (_alarms[i].Timestamp > alarm.Timestamp)
                {
                    isAdd = true;
                    _alarms.Insert(i, alarm);
                    break;
                }
            }

            if (!isAdd)
            {
                _alarms.Add(alarm);
            }
        }

        public void UnRegisterAlarm(Alarm alarm)
        {
            if (_alarms.Contains(alarm))
            {
                _alarms.Remove(alarm);
            }
        }

        public static TimeManager Instance
        {
            get { return SingletonMono.GetInstance<TimeManager>(); }
        }
    }
}

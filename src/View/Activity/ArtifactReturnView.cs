/*
 * Lists artifact-level return rewards and counts down the activity's remaining time. Init asks the
 * server for the reward list and end time. SetGrid then builds one ArtifactReturnDetail per entry,
 * and RefreshTime draws the countdown and rule text. RefreshTime reschedules itself through
 * registerAlarm, which keeps a single pending alarm in _lastAlarm, and OnDisable cancels that
 * alarm.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.GameTime;
using System;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Activity
{
    public class ArtifactReturnView : MonoBehaviour
    {
        
        public Text TitleText;
        
        public Text RuleText;

        public GameObject Grid;
        /// <summary>
        /// Raw server entries; SetGrid reads type, lv, status and an optional desc from each.
        /// </summary>
        private List<JsonData> ArtifactList;
        /// <summary>
        /// Seconds left: server end time minus current server time, then reduced by RefreshTime
        /// each time its alarm fires.
        /// </summary>
        private int _remainTime;
        private Alarm _lastAlarm;
        /// <summary>
        /// Holds the last non-empty desc from the list and is appended to the rule text on every
        /// refresh.
        /// </summary>
        private string ruleTextString;

        public ArtifactReturnView()
        { }

        public void Init()
        {
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "artifact return title");
            HTTP.JsonAct("?act=User.showArtifactLv", null, (ret) =>
            {
                ArtifactList = ret.data["list"].asList();
                _remainTime = (int)ret.data["endTime"] - TimeManager.NowServer;
                
                SetGrid();
                RefreshTime();
            });
        }

        private void SetGrid()
        {
            foreach (JsonData item in ArtifactList)
            {
                // Artifact sid is type times 1000 plus level, e.g. type 3 with lv 5 gives 3005.
                int sid = (int)item["type"] * 1000 + (int)item["lv"];
                // Each non-empty desc overwrites the previous one, so the rule text comes from the
                // last entry in list order that has one.
                if (item["desc"]!=null && !string.IsNullOrEmpty(item["desc"].GetType<string>()))
                {
                    ruleTextString = item["desc"].GetType<string>();
                }
                GameObject tmpDetail = DisplayUtils.CreateUiToParent("GUI/Activity/ArtifactReturnDetail", Grid.transform);
                tmpDetail.GetComponent<ArtifactReturnDetail>().Init(sid, (int)item["status"]);
            }
        }

        private void RefreshTime()
        {
            //剩余时间：
            TimeSpan endtime = new TimeSpan(0);
            // The first call aligns ticks to whole minutes. With 125 s left it shows 2 min,
            // subtracts 5 s and fires again in 5 s, and later calls subtract 60 and fire every
            // minute. With 120 s left, Seconds is 0, so a full 60 s step is used instead.
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    endtime = new TimeSpan(0, 0, _remainTime);
                    int sec = endtime.Seconds == 0 ? 60 : endtime.Seconds;
                    _remainTime -= sec;
                    registerAlarm(TimeManager.NowServerMs + sec * 1000);
                }
                else
                {
                    _remainTime -= 60;
                    endtime = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                }
            }
            // When no time remains, endtime stays zero, so zero days, hours and minutes are shown
            // and no further alarm is registered.
            RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", endtime.Days, endtime.Hours, endtime.Minutes);
            // The text is rebuilt from scratch each tick, so the rule section appears only once.
            RuleText.text = RuleText.text+"\n"+ Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "artifactReturnRule")+ ruleTextString;
        }

        private void registerAlarm(long time)
        {
            // Cancelling the old alarm first keeps at most one pending refresh registered by this
            // view.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            // Stops the pending refresh while the view is hidden.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
        }
    }
}

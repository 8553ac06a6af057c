/*
 * Shows a breakdown of experience bonuses, with live countdowns for timed skill buffs. Init
 * fetches the data once, and SetText writes amounts into NumText and timers into TimeText as
 * parallel columns, line for line. Update adds elapsed server seconds to _lastTime and calls
 * SetText again, so countdowns tick down without new requests.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatExpDialog")]
    public class CombatExpDialog : DialogBase
    {
        public Text TopNameText;
        public Text NumText;
        public Text TimeText;

        JsonData _expData;
        /// <summary>
        /// Seconds elapsed since the data was fetched; it is subtracted from each buff's "expire"
        /// value.
        /// </summary>
        int _lastTime;
        /// <summary>
        /// Server time at the last redraw, which Update measures elapsed time against.
        /// </summary>
        long Servertime;

        bool HasTime = false;
        public void Init()
        {
            HTTP.JsonAct("?act=User.showExpAdd", null, ret =>
            {
                _expData = ret.data;
                _lastTime = 0;
                TopNameText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog", "combat exp top", ret.data["totalAddExp"]);
                SetText();
            });
        }

        void SetText()
        {
            Servertime = TimeManager.NowServer;
            NumText.text = _expData["vipAddExp"] + "\n";
            NumText.text += _expData["teamAddExp"] + "\n";
            // Month buffs are picked by type, 0 and then 2, each adding one line after the VIP and
            // team lines.
            List<JsonData> buffList = _expData["buffAddMonthList"].asList();
            JsonData monthdata = buffList.Find((moonthdata) =>
            {
                if ((int)moonthdata["type"] == 0) return true;
                else return false;
            });
            NumText.text += monthdata["exp"] + "\n";
            monthdata = buffList.Find((moonthdata) =>
            {
                if ((int)moonthdata["type"] == 2) return true;
                else return false;
            });
            NumText.text += monthdata["exp"] + "\n";

            // Four blank lines skip the VIP, team and two month lines, so the first timer lines up
            // with the first skill buff amount.
            TimeText.text = "\n\n\n\n";
            List<JsonData> SkillBuffList = _expData["skillExpAddList"].asList();
            // Sorting by ascending buffId keeps the rows in the same order across redraws.
            SkillBuffList.Sort((buff1, buff2) =>
            {
                if ((int)buff1["buffId"] < (int)buff2["buffId"])
                    return -1;
                else return 1;
            });
            for (int i = 0; i < SkillBuffList.Count; i++)
            {
                NumText.text += SkillBuffList[i]["exp"];

                // Remaining time is expire minus elapsed, clamped at 0. For example, expire 90061
                // with _lastTime 0 formats as 25:01:01, because days are folded into the hours
                // field.
                int lastTime = (SkillBuffList[i]["expire"].GetType<int>() - _lastTime) >= 0 ? SkillBuffList[i]["expire"].GetType<int>() - _lastTime : 0;
                if (lastTime > 0)
                {
                    HasTime = true;
                }
                TimeSpan _spanTimer = new System.TimeSpan(0, 0, lastTime);
                TimeText.text += String.Format("{0}:{1}:{2}", (_spanTimer.Days * 24 + _spanTimer.Hours).ToString("D2"), _spanTimer.Minutes.ToString("D2"), _spanTimer.Seconds.ToString("D2"));
                if (i != SkillBuffList.Count - 1)
                {
                    NumText.text += "\n";
                    TimeText.text += "\n";
                }
            }
        }

        void Update()
        {
            if (HasTime)
            {
                // Redraws only once the server clock has moved. SetText resets Servertime, so each
                // elapsed second is counted once.
                if (TimeManager.NowServer - Servertime > 0)
                {
                    _lastTime += (int)(TimeManager.NowServer - Servertime);
                    SetText();
                }
            }
          
        }

        protected override void Awake()
        {
            base.Awake();
            CachedTransform.FindChild("NameText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("dialog", "combat exp name");
        }
    }
}

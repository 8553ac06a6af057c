/*
 * Shows the single-server recharge rebate activity. Init loads the type-1 recharge tiers from
 * static data and asks the server for the remaining time and each tier's state. RefreshTime then
 * draws the countdown, and CreateRecharge builds one detail row for each tier the server returned.
 * The countdown runs on a single alarm that calls RefreshTime again, so each call shortens
 * _remainTime and schedules the next tick. OnDisable unregisters that alarm.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateView:MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        private List<RechargeActivityVO> _singleServerRecharge;
        private int _remainTime;
        private List<JsonData> _rechargeList;
        private Alarm _lastAlarm;

        public void Init()
        {
            _singleServerRecharge = Singleton<StaticHttpData>.Instance.GetRechargeByType(1);
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "single rebate title");
            HTTP.JsonAct("?act=Recharge.main", null, ret =>
                                                     {
                                                         _remainTime = (int) ret.data["rechargeType"].asList().Find(re => (int) re["type"] == 1)["remainTime"];
                                                         _rechargeList = ret.data["rechargeList"].asList();
                                                         RefreshTime();
                                                         CreateRecharge();
                                                     });
        }

        //显示时间
        private void RefreshTime()
        {
            TimeSpan ts = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    // On the first tick the next alarm is aligned to the next whole minute. For
                    // example, 3725 s is 1 h 2 m 5 s, so 1 h 2 m is shown, _remainTime becomes
                    // 3720 and the alarm fires in 5 s. A seconds part of 0 waits a full 60 s
                    // instead.
                    ts = new TimeSpan(0, 0, _remainTime);
                    int count = ts.Seconds == 0 ? 60 : ts.Seconds;
                    _remainTime -= count;
                        registerAlarm(TimeManager.NowServerMs + count*1000);
                    
                }
                else
                {
                    // Later ticks step a whole minute, so _remainTime stays a multiple of 60 and
                    // reaches exactly 0. Continuing the example, the 5 s alarm leaves 3660 and
                    // shows 1 h 1 m. Once the value is 0, the next call registers no further
                    // alarm.
                    _remainTime -= 60;
                        ts = new TimeSpan(0, 0, _remainTime);
                        registerAlarm(TimeManager.NowServerMs + 60*1000);
                    
                }
            }
            // With no time left, ts stays zero and 0 days, hours and minutes are shown.
            RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", ts.Days, ts.Hours, ts.Minutes);
            RuleText.text += "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "rebate rule");
        }

        //创建充值档次
        private void CreateRecharge()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);
            for (int i = 0; i < _singleServerRecharge.Count; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/SingleRebateDetail", Grid.transform);
                var temp = _rechargeList.Find(item => (int) item["sid"] == _singleServerRecharge[i].sid);
                // A tier the server did not return has its row destroyed again. Matched rows
                // receive Init as their callback, so they can reload the whole view.
                if (temp != null)
                {
                    go.GetComponent<SingleRebateDetail>().Init(_singleServerRecharge[i].sid, (int) temp["status"], (int) temp["receive_num"], Init);
                }
                else
                {
                    Destroy(go);
                }
            }
        }

        //注册报时间
        private void registerAlarm(long time)
        {
            // Only one alarm is pending at a time, because the previous one is dropped before the
            // new one is registered.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
        }
    }
}

/*
 * Shows consume-rebate tiers with a countdown. Init loads the type-3 recharge configs from static
 * data, then asks the server for the current recharge state. The reply supplies the remaining time
 * of the type-3 entry and the progress of each tier. RefreshTime draws the countdown and
 * reschedules it through a single tracked alarm. CreateRecharge rebuilds the tier rows and hands
 * each row Init as a callback, so a row can reload the whole view.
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
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.GameTime;
using System;

namespace Galletor.Hunter.View.Activity
{
    public class ConsumeRebateView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        /// <summary>
        /// Static tier definitions; their order sets the order of rows in the grid.
        /// </summary>
        private List<RechargeActivityVO> _comsumeServerRecharge;
        private int _remainTime;
        /// <summary>
        /// Server-side tier states, matched to the static configs by sid.
        /// </summary>
        private List<JsonData> _rechargeList;

        //时间
        private Alarm _lastAlarm;

        public ConsumeRebateView()
        {}

        public void Init()
        {
            _comsumeServerRecharge = Singleton<StaticHttpData>.Instance.GetRechargeByType(3);
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "consume rebate title");
            HTTP.JsonAct("?act=Recharge.main", null, (ret) =>{
                // Remaining time is read from the rechargeType entry whose type is 3, the same
                // type used for the static configs.
                _remainTime = (int)ret.data["rechargeType"].asList().Find((re)=> { if((int)re["type"]==3){ return true; }return false; })["remainTime"];
                _rechargeList = ret.data["rechargeList"].asList();
                RefreshTime();
                CreateRecharge();
            });
        }

        private void RefreshTime()
        {
            //剩余时间：
            TimeSpan endtime = new TimeSpan(0);
            // Same minute-aligned scheme as other activity views. With 3725 s left, the first tick
            // shows 1 h 2 min, trims the odd 5 s and fires in 5 s, and each later tick removes 60
            // s.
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
            // Only days, hours and minutes are shown; seconds never appear.
            RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", endtime.Days, endtime.Hours, endtime.Minutes);
            RuleText.text = RuleText.text + "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "consume rule");
        }

        private void CreateRecharge()
        {
            // Clearing first lets Init run again through a row callback without duplicating rows.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            
            for (int i = 0; i < _comsumeServerRecharge.Count; i++)
            {
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/RebateDetail", Grid.transform); 
                // Find runs synchronously, so the lambda reads the current value of i.
                JsonData tmpRecharge= _rechargeList.Find(recharge => { if((int)recharge["sid"]== _comsumeServerRecharge[i].sid) {return true; }return false;});
                if (tmpRecharge != null)
                {
                    // The row gets the sid, claim status, receive count and Init, which it can
                    // call to refresh this whole view.
                    item.GetComponent<RebateDetailView>().Init(_comsumeServerRecharge[i].sid,(int)tmpRecharge["status"], (int)tmpRecharge["receive_num"], Init);
                }
                else
                {
                    // A configured tier with no server entry is removed, so only tiers the server
                    // reports remain in the grid.
                    GameObject.Destroy(item);
                }
            }
        }

        #region 时间相关
        private void registerAlarm(long time)
        {
            // Cancel before replacing so only the newest alarm stays registered.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            // Stops the countdown refresh while the view is hidden.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
        }
        #endregion
    }
}

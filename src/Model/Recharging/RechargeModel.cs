/*
 * Runs a purchase. CreateOrder asks the server for an order id, then either hands payment to the
 * SDK path with a product id chosen by platform, or calls the platform recharge and starts polling
 * the order. Polling goes through a single TimeManager alarm that fires GetOrderState, which
 * re-arms itself while the order is pending. It stops once the status settles or the time window
 * started by CreateOrder runs out. OnSinglePaySuccess posts a payment receipt to the server,
 * skipping a receipt identical to the last one posted.
 */
using System;
using System.Text;
using UnityEngine;
using anysdk;
using LitJson;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Recharging
{
    public class RechargeModel : Singleton<RechargeModel>, IModel
    {
        /// <summary>
        /// Set by each successful CreateOrder and read by every poll, so a new order replaces the
        /// one being polled.
        /// </summary>
        private string orderId = string.Empty;
        /// <summary>
        /// Base64 form of the last receipt posted, used to drop repeats.
        /// </summary>
        private string postDataStr = string.Empty;
        int time = 0;
        /// <summary>
        /// Server time when the current order was created; polling stops once NowServer is more
        /// than 600 past it.
        /// </summary>
        int startTime = 0;
        /// <summary>
        /// The one pending poll alarm, kept so that registering again can cancel it first.
        /// </summary>
        private Alarm alarm;
        public RechargeModel()
        {
           
        }

        public void CreateOrder(RechargeVO info)
        {
            // Resetting the start time here gives each new order a fresh polling window.
            time = 0;
            startTime = TimeManager.NowServer;
            MLogger.Log("CreateOrder");
            SppModel.Instance.CreateOrder(info, (SppResponse ret) =>
            {
                // A nonzero code shows the server's message and starts no payment or polling.
                if (ret.code != 0)
                {                   
                    Singleton<TopMsgController>.Instance.showMsg(ret.msg);
                    return;
                }
                orderId = ret.data["orderId"].GetType<string>();
                MLogger.Log("CreateOrder:" + orderId);
                if(MpassportController.Instance().IsAnySDK)
                {
                    var _reuslt = "";
                    // Three platforms use their own product id field from RechargeVO; every other
                    // platform gets info.id.
                    switch (MpassportController.Instance().PlatFormName)
                    {
                        case allSdk.PlatformNameEnum.Leiting: _reuslt = info.cc_productid.ToString(); break;
                        case allSdk.PlatformNameEnum.YYH: _reuslt = info.yyh_productid.ToString(); break;
                        case allSdk.PlatformNameEnum.Pyw: _reuslt = info.pyw_productid; break;
                        default: _reuslt = info.id.ToString(); break;
                    }                  
                    var userM = UserModel.Instance;
                    AnySDKManager.Instance.Pay(_reuslt, info.product_name, info.rmb.ToString(),
                        "1", Singleton<LanguageSystem>.Instance.getText("common", "diamond"), "10", userM.Uid,
                        userM.UserName, userM.Level.ToString(), userM.Diamond.ToString(), LoginModel.Instance.CurrentServer.serverId.ToString(), orderId);
                }
                else if(MpassportController.Instance().IsPlatReady)
                {
                    MpassportController.Instance().Recharge(info, ret.data);
                    
                    // Only this path polls the order state; the SDK path above does not start
                    // polling.
                    RegisterAlarm();
                }
                return;
            });
        }

        private void OnSinglePaySuccess(string receipt)
        {
            // Any failure while parsing or posting is caught and ignored, so no error reaches the
            // caller.
            try
            {
                JsonData result = LitJson.JsonParse.decode(receipt);
                string receiptstr = result["receipt"].GetType<string>();
                byte[] bytes = Encoding.Default.GetBytes(receiptstr);
                // A receipt whose encoding matches the last posted one is ignored, so repeated
                // callbacks post it only once.
                if (postDataStr == Convert.ToBase64String(bytes)) return;

                postDataStr = Convert.ToBase64String(bytes);
                WWWForm postData = new WWWForm();               
                postData.AddField("receipt", postDataStr);               
                HTTP.JsonAct("?act=User.payIOS", postData, retjd =>
                {
                    DialogSystem.Instance.ShowConfirmDialog("充值成功");
                });
            }
            catch
            { }
        }

        private void RegisterAlarm()
        {
            // Cancelling the old alarm keeps a single poll pending.
            if (alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(alarm);               
            }
            // The alarm time is NowServer plus 3, scaled by 1000 as a long: with NowServer at 1000
            // it fires at 1003000.
            alarm = new Alarm((TimeManager.NowServer + 3) * 1000L, GetOrderState);
            TimeManager.Instance.RegisterAlarm(alarm);
        }

        private void GetOrderState()
        {
            time++;
            // With startTime 1000, a poll at 1601 returns without asking the server, which ends
            // the polling loop.
            if (TimeManager.NowServer - startTime > 600)
            {
                return;
            }
            SppModel.Instance.GetOrder(orderId, (SppResponse ret) =>
            {
                // Status 0 re-arms the alarm for another poll; statuses 1, 2 and 3 show a dialog
                // and end polling, and any other value ends it silently.
                switch ((int)ret.data["status"])
                {
                    case 0:
                        RegisterAlarm();
                        break;
                    case 1:
                        // Success moves FirstGiftStatue from 0 to 2 and leaves other values
                        // untouched, then refreshes user info from the server.
                        if (HUDController.Instance.FirstGiftStatue == 0)
                            HUDController.Instance.FirstGiftStatue = 2;
                        DialogSystem.Instance.ShowConfirmDialog("充值成功");
                        Singleton<UserModel>.Instance.RequestUserInfo();
                        break;
                    case 2:
                        DialogSystem.Instance.ShowConfirmDialog("充值失败");
                        break;
                    case 3:
                        DialogSystem.Instance.ShowConfirmDialog("订单已完成");
                        break;
                }
            });

        }
    }
}

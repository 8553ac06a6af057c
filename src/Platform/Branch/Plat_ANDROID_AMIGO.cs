/*
 * Adapts an Android login and payment SDK to IMpassport, and all getters return one shared SDK
 * object. LoginSuccess stores the login JSON and its key map, and it also keeps the player id.
 * PayPlat later adds that player id to the server order request. GetRechargeVO then passes the
 * server's order id and submit time to the SDK. Calling PayPlat before LoginSuccess would post a
 * null player id.
 */
using System.Collections.Generic;
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_AMIGO : IMpassport
    {
        /// <summary>
        /// Maps login JSON keys to form field names, plus the raw JSON under "message"; it is set
        /// by LoginSuccess.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidAMIGO plat = new AndroidAMIGO();
        /// <summary>
        /// Taken from the login JSON in LoginSuccess and read by PayPlat; it is null until a login
        /// has succeeded.
        /// </summary>
        private string playId;

        #region IMpassport 实现

        public PlatFormMode PlatFormID
        {
            get { return PlatFormMode.ANDROID_AMIGO; }
        }

        public PlatformNameEnum PlatFormName
        {
            get { return PlatformNameEnum.ANDROID_AMIGO; }
        }

        public UserManagerMode UserManageStatus
        {
            get { return UserManagerMode.UserCenter; }
        }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter();
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            // A new map on each login; playId and token are posted under their own names.
            loginDict = new Dictionary<string, string>();
            loginDict.Add("playId", "playId");
            loginDict.Add("token", "token");
            loginDict.Add("message", message);
            var data = JsonParse.decode(loginDict["message"]);
            playId = data["playId"].GetType<string>();
            // The label is fixed and does not depend on the message.
            return "金立用户";
        }

        public void LoginPlat(WWWForm form)
        {
            // Posts each mapped key except "message", with its value read from the decoded login
            // JSON.
            var data = JsonParse.decode(loginDict["message"]);
            foreach (var key in loginDict.Keys)
            {
                if (!key.Equals("message"))
                {
                    form.AddField(loginDict[key], data[key].GetType<string>());
                }
            }
        }

        public void PayPlat(WWWForm form, RechargeVO goods)
        {
            // Adds the player id, the price as goods.rmb and a subject made from the diamond count
            // and the localized diamond word to the order request.
            form.AddField("player_id", playId);
            form.AddField("deal_price", goods.rmb);
            form.AddField("subject", goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"));
        }

        public IPlatform GetUserCenterVO()
        {
            return plat;
        }

        public IPlatform GetLogoutVO()
        {
            return plat;
        }

        public bool needGetServerOrder
        {
            get { return true; }
        }

        public bool UseMuhePP
        {
            get { return false; }
        }

        public string getOrderPath
        {
            get { return null; }
        }

        public IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null)
        {
            // Logs each recharge request at warning level.
            MLogger.LogWarning("Plat_ANDROID_AMIGO, GetRechargeVO");
            // Both orderId and submit_time have to be in the order response; they are passed to
            // the SDK unchanged.
            var OrderID = orderData["orderId"].GetType<string>();
            var submit_time = orderData["submit_time"].GetType<string>();
            plat.setPayParameter(OrderID, submit_time);
            return plat;
        }

        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
        }
        
        public string GetPayListPath
        {
            get { return string.Empty; }
        }
        public bool useDefaultQuit 
        {
            get { return true; } 
        }
        public void QuiteAction () 
        {
        }
        
        public void HomeInputAction()
        {
        }

        public void freeCashAction()
        {
        }
        
        public bool ViewFreeCash 
        {
            get { return false; } 
        }

        public void CheckWallow()
        {
        }

        public void ShowWallowAuthentication()
        {
        }
        
        #endregion
    }
}

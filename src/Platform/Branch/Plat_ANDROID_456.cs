/*
 * Adapts one Android login and payment SDK to IMpassport, and every Get...VO method returns the
 * same SDK object. LoginSuccess has to run first: it stores the raw login JSON and a map from JSON
 * keys to form field names. LoginPlat and GetRechargeVO read that map later. Recharge details are
 * set on the SDK object just before it is returned, and most other members are empty or return
 * fixed values.
 */
using System.Collections.Generic;
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_456 : IMpassport
    {
        /// <summary>
        /// Maps each JSON key of the login message to the form field it is posted as, plus a
        /// "message" entry with the raw JSON. It stays null until LoginSuccess runs.
        /// </summary>
        private Dictionary<string, string> loginDict;
        /// <summary>
        /// A single SDK instance shared by init, login, user centre, logout and recharge, so
        /// parameters set by one call stay on it for the next.
        /// </summary>
        private Android456 plat = new Android456();

        #region IMpassport 实现

        public PlatFormMode PlatFormID
        {
            get { return PlatFormMode.ANDROID_456; }
        }

        public PlatformNameEnum PlatFormName
        {
            get { return PlatformNameEnum.ANDROID_MoHe; }
        }

        public UserManagerMode UserManageStatus
        {
            get { return UserManagerMode.UserCenter; }
        }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter(0, "YOUR_456_APP_KEY");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            // A new dictionary on each call, so a repeated login replaces the old entries instead
            // of failing on duplicate keys.
            loginDict = new Dictionary<string, string>();
            loginDict.Add("userId", "userId");
            loginDict.Add("userName", "userName");
            loginDict.Add("loginTm", "loginTm");
            loginDict.Add("sign", "sign");
            loginDict.Add("message", message);
            var data = JsonParse.decode(loginDict["message"]);
            // The display label is a fixed prefix followed by the userName value from the message.
            return "456用户" + data["userName"];
        }

        public void LoginPlat(WWWForm form)
        {
            // Decodes the stored message again and posts every mapped key except "message". Each
            // key here maps to itself, so userId, userName, loginTm and sign go out under the same
            // names.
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
            // orderData must be present and hold orderId; the default null would fail on this
            // lookup.
            var OrderID = orderData["orderId"].GetType<string>();
            var data = JsonParse.decode(loginDict["message"]);
            // Comma-joined extra data; server 3, uid 1001 and goods 12 give "3,1001,12," followed
            // by the game name.
            var attach = LoginModel.Instance.CurrentServer.serverId + "," + Singleton<UserModel>.Instance.Uid + "," + goods.id + "," + UpgradeConfig.GameName;

            // The price goes in twice, as the plain rmb text and as rmb times 100, so rmb 6 sends
            // "6" and "600". The item name is the diamond count followed by the localized diamond
            // word.
            plat.setPayParameter(OrderID, goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"),
                goods.id.ToString(), goods.rmb.ToString(), (goods.rmb * 100).ToString(), attach);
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

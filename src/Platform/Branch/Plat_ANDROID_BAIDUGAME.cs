/*
 * Adapts an Android login and payment SDK to IMpassport, with one SDK object returned by every
 * getter. LoginSuccess stores the login JSON and a map that renames its keys for the login form.
 * LoginPlat posts the fields under those new names, and GetRechargeVO reads the order id from
 * orderData and sets the payment on the SDK. LoginSuccess must come before LoginPlat, because the
 * map is null until then.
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
    public class Plat_ANDROID_BAIDUGAME : IMpassport
    {
        private Dictionary<string, string> loginDict;
        private AndroidBaidu plat = new AndroidBaidu();

        #region IMpassport 实现

        public PlatFormMode PlatFormID
        {
            get { return PlatFormMode.ANDROID_BAIDUGAME; }
        }

        public PlatformNameEnum PlatFormName
        {
            get { return PlatformNameEnum.ANDROID_BAIDU; }
        }

        public UserManagerMode UserManageStatus
        {
            get { return UserManagerMode.UserCenter; }
        }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter(0, "YOUR_BAIDU_APP_KEY");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            loginDict = new Dictionary<string, string>();
            // Keys are renamed on the way out: the JSON's Uid is posted as Uin, and AccessToken as
            // SessionId.
            loginDict.Add("Uid", "Uin");
            loginDict.Add("AccessToken", "SessionId");
            loginDict.Add("message", message);
            var data = JsonParse.decode(loginDict["message"]);

            // The display label is a fixed prefix followed by the Uid value.
            return "百度用户" + data["Uid"];
        }

        public void LoginPlat(WWWForm form)
        {
            // Posts each renamed field except "message", reading its value by the original JSON
            // key.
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
            // orderData must hold orderId; without it the lookup fails.
            var OrderID = orderData["orderId"].GetType<string>();
            var data = JsonParse.decode(loginDict["message"]);
            // The extra data is server id, user id and game name joined by commas, with no goods
            // id.
            var attach = LoginModel.Instance.CurrentServer.serverId + "," + Singleton<UserModel>.Instance.Uid + "," +
                         UpgradeConfig.GameName;

            // The amount is rmb times 100, so rmb 6 becomes "600"; the name is the diamond count
            // followed by the localized diamond word.
            plat.setPayParameter(OrderID, goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"),
                (goods.rmb * 100).ToString(), 10, attach);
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

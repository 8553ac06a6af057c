/*
 * Adapts an Android login and payment SDK to IMpassport, and every getter returns one shared SDK
 * object. LoginSuccess keeps the login JSON and the names of four fields to forward, and LoginPlat
 * posts them. For a recharge, the server's order id travels only inside the extension string, next
 * to the user, price and server id given to the SDK. LoginSuccess must run before LoginPlat.
 */
using System.Collections.Generic;
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_DM : IMpassport
    {
        /// <summary>
        /// Maps login JSON keys to form field names, plus the raw JSON under "message"; it is null
        /// before LoginSuccess.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidDM plat = new AndroidDM();

        #region IMpassport 实现

        public PlatFormMode PlatFormID
        {
            get { return PlatFormMode.ANDROID_DM; }
        }

        public PlatformNameEnum PlatFormName
        {
            get { return PlatformNameEnum.ANDROID_DM; }
        }

        public UserManagerMode UserManageStatus
        {
            get { return UserManagerMode.UserCenter; }
        }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter(0, "YOUR_DM_APP_KEY");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            // A new map each login; logintime, appid, username and token are posted under their
            // own names.
            loginDict = new Dictionary<string, string>();
            loginDict.Add("logintime", "logintime");
            loginDict.Add("appid", "appid");
            loginDict.Add("username", "username");
            loginDict.Add("token", "token");
            loginDict.Add("message", message);
            var data = JsonParse.decode(loginDict["message"]);

            // The display label is a fixed prefix followed by the username value.
            return "DM用户" + data["username"];
        }

        public void LoginPlat(WWWForm form)
        {
            // Decodes the stored JSON again and adds each mapped field except "message".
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
            var OrderID = orderData["orderId"].GetType<string>();
            // The extension carries the order id first, then goods id and game name; for example,
            // order "A9" and goods 12 give "A9,12," followed by the game name.
            string ext = OrderID + "," + goods.id + "," + UpgradeConfig.GameName;

            // Argument order is user id, rmb as plain text, server id, item name, then the
            // extension, so rmb 6 is sent as "6".
            plat.setPayParameter(Singleton<UserModel>.Instance.Uid, goods.rmb.ToString(), LoginModel.Instance.CurrentServer.serverId.ToString(),
                goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"), ext);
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

/*
 * Adapts an Android login and payment SDK to IMpassport, and every getter returns one shared SDK
 * object. The app id and cp id fields are used in three places: SDK init, the server order form
 * and the SDK payment call. LoginSuccess stores the login JSON, maps its token to the form field
 * access_token, and returns the username as the display name. GetRechargeVO takes both the order
 * id and a sign from the server's order response.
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

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_HUAWEI : IMpassport
    {
        private Dictionary<string, string> loginDict;
        private AndroidHuawei plat = new AndroidHuawei();
        /// <summary>
        /// Used by GetInitSDKVO and PayPlat; cpId is used by GetRechargeVO too, so the same pair is
        /// used for init and for payment.
        /// </summary>
        private string appId = "YOUR_HUAWEI_APP_ID";
        private string cpId = "YOUR_HUAWEI_CP_ID";

        #region IMpassport 实现

        public PlatFormMode PlatFormID
        {
            get { return PlatFormMode.ANDROID_HUAWEI; }
        }

        public PlatformNameEnum PlatFormName
        {
            get { return PlatformNameEnum.ANDROID_HUAWEI; }
        }

        public UserManagerMode UserManageStatus
        {
            get { return UserManagerMode.UserCenter; }
        }

        public IPlatform GetInitSDKVO()
        {
            // Configures the SDK with both ids and a key before returning it.
            plat.setInitParameter(appId, cpId, "YOUR_HUAWEI_PRIVATE_KEY");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            loginDict = new Dictionary<string, string>();
            // The JSON's accesstoken is posted as access_token, and it is the only login field
            // forwarded.
            loginDict.Add("accesstoken", "access_token");
            loginDict.Add("message", message);
            var data = JsonParse.decode(loginDict["message"]);
            // Returns the username from the login JSON as the display name, not a fixed label.
            return data["username"].GetType<string>();
        }

        public void LoginPlat(WWWForm form)
        {
            // Posts each mapped field except "message", reading its value by the JSON key.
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
            // Appends ".00" to the rmb text, so 6 becomes "6.00"; this only gives the expected
            // form for whole amounts.
            var amount = goods.rmb + ".00"; //金额数
            var title = goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"); //订单日志
            // The userID field is filled with cpId, not with a player id; name and description are
            // both the diamond title.
            form.AddField("userID", cpId);
            form.AddField("applicationID", appId);
            form.AddField("amount", amount); //"1.00"
            form.AddField("productName", title);
            form.AddField("productDesc", title);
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
            var OrderID = orderData["orderId"].GetType<string>(); // 来自SPP的订单号
            // The extra data is server id, user id and game name joined by commas.
            var attach = LoginModel.Instance.CurrentServer.serverId + "," + Singleton<UserModel>.Instance.Uid + "," +
                         UpgradeConfig.GameName;
            var amount = goods.rmb + ".00"; //金额数
            var title = goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"); //订单日志
            // The amount and title are built just as in PayPlat, so the SDK amount matches what
            // was sent to the order server. The sign comes from orderData, which must therefore
            // hold both orderId and sign.
            plat.setPayParameter(amount, title, title, OrderID, cpId, orderData["sign"].GetType<string>(), attach);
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

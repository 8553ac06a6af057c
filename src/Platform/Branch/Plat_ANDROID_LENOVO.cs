/*
 * Adapts an Android login and payment SDK to IMpassport, with one SDK object returned by every
 * getter. LoginSuccess only stores the raw login JSON and the single lpsust field name, without
 * decoding it, so any problem with that JSON shows up first in LoginPlat. GetRechargeVO passes the
 * server's order id, a per-goods product id and a two-zero-padded amount to the SDK. SetGameStatus
 * forwards only the pause event to the SDK, and useDefaultQuit returns false.
 */
using System.Collections.Generic;
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_LENOVO : IMpassport
    {
        /// <summary>
        /// Maps the lpsust JSON key to its form field, plus the raw JSON under "message"; it is
        /// null before LoginSuccess.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidLenovo plat = new AndroidLenovo();
        #region IMpassport 实现
		public PlatFormMode PlatFormID
        {
            get { return PlatFormMode.ANDROID_LENOVO; }
        }

        public PlatformNameEnum PlatFormName
        {
            get { return PlatformNameEnum.ANDROID_LENOVO; }
        }

        public UserManagerMode UserManageStatus
        {
            get { return UserManagerMode.UserCenter; }
        }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter("YOUR_LENOVO_APP_ID");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            // Stores the message without decoding it and returns a fixed label.
            loginDict = new Dictionary<string, string>();
            loginDict.Add("lpsust", "lpsust");
            loginDict.Add("message", message);
            return "联想用户";
        }

        public void LoginPlat(WWWForm form)
        {
            // The JSON is decoded only here; lpsust is posted under its own name.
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
            var OrderID = orderData["orderId"].GetType<string>(); // 来自SPP的订单号
            // Here the user id comes before the server id, then the game name.
            var attach = Singleton<UserModel>.Instance.Uid + "," + LoginModel.Instance.CurrentServer.serverId + "," +
                         UpgradeConfig.GameName;
            // Appends "00" to the rmb text, so 6 becomes "600", which equals rmb times 100 only
            // for whole amounts.
            var amount = goods.rmb + "00"; //金额数
			var pubKey = "YOUR_LENOVO_PRIVATE_KEY";
			// goods.lenovo_id gives the SDK product id, and the third argument is an empty string.
			plat.setPayParameter(pubKey, goods.lenovo_id, string.Empty, OrderID, amount, attach);
			return plat;
        }

        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
            //正在运行时触发
            if (gameStatus == GameStatusMode.ApplicationPause)
            {
                plat.sendMessageToSDK();
            }
        }

        public string GetPayListPath
        {
            get { return string.Empty; }
        }
     	/// <summary>
     	/// Returns false, unlike the other adapters shown here.
     	/// </summary>
     	public bool useDefaultQuit 
        {
            get { return false; } 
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

/*
 * Adapts the Tencent SDK wrapper to the game's platform interface and returns one AndroidTengxun
 * object from each Get*VO method. LoginSuccess decodes the SDK's JSON message and caches openid,
 * access token, pay token, pf and pfkey in fields. PayPlat later writes these cached values into
 * the order request, so login must succeed before any payment. The platform name sent to the
 * server depends on the SDK's loginType. Recharge passes the server order id together with a
 * comma-joined string of user, server, order, product and game identifiers.
 */
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;
using System.Collections.Generic;

namespace Galletor.Hunter.Platform.Branch {
    public class Plat_ANDROID_TENGXUN : IMpassport {
        private Dictionary<string, string> loginDict;
        /// <summary>
        /// These are credentials cached from the login message and read by PayPlat. They are null
        /// until LoginSuccess runs.
        /// </summary>
        private string openid;
        private string openkey;
        private string pay_token;
        private string pf;
        private string pfkey;
        AndroidTengxun plat= new AndroidTengxun();

        #region IPlatform 成员

        public PlatFormMode PlatFormID {
            get {
                return PlatFormMode.ANDROID_TENGXUN;
            }
        }

        public PlatformNameEnum PlatFormName {
            get {
                // A loginType of "2" selects the passport name, and any other value, including
                // null, gives the plain Tencent name. PayPlat sends this name as "plat".
                return plat.loginType == "2"? PlatformNameEnum.ANDROID_TENGXUN_PASSPORT : PlatformNameEnum.ANDROID_TENGXUN;
            }
        }

        public UserManagerMode UserManageStatus {
            get {
                return UserManagerMode.UserCenter;
            }
        }

        public IPlatform GetInitSDKVO() {
            this.plat.setInitParameter();
            return this.plat;
        }

        public IPlatform GetLoginVO() {
            // Passes LoginController's PlatTengxun value to the SDK as a string.
            this.plat.setLoginParameter(LoginController.Instance.PlatTengxun.ToString());
            return this.plat;
        }

        public string LoginSuccess(string message) {
            // The message's openid field is posted as openid, and its accessToken field under the
            // form name openkey.
            this.loginDict = new Dictionary<string, string>() {
				{"openid", "openid"},
				{"accessToken", "openkey"},
				{"message", message }
			};
			MLogger.LogError("LoginSuccess");
			JsonData data = JsonParse.decode(this.loginDict["message"]);
			this.openid = data["openid"].GetType<string>();
			this.openkey = data["accessToken"].GetType<string>();
			this.pay_token = data["payToken"].GetType<string>();
			this.pf = data["pf"].GetType<string>();
			this.pfkey = data["pfKey"].GetType<string>();
			// Returns a fixed label rather than a name taken from the message.
			return "腾讯用户";
		}

        public void LoginPlat(WWWForm form) {
			JsonData data = JsonParse.decode(this.loginDict["message"]);
			foreach (string key in this.loginDict.Keys) {
				if (!key.Equals("message")) {
					form.AddField(this.loginDict[key], data[key].GetType<string>());
                }
			}
		}

        public void PayPlat(WWWForm form, RechargeVO goods) {
            // rmb is added only when goods is given, while the plat and credential fields are
            // always added.
            if(goods!=null)
				form.AddField("rmb", goods.rmb);
            form.AddField("plat",this.PlatFormName.ToString());
            form.AddField("openid", this.openid);
            form.AddField("openkey", this.openkey);
            form.AddField("pay_token", this.pay_token);
            form.AddField("pf", this.pf);
            form.AddField("pfkey", this.pfkey);
        }

        public IPlatform GetUserCenterVO() {
            return this.plat;
        }

        public IPlatform GetLogoutVO() {
            return this.plat;
        }

        public bool needGetServerOrder {
            get {
                return true;
            }
        }

		public bool UseMuhePP {
			get {
				return false;
            }
        }

		public string getOrderPath {
			get {
				return null;
			}
		}

        public IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null) {
			string order = orderData["orderId"].GetType<string>();
			// For example, uid 1001, server 3, order A1 and goods 7 give "1001,3,A1,7,<game
			// name>".
			string userId = Singleton<UserModel>.Instance.Uid + "," + LoginModel.Instance.CurrentServer.serverId.ToString() + "," + order + "," + goods.id + "," + UpgradeConfig.GameName;
			// The price is multiplied by 10 and sent as a string, so 6 becomes "60".
			this.plat.setPayParameter(orderData["orderId"].GetType<string>(), "1", (goods.rmb * 10).ToString(), false, 0, userId);
			return this.plat;
        }

		/// <summary>
		/// 设置游戏状态
		/// </summary>
		/// <param name="gameStatus"></param>
		/// <param name="nickname"></param>
		/// <param name="uid"></param>
		public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null) {
		}

		public string GetPayListPath {
			get { return string.Empty; }
		}

		public bool useDefaultQuit {
			get { return true; }
		}

		public void QuiteAction() { }
		public void HomeInputAction() { }

		public void freeCashAction() { }

		public bool ViewFreeCash {
			get { return false; }
		}

		public void CheckWallow() {
		}

		public void ShowWallowAuthentication() {
		}
		#endregion
	}
}

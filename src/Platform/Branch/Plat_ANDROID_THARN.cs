/*
 * Bridges the game's platform interface to the Tharn SDK wrapper, whose single AndroidTharn
 * instance is returned without extra setup by the init and login getters and by the others.
 * LoginSuccess keeps the SDK's JSON login message and caches the role name from it. GetRechargeVO
 * needs that cached name, so a recharge must follow a successful login. LoginPlat forwards
 * selected message fields to the login form under the server's field names.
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

namespace Galletor.Hunter.Platform.Branch {
    public class Plat_ANDROID_THARN : IMpassport {
		/// <summary>
		/// Holds the role name from the last login message. It is passed as the first pay
		/// parameter.
		/// </summary>
		private string roleName;
        private Dictionary<string, string> loginDict;
		AndroidTharn plat = new allSdk.AndroidTharn();

        #region IPlatform 成员

        public PlatFormMode PlatFormID {
            get {
                return PlatFormMode.ANDROID_THARN;
            }
        }
        public PlatformNameEnum PlatFormName {
            get {
                return PlatformNameEnum.ANDROID_THARN;
            }
        }

        public UserManagerMode UserManageStatus {
            get {
                return UserManagerMode.UserCenter;
            }
        }

        public IPlatform GetInitSDKVO() {
            return this.plat;
        }

        public IPlatform GetLoginVO() {
            return this.plat;
        }

        public string LoginSuccess(string message) {
            // The message field roleName is posted as "role" and token as "cert". The "message"
            // entry holds the raw JSON and is never posted.
            this.loginDict = new Dictionary<string, string>() {
                {"roleName", "role"},
                {"token", "cert"},
                {"message", message }
            };
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            this.roleName = data["roleName"].GetType<string>();
            // The display name comes from "userName", a different field from roleName.
            return data["userName"].GetType<string>();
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
            // orderData must be supplied with an "orderId" field.
            string orderId = orderData["orderId"].GetType<string>();
            // Joins server id, user id and order id with underscores, for example "3_1001_A1".
            string otherInfo = LoginModel.Instance.CurrentServer.serverId + "_" + Singleton<UserModel>.Instance.Uid + "_" + orderId;
			// Sends the product id rather than a price, and passes the game name as its own
			// argument instead of inside otherInfo.
			this.plat.setPayParameter(this.roleName, goods.productid, orderId, otherInfo, UpgradeConfig.GameName);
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
			get { return false; }
		}

		public void QuiteAction() {
		}

		public void HomeInputAction() {
		}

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

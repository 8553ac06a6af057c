/*
 * Connects the Xiaomi SDK wrapper to the game's platform interface. One AndroidXiaomi object is
 * configured at init and returned from every Get*VO method. LoginSuccess stores the SDK's JSON
 * login message and takes the nickname from it, and LoginPlat decodes it again to post the session
 * and uid. The order request gets no extra fields. GetRechargeVO passes the server order id, an
 * extension string, the price and a snapshot of the player's profile to the SDK, and game status
 * changes are not reported.
 */
using System.Collections.Generic;
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch {
    public class Plat_ANDROID_XIAOMI : IMpassport {
        private Dictionary<string, string> loginDict;
		AndroidXiaomi plat = new allSdk.AndroidXiaomi();

        #region IPlatform 成员

        public PlatFormMode PlatFormID {
            get {
                return PlatFormMode.ANDROID_XIAOMI;
            }
        }

        public PlatformNameEnum PlatFormName {
            get {
                return PlatformNameEnum.ANDROID_XIAOMI;
            }
        }

        public UserManagerMode UserManageStatus {
            get {
                return UserManagerMode.UserCenter;
            }
        }

        public IPlatform GetInitSDKVO() {
			this.plat.setInitParameter("YOUR_XIAOMI_APP_ID", "YOUR_XIAOMI_APP_KEY");
			return this.plat;
        }

        public IPlatform GetLoginVO() {
            return this.plat;
        }

        public string LoginSuccess(string message) {
            this.loginDict = new Dictionary<string, string>() {
				{"session", "session"},
				{"uid", "uid"},
				{"message", message}
			};
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            // The display name is the message's "nickName" field.
            return data["nickName"].GetType<string>();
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
            MLogger.LogWarning("Plat_ANDROID_XIAOMI, GetRechargeVO");
            // orderData must be supplied with an "orderId" field.
            string orderId = orderData["orderId"].GetType<string>();
            UserModel userModel = Singleton<UserModel>.Instance;
			// Comma-joined server id, user id and game name, for example "3,1001,<game name>".
			string extInfo = LoginModel.Instance.CurrentServer.serverId + "," + Singleton<UserModel>.Instance.Uid + "," + UpgradeConfig.GameName;
			// The price goes as rmb.ToString() without scaling. The remaining arguments are the
			// player's diamonds, VIP level, level, society name, user name, uid and server name.
			// All are read from the user and login models at call time, so those models must
			// already be loaded.
			this.plat.setPayParameter(orderId, extInfo, goods.rmb.ToString(),
                userModel.Diamond.ToString(), userModel.Viplv.ToString(), userModel.Level.ToString(),
                userModel.SocietyName, userModel.UserName, userModel.Uid.ToString(),LoginModel.Instance.CurrentServer.serverName);
            return this.plat;
        }

		/// <summary>
		/// 设置游戏状态
		/// </summary>
		/// <param name="gameStatus"></param>
		/// <param name="nickname"></param>
		/// <param name="uid"></param>
		public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null) { }

		public string GetPayListPath {
			get { return string.Empty; }
		}

		public bool useDefaultQuit {
			get { return true; }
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

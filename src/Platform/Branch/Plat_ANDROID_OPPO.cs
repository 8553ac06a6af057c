/*
 * Adapts the OPPO SDK wrapper to the game's platform interface. One AndroidOppo object is
 * configured as needed and returned from every Get*VO method, so init, login, user center, logout
 * and recharge all share it. LoginSuccess stores the SDK's JSON login message, which LoginPlat and
 * GetRechargeVO decode again, so it must run before either of them. Recharge hands the SDK the
 * server order id together with server, user and game identifiers.
 */
using System.Collections.Generic;
using allSdk;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch {
	public class Plat_ANDROID_OPPO : IMpassport {
		/// <summary>
		/// Maps SDK JSON field names to login form field names. It also holds a "message" entry
		/// with the raw JSON. It stays null until LoginSuccess runs.
		/// </summary>
		private Dictionary<string, string> loginDict;
		AndroidOppo plat = new allSdk.AndroidOppo();


		#region IPlatform 成员

		public PlatFormMode PlatFormID {
			get {
				return PlatFormMode.ANDROID_OPPO;
			}
		}

		public PlatformNameEnum PlatFormName {
			get {
				return PlatformNameEnum.ANDROID_OPPO;
			}
		}

		public UserManagerMode UserManageStatus {
			get {
				return UserManagerMode.UserCenter;
			}
		}

		public IPlatform GetInitSDKVO() {
			this.plat.setInitParameter("YOUR_OPPO_APP_KEY", "YOUR_OPPO_APP_SECRET", 0);
			return this.plat;
		}

		public IPlatform GetLoginVO() {
			return this.plat;
		}

		public string LoginSuccess(string message) {
			this.loginDict = new Dictionary<string, string>() {
				{"ssoid", "ssoid"},
				{"token", "token"},
				{"message", message },
			};
			JsonData data = JsonParse.decode(this.loginDict["message"]);
			// The display name is the message's "username" field.
			return data["username"].GetType<string>();
		}

		public void LoginPlat(WWWForm form) {
			JsonData data = JsonParse.decode(this.loginDict["message"]);
			// Each key other than "message" is read from the decoded JSON and posted under its
			// mapped name, so here ssoid and token go out under the same names.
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
			// orderData must be supplied and contain "orderId", even though the parameter defaults
			// to null.
			string orderId = orderData["orderId"].GetType<string>();
			JsonData loginData = JsonParse.decode(this.loginDict["message"]);

			// Joins server id, user id and game name with commas, so server 3 and uid 1001 give
			// "3,1001,<game name>".
			string extInfo = LoginModel.Instance.CurrentServer.serverId +  "," + Singleton<UserModel>.Instance.Uid  +  "," + UpgradeConfig.GameName;
			// The price is multiplied by 100, so 6 becomes 600. Title and description are both the
			// diamond count followed by the localized word for diamond.
			this.plat.setPayParameter(orderId, extInfo, goods.rmb * 100, goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"), goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"), "http://spp.android.m6.game.example/Callback/ANDROID_OPPO.php");
			return this.plat;
		}

		public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null) {
			// Only a pause is forwarded, as the enum's name string, and other statuses are
			// ignored.
			if (gameStatus == GameStatusMode.ApplicationPause) {
				this.plat.setSendMessageParameter(gameStatus.ToString());
				this.plat.sendMessageToSDK();
            }
		}

		public string GetPayListPath {
			get { return string.Empty; }
		}

		public bool useDefaultQuit {
			get { return false; }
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

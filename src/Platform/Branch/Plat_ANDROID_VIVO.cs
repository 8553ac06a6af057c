/*
 * Fits the vivo SDK wrapper to the game's platform interface and returns one AndroidVivo object
 * from every Get*VO method. LoginSuccess stores the SDK's JSON login message, and LoginPlat
 * decodes it to post the auth token. For payment, PayPlat adds amount, title and description to
 * the order request. GetRechargeVO then passes the access key and order number from the server
 * reply to the SDK, along with an amount and title computed the same way. Role data is reported to
 * the SDK only when the user levels up.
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
    public class Plat_ANDROID_VIVO : IMpassport {
        private Dictionary<string, string> loginDict;
		AndroidVivo plat = new allSdk.AndroidVivo();

		#region IPlatform 成员

		public PlatFormMode PlatFormID {
			get {
				return PlatFormMode.ANDROID_VIVO;
			}
		}

		public PlatformNameEnum PlatFormName {
			get {
				return PlatformNameEnum.ANDROID_VIVO;
			}
		}

		public UserManagerMode UserManageStatus {
			get {
				return UserManagerMode.UserCenter;
			}
		}

		public IPlatform GetInitSDKVO() {
			this.plat.setInitParameter("YOUR_VIVO_APP_ID");
            return this.plat;
		}

		public IPlatform GetLoginVO() {
			return this.plat;
		}

		public string LoginSuccess(string message) {
			this.loginDict = new Dictionary<string, string>() {
				{"authtoken", "access_token"},
				{"message", message}
			};
			JsonData data = JsonParse.decode(this.loginDict["message"]);
			// The display name is the message's "username" field.
			return data["username"].GetType<string>();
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
			// The diamond count is followed by the localized word for diamond, and the same text
			// serves as both title and description.
			string diamondName = goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond");
			// The amount is rmb times 100, so 6 becomes 600. GetRechargeVO uses the same scaling.
			form.AddField("orderAmount", goods.rmb * 100);
			form.AddField("orderTitle",diamondName);
			form.AddField("orderDesc", diamondName);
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
			// orderData must be present with accessKey and orderNumber fields.
			string accessKey = orderData["accessKey"].GetType<string>();
			string orderNumber = orderData["orderNumber"].GetType<string>();
			string diamondName = goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond");
			// Comma-joined server id, user id and game name, for example "3,1001,<game name>".
			string extInfo = LoginModel.Instance.CurrentServer.serverId + "," + Singleton<UserModel>.Instance.Uid + "," + UpgradeConfig.GameName;
			this.plat.setPayParameter(orderNumber, accessKey, diamondName, diamondName, goods.rmb * 100, extInfo);
			return this.plat;
		}
		
		/// <summary>
		/// 设置游戏状态
		/// </summary>
		/// <param name="gameStatus"></param>
		/// <param name="nickname"></param>
		/// <param name="uid"></param>
		public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null) {
			switch (gameStatus) {
				// Only a level-up sends role data (uid, level, name, server id and server name) to
				// the SDK, and every other status is ignored.
				case GameStatusMode.UserLevelUp:
					this.plat.setRoleGradeParameter(Singleton<UserModel>.Instance.Uid, Singleton<UserModel>.Instance.Level.ToString(), Singleton<UserModel>.Instance.UserName, LoginModel.Instance.CurrentServer.serverId.ToString(), LoginModel.Instance.CurrentServer.serverName);
					this.plat.sendMessageToSDK();
					break;

				default:
					break;
			}
		}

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

		public void freeCashAction() {
		}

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

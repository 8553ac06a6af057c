/*
 * Connects the game's platform interface to the Qianbao SDK wrapper and hands one shared
 * AndroidQianbao object to every Get*VO caller. Login reads the cookie string for the SPP root URL
 * and passes part of it to the SDK. LoginSuccess then keeps the SDK's JSON message so later steps
 * can decode it. For payment, PayPlat adds the app code and the product's pay code to the order
 * request, and GetRechargeVO copies the signed order fields from the reply into the SDK.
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
    public class Plat_ANDROID_QIANBAO : IMpassport {
        /// <summary>
        /// Holds the raw login JSON under "message" and is set by LoginSuccess.
        /// </summary>
        private Dictionary<string, string> loginDict;
        AndroidQianbao plat = new allSdk.AndroidQianbao();


        #region IPlatform 成员

        public PlatFormMode PlatFormID {
            get {
                return PlatFormMode.ANDROID_QIANBAO;
            }
        }

        public PlatformNameEnum PlatFormName {
            get {
                // Reports the shared SPP name rather than a Qianbao-specific one.
                return PlatformNameEnum.SPP;
            }
        }

        public UserManagerMode UserManageStatus {
            get {
                return UserManagerMode.UserCenter;
            }
        }

        public IPlatform GetInitSDKVO() {
			this.plat.setInitParameter("YOUR_QIANBAO_APP_CODE");
			return this.plat;
        }

        public IPlatform GetLoginVO() {
			string cookies = HTTP.Instance.GetCookies(SppRootConfig.SPPURLROOT);
			// Splitting on '=' and taking element 1 keeps the text between the first and second
			// '=', so "k=abc" yields "abc". The cookie string needs at least one '='.
			this.plat.setLoginParameter(cookies.Split(new char[] { '=' })[1]);
			return this.plat;
		}

        public string LoginSuccess(string message) {
			this.loginDict = new Dictionary<string, string>() {
				{ "message", message }
			};
			JsonData data = JsonParse.decode(this.loginDict["message"]);
			// The display name is the message's "userId" field.
			return data["userId"].GetType<string>();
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
			// Adds the fixed app code and the product's pay code to the outgoing form.
			form.AddField("appCode", "YOUR_QIANBAO_APP_CODE");
			form.AddField("payCode", goods.pay_code);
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
			// orderData must be present and carry signCode, orderId and payNotifyUrl. The notify
			// URL comes from the reply, not from this class.
			string sign = orderData["signCode"].GetType<string>();
			string commandid = orderData["orderId"].GetType<string>();
			string notifyUrl = orderData["payNotifyUrl"].GetType<string>();
			this.plat.setPayParameter(commandid, goods.pay_code, notifyUrl, sign);
            return this.plat;
        }

		/// <summary>
		/// 设置游戏状态
		/// </summary>
		/// <param name="gameStatus"></param>
		/// <param name="nickname"></param>
		/// <param name="uid"></param>
		public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null) {
			// Only a pause is forwarded to the SDK, as the enum's name string.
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

/*
 * Builds form requests for the account server: the index and server list, several login paths, a
 * stats report, and order creation and lookup. Each public method fills a WWWForm with game,
 * version, language, platform or device fields and passes it to json. json shows a loading
 * indicator, posts to SppRootConfig.SPPURLROOT plus the action, and turns the outcome into an
 * SppResponse. Callers should check isError, because json sets code 1 for local transport and
 * parse failures.
 */
using System;
using LitJson;
using UnityEngine;
using Galletor.Framework;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;
using Log = Galletor.Framework.Log;

namespace Galletor.Hunter.Model.Spp
{
    /// <summary>
    /// 51SPP
    /// </summary>
    class SppModel
    {

        private static readonly SppModel mInstance = new SppModel();


        public void getIndex(System.Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("pvc", UpgradeConfig.AppVersion);
            // The platform name comes from the SDK manager when the passport controller reports
            // IsAnySDK; otherwise it comes from UpgradeConfig.PlatForm.
            if (Galletor.Hunter.Platform.MpassportController.Instance().IsAnySDK)
            {
                form.AddField("plat", anysdk.AnySDKManager.Instance.PlatNameStr);
            }
            else
            {
                form.AddField("plat", UpgradeConfig.PlatForm);
            }

            this.json("?act=Index.main", form, callback);
        }

        public void login(int serverId, string username, string pwd, System.Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("lang", UpgradeConfig.Lan);
            form.AddField("ServerId", serverId);

            // Device identifiers are added through setDeviceInfo before the account name and
            // password.
            this.setDeviceInfo(form);

            form.AddField("pname", username);
            form.AddField("password", pwd);
            form.AddField("pvc", UpgradeConfig.AppVersion);

            this.json("?act=Index.login", form, callback);
        }

        /// <summary>
        /// 151转入
        /// </summary>
        /// <param name="puid"></param>
        /// <param name="callback"></param>
        public void LoginForce(string puid, System.Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("puid", puid);
            // Sends only the puid, with no game name, version or device fields.
            this.json("?act=Index.loginByPuid", form, callback);
        }

        public void loginPlat(System.Action<SppResponse> callback)
        {

            Log.MLogger.Log("Step2.1: 调用SppModel.loginPlat,准备数据 向服务器验证");
            WWWForm form = new WWWForm();
            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("lang", UpgradeConfig.Lan);

            this.setDeviceInfo(form);

            //登陆sdk
            form.AddField("plat", MpassportController.Instance().PlatFormNameStr);
            Log.MLogger.Log("Step2.2: form表单数据: " + form.data);

            // LoginPlat receives the form after plat is set and before pvc is added. The Step2.2
            // log shows the form before that call, and Step2.3 shows what is sent.
            MpassportController.Instance().LoginPlat(form);
            form.AddField("pvc", UpgradeConfig.AppVersion);
            Log.MLogger.Log("Step2.3: form表单数据 准备发送: " + form.data);

            this.json("?act=Index.loginByPlatUid", form, callback);
        }

        public void LoginAnySdkStat(Action<SppResponse> callback)
        {
            var form = new WWWForm();
            // Player identity fields from the login model's Puinfo go in first, before the game,
            // platform and device fields.
            Model.Login.LoginModel.Instance.Puinfo.addToForm(form);

            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("pvc", UpgradeConfig.AppVersion);
            form.AddField("plat", anysdk.AnySDKManager.Instance.PlatNameStr);
            this.setDeviceInfo(form);

            this.json("?act=Index.stat", form, callback);

        }

        public void getServerList(System.Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("lang", UpgradeConfig.Lan);
            // Uses the same Index.main action as getIndex but sends language, a zero puid and
            // ptime, and device info in place of version and platform.
            form.AddField("puid", 0);
            form.AddField("ptime", 0);
            form.AddField("sign", string.Empty);
            this.setDeviceInfo(form);
            this.json("?act=Index.main", form, callback);
        }

        public void CreateOrder(RechargeVO goods, System.Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", UserModel.Instance.Uid);
            form.AddField("diamond", goods.diamond);
            form.AddField("id", goods.id);
            form.AddField("serverId", LoginModel.Instance.CurrentServer.serverId);
            form.AddField("plat", MpassportController.Instance().PlatFormNameStr);
            // The platform pay hook receives the form and goods after the common order fields are
            // set and before sending.
            MpassportController.Instance().PayPlat(form, goods);
            this.json("?act=Pay.createOrder", form, callback);
        }

        public void GetOrder(string orderId, System.Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("orderId", orderId);
            this.json("?act=Pay.getOrder", form, callback);
        }

        public void TenCentPayBanlance(WWWForm orderForm, System.Action<SppResponse> callback)
        {
            Log.MLogger.Log("SppModel, TenCentPayBanlance");
            // Posts the caller-built form unchanged.
            this.json("?act=Pay.payBanlance", orderForm, callback);
        }


        /// <summary>
        /// Turns every outcome into an SppResponse. A transport error puts e in msg, a JSON
        /// exception puts its message there, and a null parse result gets a message that separates
        /// an empty body from other input. All three cases set code 1.
        /// </summary>
        private void json(string url, WWWForm form, System.Action<SppResponse> call)
        {
            LoadingViewController.Instance.Show("SppModel_Loading");
            HTTP.Instance.Request(SppRootConfig.SPPURLROOT + url, form, (t, e) =>
            {
                SppResponse result;
                if (e == null)
                {
                    try
                    {
                        result = JsonMapper.ToObject<SppResponse>(t);
                        if (result == null)
                        {
                            result = new SppResponse();
                            result.code = 1;
                            if (string.IsNullOrEmpty(t))
                                result.msg = "IsNullOrEmpty http result";
                            else
                                result.msg = "ret is null";
                        }
                    }
                    catch (JsonException e2)
                    {
                        result = new SppResponse();
                        result.code = 1;
                        result.msg = e2.Message;
                        result.data = null;
                    }
                }
                else
                {
                    result = new SppResponse();
                    result.code = 1;
                    result.msg = e;
                }

                if (call != null)
                    call(result);

                // The loading indicator closes only after the callback has returned.
                LoadingViewController.Instance.close("SppModel_Loading");
            });
        }


        /// <summary>
        /// Shared by the login, platform login, stat and server list requests; idfa is always sent
        /// empty.
        /// </summary>
        public void setDeviceInfo(WWWForm form)
        {
            form.AddField("mac", Utils.getMac());
            form.AddField("imei", Utils.getImei());
            form.AddField("idfa", string.Empty);
            form.AddField("Udid", Utils.getUUID());
        }

        public static SppModel Instance
        {
            get { return mInstance; }
        }
    }

    public class SppResponse
    {

        public int code;
        public string msg;
        public JsonData data;

        /// <summary>
        /// Any nonzero code counts as an error, including the code 1 that json sets locally.
        /// </summary>
        public bool isError()
        {
            return code != 0;
        }

        /// <summary>
        /// Converts data to T with the JsonData GetType extension.
        /// </summary>
        public T get<T>()
        {
            return data.GetType<T>();
        }

        public override string ToString()
        {
            return string.Format("code: {0}, msg: {1}, data: {2}", this.code, this.msg, this.data.ToJson());
        }

    }


}

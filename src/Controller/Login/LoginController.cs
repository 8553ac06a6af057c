/*
 * Runs the login screen up to entering the game. The player picks a server from the SPP index held
 * by LoginModel. Login then goes either through SppModel with an account and password, or through
 * the platform SDK via MpassportController; both paths store an SppPuinfo in LoginModel.Puinfo.
 * enterServer points the HTTP and chat hosts at the chosen server, fetches the user, and either
 * opens name creation or calls StartGame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.View.Login;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Controller.Login
{
    /// <summary>
    /// 登录界面：选服、账号登录、平台登录，登录后进入游戏
    /// </summary>
    public class LoginController : BasicSceneController<LoginView>
    {
        private static readonly LoginController mInstance = new LoginController();

        public static LoginController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 腾讯登录方式：1 QQ，2 微信
        /// </summary>
        public int PlatTengxun { get; private set; }

        public override void Show()
        {
            base.Show();
            View.CachedTransform.Find("ChooseSeverPanel").gameObject.SetActive(false);
        }

        protected override void OnBind(LoginView view)
        {
            base.OnBind(view);
            view.loginBtn.onClick.AddListener(onLoginBtn);
            view.ServerListBtn.onClick.AddListener(showServerList);
            // chooseServer ignores null, so a last-login id that is not in the list leaves the
            // current choice unchanged.
            view.LastLoginServer.onClick.AddListener(() => chooseServer(LoginModel.Instance.FindServer(LoginModel.Instance.Index.lastLoginServerId)));
            view.logoutBtn.onClick.AddListener(() => MpassportController.Instance().Logout());
            // The Tencent channel is stored before LoginPlat starts, so it is already set when the
            // SDK callbacks run.
            view.QQBtn.onClick.AddListener(() => { PlatTengxun = 1; LoginPlat(); });
            view.WXBtn.onClick.AddListener(() => { PlatTengxun = 2; LoginPlat(); });
            view.NoticeButton.onClick.AddListener(DialogSystem.Instance.ShowNoticeDialog);
        }

        #region 选服

        private void showServerList()
        {
            SppIndex index = LoginModel.Instance.Index;
            // Without a loaded server list, the panel is not opened and SppController.InitStart is
            // called instead.
            if (index == null || index.serverList == null)
            {
                SppController.Instance.InitStart(false);
                return;
            }

            Transform list = View.AllServerList.transform;
            // Children are destroyed back to front. Unity defers Destroy to the end of the frame,
            // so the old entries still exist while the new ones are added.
            for (int i = list.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(list.GetChild(i).gameObject);
            }
            foreach (SppServerItem server in index.serverList)
            {
                // Per-iteration copy, so each button's click selects its own server.
                SppServerItem item = server;
                // Each entry is built in code: a GameObject named by server id, carrying both a
                // Text and a Button.
                GameObject obj = new GameObject(item.serverId.ToString());
                obj.transform.SetParent(list);
                obj.AddComponent<Text>().text = serverName(item);
                obj.AddComponent<Button>().onClick.AddListener(() => chooseServer(item));
            }

            SppServerItem last = LoginModel.Instance.FindServer(index.lastLoginServerId);
            // The single-server shortcut shows only when the last-login id resolves to a listed
            // server.
            View.SingleServerList.SetActive(last != null);
            View.SingleServerText.text = last == null ? string.Empty : serverName(last);
            View.CachedTransform.Find("ChooseSeverPanel").gameObject.SetActive(true);
        }

        private void chooseServer(SppServerItem server)
        {
            if (server == null)
            {
                return;
            }
            // This assignment is where the choice is recorded; onLoginBtn reads CurrentServer.
            LoginModel.Instance.CurrentServer = server;
            View.CachedTransform.Find("ChooseSeverPanel").gameObject.SetActive(false);
        }

        private static string serverName(SppServerItem server)
        {
            return LanguageSystem.Instance.getReplaceTxt("LoginController", "name", server.serverId, server.serverName);
        }

        #endregion

        #region 登录

        private void onLoginBtn()
        {
            SppServerItem server = LoginModel.Instance.CurrentServer;
            // With no chosen server, the player gets the network error tip and
            // SppController.InitStart is called again.
            if (server == null)
            {
                DialogSystem.Instance.ShowTipsDialog(LanguageSystem.Instance.getText("system", "net_io_error"));
                SppController.Instance.InitStart(false);
                return;
            }

            // Platform and AnySDK builds skip the account fields. Without Puinfo they open the SDK
            // login; with it they enter the server directly.
            if (MpassportController.Instance().IsPlatReady || MpassportController.Instance().IsAnySDK)
            {
                if (LoginModel.Instance.Puinfo == null)
                    LoginPlat();
                else
                    enterServer(server);
                return;
            }

            string name = View.nameInput.text.Trim();
            string pwd = View.pwdInput.text;
            // The name is trimmed but the password is used as typed; if either is empty, login
            // stops here.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pwd))
            {
                DialogSystem.Instance.ShowTipsDialog(LanguageSystem.Instance.getText("system", "nullid"));
                return;
            }

            SppModel.Instance.login(server.serverId, name, pwd, res =>
            {
                if (res.isError())
                {
                    DialogSystem.Instance.ShowTipsDialog(res.msg);
                    return;
                }
                // Credentials are saved only after a successful SPP login. Puinfo must be set
                // before enterServer, which adds it to the request form.
                SystemSettingModel.Instance.lastId = name;
                SystemSettingModel.Instance.lastPwd = pwd;
                LoginModel.Instance.Puinfo = res.data["puinfo"].GetType<SppPuinfo>();
                enterServer(server);
            });
        }

        /// <summary>
        /// 平台登录（SDK登录框）
        /// </summary>
        public void LoginPlat()
        {
            // Both arguments are loginSuccess, so either callback the SDK uses leads to the same
            // handling.
            MpassportController.Instance().Login(loginSuccess, loginSuccess);
        }

        /// <summary>
        /// 平台注销，回到登录界面
        /// </summary>
        public void LogoutPlat()
        {
            // Puinfo is cleared first, so a later onLoginBtn on a platform build reopens the SDK
            // login instead of entering with the old session.
            LoginModel.Instance.Puinfo = null;
            if (MpassportController.Instance().IsPlatReady || MpassportController.Instance().IsAnySDK)
            {
                MpassportController.Instance().Logout();
            }
            else
            {
                SppController.Instance.LoginOut();
            }
        }

        /// <summary>
        /// SDK登录成功回调：向SPP验证平台用户
        /// </summary>
        public void loginSuccess(string info)
        {
            string name = MpassportController.Instance().LoginSuccess(info);
            // The view may already be closed when the SDK answers, so it is touched only while it
            // is alive.
            if (IsViewAlive)
            {
                View.nameInput.text = name;
                View.SetPlatView();
            }

            // AnySDK logins stop after the stat call and do not fetch Puinfo here.
            if (MpassportController.Instance().IsAnySDK)
            {
                SppModel.Instance.LoginAnySdkStat(res => { });
                return;
            }

            SppModel.Instance.loginPlat(res =>
            {
                if (res.isError())
                {
                    DialogSystem.Instance.ShowTipsDialog(res.msg);
                    return;
                }
                LoginModel.Instance.Puinfo = res.data["puinfo"].GetType<SppPuinfo>();
                // Only the Tencent Android build, with the view still open, goes straight on to
                // onLoginBtn; other platforms wait for the login button.
                if (IsViewAlive && UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
                {
                    onLoginBtn(); // 腾讯：登录面板隐藏，QQ/微信按钮登录后直接进入游戏
                }
            });
        }

        #endregion

        #region 进入游戏

        /// <summary>
        /// 进入选择的游戏服务器，取玩家信息；新玩家先创建角色
        /// </summary>
        private void enterServer(SppServerItem server)
        {
            SystemSettingModel.Instance.lastServer = server.serverId;
            // An empty serverUrl or chatServer leaves the previous HTTPROOT or chat host in place;
            // chatPort is taken only together with chatServer.
            if (!string.IsNullOrEmpty(server.serverUrl))
            {
                Framework.Config.Config.HTTPROOT = server.serverUrl;
            }
            if (!string.IsNullOrEmpty(server.chatServer))
            {
                Framework.Config.Config.CHATHOST = server.chatServer;
                Framework.Config.Config.CHATPORT = server.chatPort;
            }

            WWWForm form = new WWWForm();
            // Requires Puinfo, which both login paths set before calling here; a null Puinfo would
            // throw at this line.
            LoginModel.Instance.Puinfo.addToForm(form);
            HTTP.JsonAct(UrlConfig.SHOW_USER_INFO, form, ret =>
            {
                Singleton<UserModel>.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                // The view closes after its remove effect. An empty UserName marks a new player,
                // who must create a name before StartGame.
                View.ShowRemoveEffect(null, () =>
                {
                    Close();
                    if (string.IsNullOrEmpty(Singleton<UserModel>.Instance.UserName))
                    {
                        CreateNickController.Instance.Show();
                    }
                    else
                    {
                        StartGame();
                    }
                });
            });
        }

        /// <summary>
        /// 加载界面、版本检查和配置更新，然后主界面
        /// </summary>
        public void StartGame()
        {
            // The loading screen is shown before ApplicationController.init, so it is visible
            // while the application initializes.
            LoginLoadingController.Instance.Show();
            Singleton<ApplicationController>.Instance.init();
        }

        #endregion
    }
}

/*
 * Enters or re-enters the login flow. InitStart makes sure ResourceSystem has a config, optionally
 * clears the running game, then requests the server index from SppModel. When the reply arrives,
 * the login view is shown whether or not the request failed, and platform login can start right
 * after. LoginOut reports the logout to the platform layer and restarts with a reset.
 */
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Controller.Spp
{
    /// <summary>
    /// 51SPP：游戏开始（服务器列表、登录界面）与注销
    /// </summary>
    public class SppController
    {
        private static readonly SppController mInstance = new SppController();

        public static SppController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 开始：取服务器列表并显示登录界面
        /// </summary>
        /// <param name="reset">清掉当前游戏（注销、重新登录）</param>
        /// <param name="autoLogin">显示后调起平台登录</param>
        public void InitStart(bool reset, bool autoLogin = false)
        {
            if (ResourceSystem.Instance.Config == null)
            {
                // Only the first start creates a config; later calls keep the existing one.
                ResourceSystem.Instance.Initialize(new ResourceSystemConfig());
            }
            if (reset)
            {
                // Clearing happens before the index request, so the login view later appears over
                // an emptied game state.
                clear();
            }

            SppModel.Instance.getIndex(res =>
            {
                if (res.isError())
                {
                    // On error only a tips dialog appears, and LoginModel keeps whatever index it
                    // already had.
                    DialogSystem.Instance.ShowTipsDialog(res.msg);
                }
                else
                {
                    LoginModel.Instance.SetIndex(res.get<SppIndex>());
                }

                // Shown in both branches, so a failed index fetch still reaches the login screen.
                LoginController.Instance.Show();
                if (autoLogin)
                {
                    LoginController.Instance.LoginPlat();
                }
            });
        }

        /// <summary>
        /// 注销：回到登录界面
        /// </summary>
        public void LoginOut()
        {
            // The platform is told about the logout before InitStart(true) clears the session
            // state.
            MpassportController.Instance().SetGameStatus(GameStatusMode.LogOutSuccess);
            InitStart(true);
        }

        private void clear()
        {
            // Update and filter state are reset first, then the HUD, user data, UI system and all
            // open dialogs.
            UpgradeModel.Instance.clean();
            FilterController.Instance.NeedCheckVersion = false;
            LoginModel.Instance.Puinfo = null;
            // Hiding is skipped when there is no live HUD view.
            if (HUDController.Instance.IsViewAlive)
            {
                HUDController.Instance.Hide();
            }
            Singleton<UserModel>.Instance.Clear();
            UISystem.Instance.Clear();
            DialogSystem.Instance.Clear();
        }
    }
}

/*
 * Starts the static-data update used during login and decides what follows it. check() refuses to
 * re-enter while isChecking is set, configures the resource system, and walks a chain of one-call
 * steps to startUpdate, which resets DataUpdateUtil and starts it. DataUpdateUtil calls back into
 * dataUpdateSuccess when it is done, and that leads to ApplicationController.initConfig.
 * Separately, checkVersion compares the app version with the last server version.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Model.Upgrade.Utils;
using Galletor.Hunter.Model.Upgrade.VO;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Model.Upgrade
{
    class UpgradeModel
    {
        /// <summary>
        /// Set by check() and cleared only by clean() or the closeUpgrade callback; while it is
        /// set, check() does nothing.
        /// </summary>
        private bool isChecking = false;

        #region 单例模式
        private static readonly UpgradeModel mInstance = new UpgradeModel();

        public static UpgradeModel Instance
        {
            get
            {
                return mInstance;
            }
        }
        #endregion

        public void clean()
        {
            isChecking = false;
        }
        
        public void dataUpdateSuccess()
        {
               endUpdate(true);
        }

        /// <summary>
        /// Goes to initConfig when needUpdate is true or the check was not in progress mode; only a
        /// false needUpdate in progress mode closes the loading screen instead.
        /// </summary>
        private void endUpdate(bool needUpdate)
        {
            if(needUpdate||!_isProgress)
            {
                Singleton<ApplicationController>.Instance.initConfig();
            }
            else
            {
                closeUpgrade();
            }
        }

        public void closeUpgrade()
        {
            // The follow-up runs only once the loading screen has closed, and clearing isChecking
            // there lets a later check() start.
            LoginLoadingController.Instance.Close(()=>{

                HUDController.Instance.Show();
                isChecking = false;
                Singleton<UserModel>.Instance.RequestUserInfo();
                Singleton<PackageModel>.Instance.GetBag();
                ShowIconTipsController.Instance.Init();
            });
        }

        bool _isGuiding = false;
        bool _isProgress = false;
        Galletor.Hunter.Model.Upgrade.VO.LocalVersionVO _localVersionVO;

        public void check(bool isProgress = false)
        {
            if(!isChecking)
            {
                isChecking = true;
                _isProgress = isProgress;
                ResourceSystem.Instance.Config.CdnRoot = Framework.Config.Config.HTTPROOT + "public/";
                ResourceSystem.Instance.Config.UpdateMode = UpgradeConfig.Mode;
                if (!_isProgress)
                {
                    checkSourceVersion();
                }
                else
                {
                    // In progress mode nothing starts while _isGuiding is true, and isChecking
                    // stays set.
                    if (!_isGuiding)
                    {
                        checkSourceVersion();
                    }
                }
            }
            
        }

        private void ShowUpdateTips()
        {
            string message = Singleton<LanguageSystem>.Instance.getText("system", "forceUpdate");
            if (DialogSystem.Instance.CurDialog is ConfirmDialog)
            {
                ConfirmDialog cd = DialogSystem.Instance.CurDialog as ConfirmDialog;
                // Matching text means the force-update dialog is already showing, so a second one
                // is not stacked on top.
                if (cd.txt_content.text == message)
                {
                    return;
                }
            }
            DialogSystem.Instance.ShowConfirmDialog(message, () => {
                MpassportController.Instance().SetGameStatus(GameStatusMode.LogOutSuccess, null, null);
                SppController.Instance.InitStart(true, false);
            }, null);
        }

        public Galletor.Hunter.Model.Upgrade.VO.LocalVersionVO localVersionVO
        {
            get
            {
                return _localVersionVO;
            }
        }

        string _lastVersion;

        public string lastVersion
        {
            set
            {
                _lastVersion = value;
            }
        }

        /// <summary>
        /// 服务器版本比本地新：提示更新
        /// </summary>
        public void checkVersion()
        {
            // compare is true when the app version is equal or newer, so tips show only for an
            // older app, e.g. "1.2.0" (1020000) against "1.3.0" (1030000); an unset _lastVersion
            // counts as 0 and never shows them.
            if (!VersionCompareUtil.compare(UpgradeConfig.AppVersion, _lastVersion))
            {
                ShowUpdateTips();
            }
        }

        /// <summary>
        /// Each of these steps only forwards to the next, ending in startUpdate.
        /// </summary>
        void checkSourceVersion()
        {
                parseLocalVersion();
        }

        void parseLocalVersion()
        {
            getUserInfo();
        }

        void getUserInfo() {
            onUserInfoInited ();
        }
        void onUserInfoInited()
        {
            startUpdate();
        }

        private void startUpdate()
        {
            // InitState comes first because it clears the lock and attempt counter a previous
            // round may have left, which would otherwise make loadServerJsonData return at once.
            DataUpdateUtil.Instance.InitState();
            DataUpdateUtil.Instance.loadServerJsonData();
        }
    }
}

/*
 * Shows the loading screen between login and the main screen. It maps fractional progress to a 0
 * to 100 percentage and closes the screen before running a completion callback.
 */
using System;
using Galletor.Hunter.View.Login;

namespace Galletor.Hunter.Controller.Login
{
    /// <summary>
    /// 登录后的加载界面（版本检查、配置更新）
    /// </summary>
    public class LoginLoadingController : BasicSceneController<LoginLoadingView>
    {
        private static readonly LoginLoadingController mInstance = new LoginLoadingController();

        public static LoginLoadingController Instance
        {
            get { return mInstance; }
        }

        public override void Show()
        {
            base.Show();
            View.SetProgress(0);
        }

        /// <summary>
        /// 配置更新进度（0~1）
        /// </summary>
        public void SetProgress(float progress)
        {
            if (IsViewAlive)
            {
                // The cast truncates, so 0.456 gives 45. Calls made after the view has closed are
                // ignored.
                View.SetProgress((int)(progress * 100));
            }
        }

        /// <summary>
        /// 加载完成：关闭加载界面后回调
        /// </summary>
        public void Close(Action callback)
        {
            if (IsViewAlive)
            {
                View.SetProgress(100);
                View.Close();
            }
            // The callback runs even when the view was already gone, so completion never depends
            // on the screen.
            if (callback != null)
            {
                callback();
            }
        }
    }
}

using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Platform;

namespace Galletor.Hunter
{
    public partial class M6Main
    {
        /// <summary>
        /// 第一个界面：初始化平台 SDK（注销、初始化、退出回调），取服务器列表，显示登录界面
        /// </summary>
        partial void OpenFirstScreen()
        {
            MpassportController.Instance().InitSDK();
            SppController.Instance.InitStart(false);
        }
    }
}

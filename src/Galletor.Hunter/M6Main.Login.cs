using Galletor.Hunter.Controller.Spp;

namespace Galletor.Hunter
{
    public partial class M6Main
    {
        /// <summary>
        /// 第一个界面：取服务器列表，显示登录界面
        /// </summary>
        partial void OpenFirstScreen()
        {
            SppController.Instance.InitStart(false);
        }
    }
}

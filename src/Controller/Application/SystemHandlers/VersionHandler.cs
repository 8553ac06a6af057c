/*
 * Handles the version value of a system message. It always stores the server's version string in
 * UpgradeModel, but runs the comparison only while FilterController says a version check is
 * needed.
 */
using LitJson;
using Galletor.Hunter.Model.Upgrade;

namespace Galletor.Hunter.Controller.Application.SystemHandlers
{
    /// <summary>
    /// 服务器的客户端版本（system.version）：记入 UpgradeModel，需检查版本时与本地版本比较，旧则提示更新
    /// </summary>
    public class VersionHandler : ISystemHandler
    {
        public string Key { get { return "version"; } }

        public void Handle(JsonData data)
        {
            UpgradeModel.Instance.lastVersion = data.ToString();
            if (FilterController.Instance.NeedCheckVersion)
            {
                UpgradeModel.Instance.checkVersion();
            }
        }
    }
}

using Galletor.Hunter.Model.Systemsetting;

namespace Galletor.Hunter
{
    public partial class M6Main
    {
        /// <summary>
        /// 系统设置：音乐、音效开关
        /// </summary>
        partial void InitSettings()
        {
            SystemSettingModel.Instance.Initialize();
        }
    }
}

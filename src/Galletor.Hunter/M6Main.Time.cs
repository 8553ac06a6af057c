using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter
{
    public partial class M6Main
    {
        /// <summary>
        /// 游戏时钟：TimeManager 每帧触发到点的 Alarm 与 ITick（服务器时间由 FilterController 同步）
        /// </summary>
        partial void InitTime()
        {
            TimeManager.Instance.Initialize();
        }
    }
}

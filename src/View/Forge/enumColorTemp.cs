/*
 * Five colour names with fixed values 0 to 4; no other value has a name here.
 */
namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// 装备品质颜色（ItemVO.quality）
    /// </summary>
    public enum enumColorTemp
    {
        white = 0,
        green = 1,
        blue = 2,
        purple = 3,
        yellow = 4
    }
}

namespace Galletor.Hunter.Model.Society
{
    /// <summary>
    /// 公会捐献方式（Sociaty.contribute 的 type）
    /// </summary>
    public enum ItemContributeTypeEnum
    {
        /// <summary>
        /// The numeric values are what the server receives as the contribute type, so they must
        /// stay fixed.
        /// </summary>
        Gold = 1,   // 捐银币
        Item = 2,   // 捐道具（公会令）
    }
}

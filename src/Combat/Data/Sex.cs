namespace Galletor.Hunter.Combat.Data
{
    /// <summary>
    /// 性别
    /// 1：男，2：女。
    /// </summary>
    public enum Sex
    {
        /// <summary>
        /// 男
        /// </summary>
        Male = 1,

        /// <summary>
        /// 女
        /// </summary>
        Female = 2,

        /// <summary>
        /// 蛮荒
        /// </summary>
        Barbarian = 3,
    }
}

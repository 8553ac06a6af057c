namespace Galletor.Hunter.Combat.Data
{
    /// <summary>
    /// 奖励类型
    /// 1：经验值，2：金币，3：道具
    /// </summary>
    public enum RewardType
    {
        /// <summary>
        /// 经验值
        /// </summary>
        Exp = 1,

        /// <summary>
        /// 金币
        /// </summary>
        Gold = 2,

        /// <summary>
        /// 道具
        /// </summary>
        Item = 3
    }
}

namespace Galletor.Hunter.Config
{
    /// <summary>
    /// After Streng = 1 the values count up by one: Mount 2, Meridian 3, Tower 4, up to Understand
    /// 10. Eternal is also set to 10, so Understand and Eternal are the same value and converting
    /// 10 to a name may give either. 11, 17 and 18 have no member.
    /// </summary>
    public enum ModuleEnum
    {
        /// <summary>
        /// 装备强化
        /// </summary>
        Streng = 1,

        /// <summary>
        /// 坐骑
        /// </summary>
        Mount,

        /// <summary>
        /// 经脉
        /// </summary>
        Meridian,

        /// <summary>
        /// 龙穴
        /// </summary>
        Tower,

        /// <summary>
        /// 神域战场
        /// </summary>
        Endless,

        /// <summary>
        /// 同位神格
        /// </summary>
        Likewise,

        /// <summary>
        /// 联盟
        /// </summary>
        Faction,

        /// <summary>
        /// 世界Boss
        /// </summary>
        WorldBoss,

        /// <summary>
        /// 副本
        /// </summary>
        SenceCopy,

        /// <summary>
        /// 精通
        /// </summary>
        Understand,
        /// <summary>
        /// 永恒之塔
        /// </summary>
        Eternal=10,

        /// <summary>
        /// 排行榜
        /// </summary>
        Leaderboard = 12,

        /// <summary>
        /// 镶嵌符文
        /// </summary>
        Mosaic = 13,

        /// <summary>
        /// 铸造神格
        /// </summary>
        Reforge = 14,

        /// <summary>
        /// 答题（每日一题）
        /// </summary>
        Questions = 15,

        /// <summary>
        /// 屠宰场
        /// </summary>
        Abattoir = 16,

        /// <summary>
        /// 神力祭坛
        /// </summary>
        GodSacrifice = 19,

        /// <summary>
        /// 安澜场景
        /// </summary>
        VIPSence = 20,

    }
}

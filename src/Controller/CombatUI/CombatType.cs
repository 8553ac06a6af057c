namespace Galletor.Hunter.Controller.CombatUI
{
    // 战斗类型
    public enum CombatType
    {
        Normal      = 0,  // 普通战斗
        MapBoss     = 1,  // Boss战斗(章节结束BOSS)
        WorldBoss   = 2,  // 世界Boss
        Leaderboard = 3,  // 排行榜(万人战场)
        Tower       = 4,  // 龙穴
        Endless     = 5,  // 神域战场
        SenceCopy   = 6,  // 副本 => 追忆之塔
        SocietySence= 7,  // 联盟战场
        Abattoir    = 8,  // 屠宰场
        VipSence    = 9,  //安澜战场
        GodMulti    = 10, // 双人竞技
        /// <summary>
        /// None and Null both equal 0, the same value as Normal, so every check or switch on Normal
        /// also matches them.
        /// </summary>
        None        = Normal, // 没有特殊战斗
        Null        = Normal,
    }
}

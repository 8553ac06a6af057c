namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// 天榜上的一名玩家
    /// </summary>
    public class LeaderChallengeEnemyVO
    {
        /// <summary>
        /// One entry of the challenge list and of the paged rank list.
        /// </summary>
        public string uid;
        public string name;
        public int level;
        public int rank;
        public int sex;
        public int viplv;
        public int outbreak;        // 潜力爆发次数
        public int totalForce;      // 总战力
    }
}

namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// 天榜挑战：我的信息与可挑战的对手
    /// </summary>
    public class LeaderChallengeVO
    {
        public int totalForce;                  // 总战力
        public int rank;                        // 当前排名
        public int score;                       // 天榜声望
        public int remainBattleTimes;           // 今日剩余挑战次数
        public int maxBattleTimes;              // 今日挑战次数上限
        public int outBreak;                    // 潜力爆发次数
        public int clearCdCash;                 // 清除CD所需钻石
        public int cd;                          // 挑战冷却剩余秒数
        /// <summary>
        /// Not sent by the server: RequestChallenge sets it to server time plus cd on receipt, or
        /// to 0 when cd is 0.
        /// </summary>
        public int CdEndTime;                   // 挑战冷却结束时间（服务器时间，0为无冷却）
        public LeaderChallengeEnemyVO[] list;   // 可挑战的对手
    }
}

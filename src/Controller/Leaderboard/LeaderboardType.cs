/*
 * Leaderboard view selector, with explicit values from 0 to 3.
 */
namespace Galletor.Hunter.Controller.Leaderboard
{
    public enum LeaderboardType
    {
        Challenge = 0,	    //排位赛
        TotalList = 1,      //全排名
        Reward = 2,         //军功领取
        Exchage = 3,        //军功兑换
    }
}

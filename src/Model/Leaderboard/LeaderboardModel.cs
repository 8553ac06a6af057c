using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// 天榜（竞技场）：挑战列表、全排名、挑战、清除CD、潜力爆发
    /// </summary>
    public class LeaderboardModel : Singleton<LeaderboardModel>, IModel
    {
        public LeaderChallengeVO ChallengeVO { get; private set; }

        /// <summary>
        /// 挑战冷却中
        /// </summary>
        public bool NeedClearCd
        {
            // False before the first challenge list arrives, and once server time passes the end
            // time derived from cd.
            get { return ChallengeVO != null && ChallengeVO.CdEndTime > TimeManager.NowServer; }
        }

        /// <summary>
        /// 挑战列表（refresh：换一批）
        /// </summary>
        public void RequestChallenge(bool refresh, Action<LeaderChallengeVO> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("refresh", refresh ? 1 : 0);
            HTTP.JsonAct("?act=Arena.main", form, ret =>
            {
                ChallengeVO = ret.data.GetType<LeaderChallengeVO>();
                // Example: cd 300 received at server time 1000 gives 1300; cd 0 gives 0, meaning
                // no cooldown.
                ChallengeVO.CdEndTime = ChallengeVO.cd > 0 ? TimeManager.NowServer + ChallengeVO.cd : 0;
                if (callback != null)
                {
                    callback(ChallengeVO);
                }
            });
        }

        /// <summary>
        /// 全排名，一页10人（page 从0起）
        /// </summary>
        public void RequestTotalList(int page, Action<List<LeaderChallengeEnemyVO>> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("page", page);
            HTTP.JsonAct("?act=Arena.getRankList", form, ret =>
            {
                callback(ret.data["list"].GetType<LeaderChallengeEnemyVO[]>().ToList());
            });
        }

        /// <summary>
        /// 挑战排名为 rank 的玩家：播放战斗，然后刷新挑战列表
        /// </summary>
        public void RequestBattle(string rank, Action<LeaderChallengeVO> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("rank", rank);
            HTTP.JsonAct("?act=Arena.fight", form, ret =>
            {
                CombatLog log = ret.data["fightResult"].GetType<CombatLog>();
                // The list is refreshed only after the combat playback coroutine completes, so the
                // callback receives the post-fight list.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveChallengeData(log, () =>
                {
                    RequestChallenge(false, callback);
                }));
            });
        }

        /// <summary>
        /// 花钻石清除挑战冷却
        /// </summary>
        public void RequestArenaBuycd(Action callback)
        {
            HTTP.JsonAct("?act=Arena.buyCd", null, ret =>
            {
                // Only the local end time is cleared; the cd field keeps its old value.
                // ChallengeVO must already be loaded.
                ChallengeVO.CdEndTime = 0;
                callback();
            });
        }

        /// <summary>
        /// 潜力爆发
        /// </summary>
        public void RequestOutbreak(Action callback)
        {
            HTTP.JsonAct("?act=Arena.outbreak", null, ret =>
            {
                // Only the burst count is updated; the rest of ChallengeVO stays as last fetched.
                ChallengeVO.outBreak = (int)ret.data["outBreak"];
                callback();
            });
        }
    }
}

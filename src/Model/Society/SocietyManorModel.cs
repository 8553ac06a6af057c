/*
 * Holds client state for the manor battle event and wraps each of its server calls. The map list
 * and held count are fetched once and cached, while team membership is loaded into
 * _teamMemberList, whose sid also sets the current map. Every request goes through HTTP.JsonAct,
 * and its callback updates fields, raises ChangedEvent for listeners and sometimes switches the
 * society panel directly. Battle replays are queued and played one at a time, only while no combat
 * is running. When a replay ends, the server is told the fight is over.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Model.Society
{
    /// <summary>
    /// A singleton, so every caller shares one cached map list, one team and one replay queue.
    /// </summary>
    public class SocietyManorModel : Singleton<SocietyManorModel>, IModel
    {
        /// <summary>
        /// 庄园战活动开始时间
        /// </summary>
        public int ManorStartTime;
        /// <summary>
        /// 庄园战活动结束时间
        /// </summary>
        public int ManorEndTime;

        /// <summary>
        /// Null until the first InitManorMap response arrives; only SetVONull(true) clears it,
        /// which makes the next InitManorMap call fetch again.
        /// </summary>
        private List<JsonData> mapInfoList;
        private int alreadyHoldNum;

        /// <summary>
        /// 是否正在匹配中
        /// </summary>
        private bool hasMatch;
        /// <summary>
        /// 当前地图
        /// </summary>
        private int _currentMap;
        /// <summary>
        /// Raised after the team query, team creation, a kick, or SetVONull(false); listeners
        /// should read TeamMemberList again when it fires.
        /// </summary>
        public event Action ChangedEvent;
        /// <summary>
        /// Null when the player has no team; each team query or team creation replaces it as a
        /// whole.
        /// </summary>
        private SocietyManorTeamVO _teamMemberList;

        public bool isManorStart
        {
            // Both bounds are exclusive: at exactly ManorStartTime or ManorEndTime the event
            // counts as not running.
            get { return TimeManager.NowServer > ManorStartTime && 
                TimeManager.NowServer < ManorEndTime; }
        }

        public bool hasTeam
        {
            // A team object whose members array is empty still counts as no team.
            get { return TeamMemberList != null && TeamMemberList.members.Length > 0; }
        }

        public SocietyManorTeamVO TeamMemberList
        {
            get { return _teamMemberList; }
        }

        public long GetLeaderId()
        {
            // Returns 0 as the no-leader value when there is no team or the team has no members.
            if (_teamMemberList == null || _teamMemberList.members.Length < 1)
                return 0;
            return _teamMemberList.teamLeader;
        }

        public int GetCurrentMap()
        {
            return _currentMap;
        }

        public void SetCurrentMap(int sid)
        {
            // While in a team the team's sid decides the map, so this call has an effect only when
            // the player has no team.
            if (TeamMemberList == null)
            {
                _currentMap = sid;
            }
        }

        /// <summary>
        /// 初始化军团副本地图
        /// </summary>
        /// <param name="callback">callback[列表,已经霸占的数量]</param>
        public void InitManorMap(Action<List<JsonData>,int> callback)
        {
            // Cached path: the callback runs at once with the stored list and count, and no
            // request is sent.
            if (mapInfoList != null)
            {
                callback(mapInfoList, alreadyHoldNum);
                return;
            }
            HTTP.JsonAct("?act=GulidFight.main", null, ret =>
            {
                mapInfoList = ret.data["list"].asList();
                alreadyHoldNum = (int)ret.data["alreadyHold"];
                // The team query is not awaited, so the callback gets the map data before
                // _teamMemberList may be updated; ChangedEvent reports the team later.
                GetTeamInfo();
                callback(mapInfoList, alreadyHoldNum);
            });
        }

        /// <summary>
        /// 获取队伍信息
        /// </summary>
        public void GetTeamInfo(Action callback = null)
        {
           HTTP.JsonAct("?act=GulidFight.getMyTeam", null, ret =>
               {
                   // A missing teamInfo, or one sent as a JSON array instead of an object, is
                   // treated as having no team.
                   if (ret.data["teamInfo"] != null && !ret.data["teamInfo"].IsArray)
                   {
                       _teamMemberList = ret.data["teamInfo"].GetType<SocietyManorTeamVO>();
                       _currentMap = _teamMemberList.sid;
                   }
                   else
                   {
                       _teamMemberList = null;
                   }
                   // Listeners are notified before the optional callback runs, so both see the
                   // same updated team.
                   if (ChangedEvent != null)
                       ChangedEvent();
                   if (callback != null)
                       callback();
               });
        }

        /// <summary>
        /// 获取积分/损失 前10排行
        /// </summary>
        /// <param name="sid">地图id</param>
        /// <param name="sociatyId">军团id</param>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="callback">返回前10的队伍列表</param>
        public void GetSociatyScoreDetail(int sid, int sociatyId, int start, int end, Action<List<SocietyManorTeamVO>> callback)
        {
            var form = new WWWForm();
            form.AddField("sid", sid);
            form.AddField("sociatyId", sociatyId);
            form.AddField("start", start);
            form.AddField("end", end);
            HTTP.JsonAct("?act=GulidFight.getGulidTeamRank", form, ret =>
                {
                    // The response list is converted into an array of team objects and then into a
                    // List for the callback.
                    List<SocietyManorTeamVO> lists = ret.data["list"].GetType<SocietyManorTeamVO[]>().ToList();
                    callback(lists);
                });
        }

        /// <summary>
        /// 获取队伍详细信息
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="callback">返回队伍详细信息</param>
        public void GetManorTeamDetail(long teamId, Action<SocietyManorTeamVO> callback)
        {
            var form = new WWWForm();
            form.AddField("teamId", teamId.ToString());
            HTTP.JsonAct("?act=GulidFight.getTeamDetail", form, ret =>
                {
                    var vo = ret.data["teamInfo"].GetType<SocietyManorTeamVO>();
                    callback(vo);
                });
        }

        /// <summary>
        /// 开始匹配
        /// </summary>
        public void StartMatch()
        {
            // Blocks duplicate match requests; the flag is cleared only when the server answers,
            // so a second call made while waiting does nothing.
            if (hasMatch)
                return;
            hasMatch = true;
            HTTP.JsonAct("?act=GulidFight.startMatch", null, ret => { hasMatch = false; });
        }

        /// <summary>
        /// 取消匹配
        /// </summary>
        public void CancelMatch()
        {
            // The response is ignored, and hasMatch is left as it is.
            HTTP.JsonAct("?act=GulidFight.cancelMatch", null, ret => { });
        }
        /// <summary>
        /// 创建队伍
        /// </summary>
        /// <param name="sid">副本Id</param>
        ///<param name="fightVal">战力</param>
        ///<param name="pswdStr">密码</param>
        public void CreateTeam(int sid,int fightVal,string pswdStr)
        {
            WWWForm w = new WWWForm();
            w.AddField("sid", sid);                 // 进入的地图id
            w.AddField("fightVal", fightVal);       // 当前战力限制
            w.AddField("passwd", pswdStr);
            HTTP.JsonAct("?act=GulidFight.createTeam", w, ret =>
            {
                // Same parsing as GetTeamInfo. The panel then shows the team view for the team's
                // map, or for the previous map when no team came back.
                if (ret.data["teamInfo"] != null && !ret.data["teamInfo"].IsArray)
                {
                    _teamMemberList = ret.data["teamInfo"].GetType<SocietyManorTeamVO>();
                    _currentMap = _teamMemberList.sid;
                }
                else
                {
                    _teamMemberList = null;
                }
                SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(GetCurrentMap());

                if (ChangedEvent != null)
                    ChangedEvent();
            });
        }

        /// <summary>
        /// 加入队伍
        /// </summary>
        /// <param name="teamId">团队ID</param>
        /// <param name="passwd">密码</param>
        public void AddTeam(long teamId, string passwd)
        {
            WWWForm w = new WWWForm();
            w.AddField("teamId", teamId.ToString());
            w.AddField("passwd", passwd);
            HTTP.JsonAct("?act=GulidFight.join", w, ret =>
                {
                    // The join response is not parsed, so the team is fetched again and the team
                    // view opens only after that, when GetCurrentMap already holds the joined
                    // team's sid.
                    GetTeamInfo(()=>
                    SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(GetCurrentMap()));
                });
        }

        /// <summary>
        /// 退出队伍
        /// </summary>
        public void ExitTeam()
        {
            HTTP.JsonAct("?act=GulidFight.quit", null, ret =>
                {
                    // Passing false raises ChangedEvent and keeps the cached map list.
                    SetVONull(false);
                  
                });
        }

        /// <summary>
        /// 踢出队伍
        /// </summary>
        public void KickTeam(long uid)
        {
            WWWForm w = new WWWForm();
            w.AddField("toId", uid.ToString());
            HTTP.JsonAct("?act=GulidFight.kick", w, ret =>
                {
                    // Removes the kicked uid from the local memberList copy without fetching the
                    // team again, then notifies listeners.
                    var list = _teamMemberList.memberList.ToList();
                    int index = list.FindIndex(mem =>
                        {
                            if (mem.uid == uid)
                                return true;
                            return false;
                        });
                    list.RemoveAt(index);
                    _teamMemberList.memberList = list.ToArray();
                    if (ChangedEvent != null)
                        ChangedEvent();
                });
        }

        /// <summary>
        /// Passing true also clears the cached map list and suppresses ChangedEvent; passing false
        /// keeps the map cache and notifies listeners. Both drop the team.
        /// </summary>
        public void SetVONull(bool notInvokeChange = false)
        {
            _teamMemberList = null;
            if (notInvokeChange)
            {
                mapInfoList = null;
            }
            if (ChangedEvent != null && !notInvokeChange)
                ChangedEvent();
        }




        /// <summary>
        /// Replays waiting to be shown, kept in arrival order.
        /// </summary>
        private Queue<SenceCopyModel.FightIdEntity> _fightQueue = new Queue<SenceCopyModel.FightIdEntity>();
        public void NewFight(string fightId, bool isContinue)
        {
            var et = new SenceCopyModel.FightIdEntity(fightId, isContinue);
            _fightQueue.Enqueue(et);
            // The entry is queued first and then tried at once; if combat is in progress it waits
            // for a later ShowFight call.
            ShowFight();
        }

        /// <summary>
        /// 是否有回播
        /// </summary>
        /// <returns></returns>
        public bool ShowFight(bool force = false)
        {
            // Returns false only for an empty queue; true means entries existed, even when nothing
            // started because combat was running.
            if (_fightQueue.Count == 0)
            {
                return false;
            }
            // Passing force starts the next replay even while a combat type is active.
            if ((CombatUIController.Instance.CurCombatType == CombatType.Null) || force)
            {
                WWWForm w = new WWWForm();
                var et = _fightQueue.Dequeue();
                // Kept on the model because the request and dialog callbacks read it later.
                _isContinue = et.IsContinue;
                w.AddField("fid", et.FightId);
                HTTP.JsonAct("?act=Fight.replay",w, (ret) =>
                {
                    var log = ret.Data["fightResult"].GetType<CombatLog>();
                    // The replay starts only after the player confirms the match dialog.
                    DialogSystem.Instance.ShowAbattoirBattleDlg(log.playerList, AbattoirMatchDialog.MathDlgType.ManorFight, () =>
                    {
                       M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveAbattoirBossData(log, _isContinue,
                           () =>
                           {
                               // showInfo stays true from the dialog confirmation until the
                               // replay's completion callback, which then calls BattleEnd.
                               showInfo = false;
                               BattleEnd();
                           }));
                        showInfo = true;
                    });
                });
            }
            return true;
        }

        private bool _isContinue;
        private bool showInfo = false;
        /// <summary>
        /// Sends the fight-over notice after a replay finishes; the response is ignored.
        /// </summary>
        private void BattleEnd()
        {
            HTTP.JsonAct("?act=GulidFight.fightOver", null, retdata => { });
        }

        /// <summary>
        /// 地图奖励
        /// </summary>
        /// <param name="sid"></param>
        public void GetAward(int sid)
        {
            WWWForm w = new WWWForm();
            w.AddField("sid", sid);
            HTTP.JsonAct("?act=GulidFight.award", w, ret =>
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["awards"],
                        Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"),
                        Singleton<LanguageSystem>.Instance.getText("GiftItem", "congratulations"));

                    // Package changes are applied only when the server includes them; the award
                    // dialog is shown in every case.
                    if (ret.data["packageChange"] != null)
                    {
                        PackageChangeVO vo = ret.data["packageChange"].GetType<PackageChangeVO>();
                        Singleton<PackageModel>.Instance.ModifyPackage(vo);
                    }
                });
        }

    }


    public class SocietyVO
    {
        public long sociatyId;           // 军团id
        public string name;              // 军团名称
        public long leader;              // 团长
        public string leaderName;        // 团长 玩家名
        public int leaderVip;            // 团长vip
        public long vice_leader;          // 副团长
        public string notice;            // 公告
        public int memberNum;            // 计算属性：成员数
        public int fightVal;             // 战力
        public int level;                // 军团等级
        public int isApply;              // 是否自动入团
        public int needApply;            // 是否需要申请
        public long[] deacon;              //军团管理人员
        public int[] elite;              //军团精英
        public long contribution;        //军团贡献
        public long contribution_gold;   //军团银币贡献
        public int num_39001;            //木材数量
        public int num_39002;            //铁矿数量
        public int num_39003;            //宝石数量
        public int num_39004;            //钻石数量
    }
}

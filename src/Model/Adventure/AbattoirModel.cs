using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Model.Adventure
{
	/// <summary>
	/// 屠魔塔（超级监狱）
	/// </summary>
	public class AbattoirModel : Singleton<AbattoirModel>, IModel
	{
		private int _startTime;
		private int _endTime;
		private bool _hasMatch;
		private bool _isContinue;
		/// <summary>
		/// Fight ids waiting to be replayed. ShowFight plays them one at a time.
		/// </summary>
		private Queue<SenceCopyModel.FightIdEntity> _fightQueue = new Queue<SenceCopyModel.FightIdEntity> ();

		public event Action ChangedEvent;

		/// <summary>
		/// 我的队伍，无队伍为null
		/// </summary>
		public AbattoirVO AbattoirVO { get; private set; }

		/// <summary>
		/// 可加入的队伍
		/// </summary>
		public SenceCopyTeamVO[] AbattoirTeams = new SenceCopyTeamVO[0];

		/// <summary>
		/// 奖励 itemId_num[_level]
		/// </summary>
		public string[] AwardItem;

		public int currentScore;
		public int currentRank;

		/// <summary>
		/// 经验倍率活动时间
		/// </summary>
		public void InitAbattoir (int startTime, int endTime)
		{
			_startTime = startTime;
			_endTime = endTime;
		}

		public bool IsOpen {
			// Half-open window: open from _startTime inclusive up to _endTime exclusive, compared
			// against TimeManager.NowServer.
			get { return TimeManager.NowServer >= _startTime && TimeManager.NowServer < _endTime; }
		}

		public long GetLeaderId ()
		{
			// A team with no members reports leader 0, the same as having no team.
			if (AbattoirVO == null || AbattoirVO.memberList == null || AbattoirVO.memberList.Length < 1)
				return 0;
			return AbattoirVO.teamLeader;
		}

		public AbattoirMemberVO GetCurrentUserInfo ()
		{
			var user = Singleton<UserModel>.Instance;
			// long.Parse throws if Uid is not a decimal number. rank and score come from the last
			// main or fight-over response.
			return new AbattoirMemberVO {
				uid = long.Parse (user.Uid),
				name = user.UserName,
				lv = user.Level,
				viplv = user.Viplv,
				fightVal = user.MilitaryPower,
				rank = currentRank,
				score = currentScore
			};
		}

		public void RequestMain (Action callback = null)
		{
			HTTP.JsonAct ("?act=Abattoir.main", null, ret => {
				SetMain (ret.data);
				if (callback != null)
					callback ();
			});
		}

		private void SetMain (JsonData data)
		{
			// An array value, or a missing one, is treated as having no team.
			if (data ["teamInfo"] != null && !data ["teamInfo"].IsArray)
				AbattoirVO = data ["teamInfo"].GetType<AbattoirVO> ();
			else
				AbattoirVO = null;
			// Each field is optional. Missing fields keep their previous values.
			if (data ["score"] != null)
				currentScore = (int)data ["score"];
			if (data ["rank"] != null)
				currentRank = (int)data ["rank"];
			if (data ["awardItem"] != null)
				AwardItem = data ["awardItem"].GetType<string[]> ();
			// Raised after every update, including when the team becomes null.
			if (ChangedEvent != null)
				ChangedEvent ();
		}

		public void RequestTeamList (Action callback)
		{
			HTTP.JsonAct ("?act=Abattoir.getTeamList", null, ret => {
				AbattoirTeams = ret.data ["teamList"].GetType<SenceCopyTeamVO[]> ();
				callback ();
			});
		}

		public void CreateTeam (int fightVal, string passwd)
		{
			WWWForm w = new WWWForm ();
			w.AddField ("fightVal", fightVal);
			w.AddField ("passwd", passwd);
			HTTP.JsonAct ("?act=Abattoir.createTeam", w, ret => SetMain (ret.data));
		}

		public void AddTeam (long teamId, string passwd)
		{
			WWWForm w = new WWWForm ();
			w.AddField ("teamId", teamId.ToString ());
			w.AddField ("passwd", passwd);
			HTTP.JsonAct ("?act=Abattoir.join", w, ret => SetMain (ret.data));
		}

		/// <summary>
		/// 快速加入
		/// </summary>
		public void FastAddTeam ()
		{
			HTTP.JsonAct ("?act=Abattoir.fastJoin", null, ret => SetMain (ret.data));
		}

		public void ExitTeam ()
		{
			HTTP.JsonAct ("?act=Abattoir.quit", null, ret => {
				AbattoirVO = null;
				if (ChangedEvent != null)
					ChangedEvent ();
			});
		}

		public void KickTeam (long uid)
		{
			WWWForm w = new WWWForm ();
			w.AddField ("toId", uid.ToString ());
			HTTP.JsonAct ("?act=Abattoir.kick", w, ret => {
				// The member is removed locally once the server accepts the kick, without
				// requesting main again.
				AbattoirVO.memberList = AbattoirVO.memberList.Where (mem => mem.uid != uid).ToArray ();
				if (ChangedEvent != null)
					ChangedEvent ();
			});
		}

		/// <summary>
		/// 邀请 0军团 1好友
		/// </summary>
		public void SocietyTeamCall (int type)
		{
			WWWForm w = new WWWForm ();
			w.AddField ("type", type);
			HTTP.JsonAct ("?act=Abattoir.teamCall", w, ret => {
				DialogSystem.Instance.ShowConfirmDialog (ret.msg);
			});
		}

		public void StartMatch ()
		{
			// Blocks repeated requests. _hasMatch is cleared only in the response callback.
			if (_hasMatch)
				return;
			_hasMatch = true;
			HTTP.JsonAct ("?act=Abattoir.startMatch", null, ret => { _hasMatch = false; });
		}

		public void CancelMatch ()
		{
			HTTP.JsonAct ("?act=Abattoir.cancelMatch", null, ret => { });
		}

		public void NewFight (string fightId, bool isContinue)
		{
			_fightQueue.Enqueue (new SenceCopyModel.FightIdEntity (fightId, isContinue));
			ShowFight ();
		}

		/// <summary>
		/// 是否有回播
		/// </summary>
		public bool ShowFight (bool force = false)
		{
			// Returns true whenever something is queued, even when playback waits because another
			// combat is running.
			if (_fightQueue.Count == 0) {
				return false;
			}
			// force starts the replay even while another combat is running. Each call dequeues
			// only one entry; the rest wait for the next call.
			if (CombatUIController.Instance.CurCombatType == CombatType.None || force) {
				WWWForm w = new WWWForm ();
				var et = _fightQueue.Dequeue ();
				// Stored in a field, so the callback reads the flag of the most recent dequeue.
				_isContinue = et.IsContinue;
				w.AddField ("fid", et.FightId);
				HTTP.JsonAct ("?act=Fight.replay", w, ret => {
					var log = ret.Data ["fightResult"].GetType<CombatLog> ();
					DialogSystem.Instance.ShowAbattoirBattleDlg (log.playerList, AbattoirMatchDialog.MathDlgType.Abattoir, () => {
						// The combat runs on M6Main's coroutine host. BattleEnd runs when the
						// combat calls back.
						M6Main.Instance.StartCoroutine (CombatUIController.Instance.GiveAbattoirBossData (log, _isContinue, () => BattleEnd (log.IsWin)));
					});
				});
			}
			return true;
		}

		/// <summary>
		/// 战斗结束，结算积分
		/// </summary>
		private void BattleEnd (bool isWin)
		{
			HTTP.JsonAct ("?act=Abattoir.fightOver", null, ret => {
				int rank = (int)ret.data ["rank"];
				int score = (int)ret.data ["score"];
				// A positive change means the rank improved. For example, moving from rank 10 to
				// rank 7 gives 3. A first ranking (currentRank 0) shows 0.
				int rankChange = currentRank == 0 ? 0 : currentRank - rank;
				int scoreChange = score - currentScore;
				currentRank = rank;
				currentScore = score;
				var dlg = MonoView.Create<AbattoirEndDialog> ().View;
				// Closing the dialog requests main data again.
				dlg.Init (isWin, rank, rankChange, score, scoreChange, () => RequestMain ());
				DialogSystem.Instance.Show (dlg);
			});
		}
	}
}

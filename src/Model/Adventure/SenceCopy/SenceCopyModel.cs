/*
 * Singleton client model for scene copy team battles. It wraps the HTTP calls for main info, team
 * list, create, join, quit, fight, invite and mopup. Pushed fight ids are queued and replayed one
 * at a time through the combat UI when no combat is showing. A list of npcs from SetFightQueue
 * drives a progress panel, which the first NewFight after a create or join shows once.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using System.Linq;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
		public class SenceCopyModel : Singleton<SenceCopyModel>, IModel
		{
				/// <summary>
				/// Filled by NewFight and drained one entry per ShowFight call.
				/// </summary>
				private Queue<FightIdEntity> _fightQueue = new Queue<FightIdEntity> ();
				private List<NpcVO> _FightNpcs = new List<NpcVO> ();
				/// <summary>
				/// Index into _FightNpcs of the npc now being fought; SetSenceCopyInfo reads it and
				/// then advances it.
				/// </summary>
				private int _currentNpc = 0;
				private bool _isContinue = false;

				public event Action<bool> MemberChanged;

				public void Clear ()
				{
						_isContinue = false;
						_fightQueue.Clear ();
				}

				/// <summary>
				/// Notifies subscribers with isFull, and when the team is full asks only the leader
				/// whether to open the scene copy screen.
				/// </summary>
				public void NewJoin (int num, bool isFull, bool isLeader)
				{
						if (MemberChanged != null) {
								MemberChanged (isFull);
						}
						if (isFull && isLeader) {
								DialogSystem.Instance.ShowAffirmDialog ("副本空间成员已满，是否前去开始战斗？", "提示", () => {
										AdventureController.Instance.Show (ModuleEnum.SenceCopy);
								}, null);
						}
				}

				public event Action<string> NewFightEvent;

				/// <summary>
				/// 是否立刻战斗连续战斗
				/// </summary>
				public void NewFight (string fightId, bool isContinue)
				{
						FightIdEntity entity = new FightIdEntity (fightId, isContinue);
						_fightQueue.Enqueue (entity);
						// If a combat is already on screen the entry waits in the queue until
						// ShowFight is called again.
						ShowFight ();
						// isfirstTime is set by create and join, so only the first fight after
						// either one shows the progress panel here.
						if (isfirstTime) {
								SetSenceCopyInfo ();
								isfirstTime = false;
						}
				}

				public class FightIdEntity
				{
						public string FightId;
						public bool IsContinue;

						public FightIdEntity (string fightId, bool isContinue)
						{
								FightId = fightId;
								IsContinue = isContinue;
						}
				}

				/// <summary>
				/// Returns true whenever the queue was not empty, even if nothing was dequeued
				/// because a combat was still showing; force skips that check.
				/// </summary>
				public bool ShowFight (bool force = false)
				{
						if (_fightQueue.Count == 0) {
								return false;
						}
						CombatType type = CombatUIController.Instance.CurCombatType;
						if (type == CombatType.None || force) {
								WWWForm form = new WWWForm ();

								FightIdEntity entity = _fightQueue.Dequeue ();
								// Kept on the model because the reply handler reads this field,
								// not the entry.
								_isContinue = entity.IsContinue;
								form.AddField ("fid", entity.FightId);
								HTTP.JsonAct ("?act=Fight.replay", form, delegate(GameResponse ret) {
										CombatLog log = ret.Data ["fightResult"].GetType<CombatLog> ();
										// _callback is whatever SetCallback last stored, so it
										// must be set before the replay reply arrives.
										M6Main.Instance.StartCoroutine (CombatUIController.Instance.GiveSenceCopyBossData (log, _isContinue, _callback));
								});
						}
						return true;
				}

				public void RequestMain (Action<SenceCopyVO> callback)
				{
						HTTP.JsonAct ("?act=SenceCopy.main", null, response => {
				SenceCopyVO vo = response.Data.GetType<SenceCopyVO> ();
				callback (vo);
			});
				}

				public void RequestTeamList (int sid, Action<SenceCopyTeamVO[]> callback)
				{
						WWWForm form = new WWWForm ();
						form.AddField ("sid", sid);
						HTTP.JsonAct ("?act=SenceCopy.getTeamList", form, response => {
								SenceCopyTeamVO[] list = response.Data ["teamList"].GetType<SenceCopyTeamVO[]> ();
								callback (list);
						});
				}

				public void RequestCreateTeam (int senceId, int fightVal, string passwd, Action<SenceCopyVO> callback)
				{
						WWWForm form = new WWWForm ();
						form.AddField ("senceId", senceId);
						form.AddField ("fightVal", fightVal);
						form.AddField ("passwd", passwd);
						HTTP.JsonAct ("?act=SenceCopy.create", form, response => {
								SenceCopyVO vo = response.Data.GetType<SenceCopyVO> ();
								// The request's senceId replaces whatever sid the response
								// carried.
								vo.sid = senceId;
								callback (vo);
								isfirstTime = true;
						});
				}

				private Action _callback;

				public void SetCallback (Action callback)
				{
						_callback = callback;
				}

				public void RequestJoinTeam (long teamId, string passwd, Action<SenceMemberVO[]> callback)
				{
						WWWForm form = new WWWForm ();
						form.AddField ("teamId", teamId.ToString ());
						form.AddField ("passwd", passwd);
						HTTP.JsonAct ("?act=SenceCopy.join", form, response => {
								isfirstTime = true;
								callback (response.Data ["memberList"].GetType<SenceMemberVO[]> ());
						});
				}

				public void RequestQuitTeam (int senceId, Action<SenceCopyTeamVO[]> callback)
				{
						WWWForm form = new WWWForm ();
						HTTP.JsonAct ("?act=SenceCopy.quit", form, response => {
								// The quit request sends an empty form; on reply the team list for
								// senceId is fetched and passed to callback.
								RequestTeamList (senceId, callback);
						});
				}

				/// <summary>
				/// 副本空间 战斗
				/// </summary>
				public void RequestFight ()
				{
            DialogSystem.Instance.CombatJumpDialog("副本空间挑战", () =>
            {
                HTTP.JsonAct("?act=SenceCopy.fight", null, delegate(GameResponse ret)
                {
                });
            });
				}

				private bool isfirstTime = false;

				/// <summary>
				/// Parses a ';'-separated list of npc ids, e.g. "101;102;" gives two npcs because
				/// empty parts are skipped; int.Parse throws on a non-numeric part. It also empties
				/// the pending fight queue and resets progress to the first npc.
				/// </summary>
				public void SetFightQueue (string monsters)
				{
						string[] monster = monsters.Split (';');
						_fightQueue.Clear ();
						_FightNpcs.Clear ();
						for (int i = 0; i < monster.Length; i++) {
								if (string.IsNullOrEmpty (monster [i])) {
										continue;
								}
								int npcid = int.Parse (monster [i]);
								NpcVO vo = StaticHttpData.Instance.GetNpc (npcid);
								_FightNpcs.Add (vo);
						}
						_currentNpc = 0;
				}

				/// <summary>
				/// Builds the progress text: npcs before _currentNpc green as 1/1, the current one
				/// red as 0/1, the rest grey, then advances _currentNpc. With three npcs and
				/// _currentNpc 1 the first is done, the second red, the third grey, and the index
				/// becomes 2.
				/// </summary>
				public void SetSenceCopyInfo ()
				{
						if (_FightNpcs == null) {
								return;
						}
						string info = string.Empty;
						for (int i = 0; i < _currentNpc; i++) {
								// Guards the case where _currentNpc has run past the npc list.
								if (i >= _FightNpcs.Count) {
										break;
								}
								info += string.Format ("<color=#57F10B>{0}（1/1）</color>\n", _FightNpcs [i].name);
						}
						if (_currentNpc < _FightNpcs.Count) {
								info += string.Format ("<color=#E41401>{0}（0/1）</color>\n", _FightNpcs [_currentNpc].name);
						}
						for (int i = _currentNpc + 1; i < _FightNpcs.Count; i++) {
								info += string.Format ("<color=#B8B8B8>{0}（0/1）</color>\n", _FightNpcs [i].name);
						}
						_currentNpc++;
						CombatUIController.Instance.SetInfoPanel ("当前副本进度", info);
				}

				public void RequestInvite (Action callback)
				{
						HTTP.JsonAct ("?act=SenceCopy.teamCall", null, ret => {
								callback ();
						});
				}

				//扫荡
				public void SenceMopUp (Action callback)
				{
						// The callback runs before the reward dialog, and the package is updated
						// only when the reply has a packageChange entry.
						HTTP.JsonAct ("?act=SenceCopy.mopup", null, ret => {
								if (callback != null)
										callback ();
								DialogSystem.Instance.ShowGetItemDialog (ret.data ["award"], Singleton<LanguageSystem>.Instance.getText ("EndlessView", "sweep"), Singleton<LanguageSystem>.Instance.getText ("common", "get item2"));
								if (ret.data ["packageChange"] != null) {
										PackageChangeVO pcVO = ret.data ["packageChange"].GetType<PackageChangeVO> ();
										PackageModel.Instance.ModifyPackage (pcVO);
								}
						});
				}
		}
}

/*
 * Singleton world boss model. It holds the latest server boss state and raises an event on each
 * replacement. It wraps the main, fight and inspire requests. It answers open-window and killed
 * questions by comparing server time with the configured HH:mm:ss windows. RegisterAlarm schedules
 * a prompt at each boss start time that has not yet fully passed today.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Controller;

namespace Galletor.Hunter.Model.Adventure
{
		public class WorldBossModel : Singleton<WorldBossModel>, IModel
		{

            public bool continueBossFight = false;
				private WorldBossVO _worldBossVO;
				public event Action WorldBossDataChanged;

				/// <summary>
				/// Raises WorldBossDataChanged on every assignment, including null or an unchanged
				/// value.
				/// </summary>
				public WorldBossVO WorldBossVO {
						get {
								return _worldBossVO;
						}
						set {
								_worldBossVO = value;
								if (WorldBossDataChanged != null) {
										WorldBossDataChanged ();
								}
						}
				}

				public void RequestMain (Action callback)
				{
						HTTP.JsonAct ("?act=WorldBoss.main", null, response => {
								WorldBossVO = response.data.GetType<WorldBossVO> ();
								callback ();
						});
				}

				public void RequestFight (Action<Combat.Data.CombatLog> callback)
				{
						HTTP.JsonAct ("?act=WorldBoss.fight", null, delegate(GameResponse ret) {
								Combat.Data.CombatLog result = ret.Data.GetType<Combat.Data.CombatLog> ();
								callback (result);
						});
				}

				public void RequestInspire (Action<bool> callback)
				{
						HTTP.JsonAct ("?act=WorldBoss.inspire", null, res => {
								// Reads the count from the state held before the request, so
								// WorldBossVO must already be loaded; callback gets true only when
								// the count changed.
								int inspireNum = WorldBossVO.inspire_succ_count;
								WorldBossVO = res.Data.GetType<WorldBossVO> ();
								callback (!(WorldBossVO.inspire_succ_count == inspireNum));
						});
				}

				public bool IsBossOpen {
						get {
								if (WorldBossVO == null) {
										return false;
								}
								VO.Common.WorldBossVO vo = Singleton<StaticHttpData>.Instance.GetWorldBoss (WorldBossVO.worldBoss.bossId);
								string endTime = vo.end_time;
								string startTime = vo.start_time;
								DateTime nowTime = TimeUtil.TimestampDateTime (TimeManager.NowServer);
								// Zero-padded HH:mm:ss strings sort in time order, so the string
								// compare stands in for a time compare; e.g. "12:30:00" lies
								// inside "12:00:00" to "13:00:00". The exact start and end seconds
								// count as closed.
								string time = string.Format ("{0:D2}", nowTime.Hour) + ":" + string.Format ("{0:D2}", nowTime.Minute) + ":" + string.Format ("{0:D2}", nowTime.Second);
								return time.CompareTo (startTime) == 1 && time.CompareTo (endTime) == -1;
						}
				}

				/// <summary>
				/// Unlike IsBossOpen, this checks every configured boss window and needs no server
				/// state.
				/// </summary>
				public bool IsBossOpenTime {
						get {
								DateTime nowTime = TimeUtil.TimestampDateTime (TimeManager.NowServer);
								string time = string.Format ("{0:D2}", nowTime.Hour) + ":" + string.Format ("{0:D2}", nowTime.Minute) + ":" + string.Format ("{0:D2}", nowTime.Second);
								List<VO.Common.WorldBossVO> list = StaticHttpData.Instance.GetAllWorldBoss ();
								foreach (VO.Common.WorldBossVO vo in list) {
										string endTime = vo.end_time;
										string startTime = vo.start_time;
										if (time.CompareTo (startTime) == 1 && time.CompareTo (endTime) == -1) {
												return true;
										}
								}
								return false;
						}
				}

				public bool IsKilled {
						get {
								if (WorldBossVO == null) {
										return false;
								}
								// A dead boss has hp 0 or lower.
								return WorldBossVO.worldBoss.hp <= 0;
						}
				}
				//开启前通知
				public void RegisterAlarm ()
				{
						if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem (ModuleEnum.WorldBoss).unlock_lv) {
								return;
						}
						List<VO.Common.WorldBossVO> list = StaticHttpData.Instance.GetAllWorldBoss ();
						foreach (VO.Common.WorldBossVO vo in list) {
								string startTime = vo.start_time;
								string endTime = vo.end_time;
								// Today's local date is joined with the configured time of day to
								// get a full timestamp.
								string str_s = DateTime.Now.ToString ("yyyy-MM-dd ") + startTime;
								DateTime DTS = DateTime.Parse (str_s);
								int s = TimeUtil.DateTimeToTimestamp (DTS);
								string str_e = DateTime.Now.ToString ("yyyy-MM-dd ") + endTime;
								DateTime DTE = DateTime.Parse (str_e);
								int e = TimeUtil.DateTimeToTimestamp (DTE);
								// Skipped only when both start and end are already past, so a
								// window already running still gets an alarm at its start time.
								if (s < TimeManager.NowServer && e < TimeManager.NowServer) {
										continue;
								}

								Alarm alarm = new Alarm (s * 1000L, () => {
										// Level and killed state are checked again when the alarm
										// fires, since they may have changed since it was set.
										if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem (ModuleEnum.WorldBoss).unlock_lv) {
												return;
										}
										if (IsKilled) {
												return;
										}
										
										DialogSystem.Instance.ShowAffirmDialog ("世界BOSS开启啦！\n快去前往参加获得大量经验及金币", "世界BOSS开启", () => {
												AdventureController.Instance.Show (ModuleEnum.WorldBoss);
										}, null);
									
								});
								TimeManager.Instance.RegisterAlarm (alarm);
						}
				}
		}
}

/*
 * Plays a whole combat log on the battle scene and dispatches its single actions. Awake loads the
 * combat config and builds the action player factory. Play(log) waits for earlier attacks to end,
 * decides whether to reload the map and respawn units, then runs playLog and playResult. playLog
 * starts rounds in batches of up to five, and Play(action) keeps them apart with two lock tables
 * keyed by unit id: one for attacking units and one counting the running actions that hit each
 * unit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;
using Galletor.Hunter.Framework.Common;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.CombatUI;
using Newtonsoft.Json;
using DG.Tweening;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Combat.Entities;
using ECombatType = Galletor.Hunter.Controller.CombatUI.CombatType;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// 战斗日志播放器。
	/// </summary>
	public class CombatLogPlayer : MonoBehaviour
	{
		/// <summary>
		/// 配置信息。
		/// </summary>
		public CombatPlayerConfigInfo Config { get; private set; }

		/// <summary>
		/// 当前战斗日志。
		/// </summary>
		public CombatLog CurrentLog { get; private set; }

		/// <summary>
		/// 战斗界面层。
		/// </summary>
		public CombatHud Hud { get; private set; }

		/// <summary>
		/// 战斗地图。
		/// </summary>
		public Map Map { get; private set; }

		/// <summary>
		/// 清除。
		/// 移除所有，终止协程。
		/// </summary>
		public void Clear()
		{


			// CurrentLog is dropped first, so the next Play treats its map as the first one and
			// loads it fresh.
			CurrentLog = null;
			// Stopped action coroutines never reach their unlock step, so both lock tables are
			// emptied below; otherwise later waits on them would never end.
			StopAllCoroutines();
			Map.Clear();
			this._attackLocks.Clear();
			this._defendLocks.Clear();
		}

		/// <summary>
		/// 播放战斗日志。
		/// </summary>
		public IEnumerator Play(CombatLog log)
		{
			LoadingViewController.Instance.Show("battle");
			
			while(_attackLocks.Count > 0)
			{
				yield return new WaitForSeconds(0.5f);
			}
			LoadingViewController.Instance.close("battle");

			this._attackLocks.Clear();
			this._defendLocks.Clear();

			// Example: with a previous log on stage 3 and a new one on stage 4, firstMap is false
			// and needSwitchMap is true, which also forces a player switch. On the same stage, a
			// player switch still happens when the current id differs or the previous log was
			// lost.
			var firstMap = CurrentLog == null;
			var needSwitchMap = !firstMap && !(CurrentLog.stageId == log.stageId);

            
            var needSwitchCurrentPlayer = needSwitchMap || firstMap || CurrentLog.currId != log.currId || !CurrentLog.IsWin;
			if (CurrentLog != null)
			{
				int oldMount = 0;
				int newMount = 0;
				// Takes the last player entry in each list, searching from the end. A list without
				// one counts as mount 0, and any change in mount forces the units to be respawned.
				for(var i = log.playerList.Length - 1 ; i >= 0 ; i-- )
				{
					if(log.playerList[i].IsPlayer)
					{
						newMount = log.playerList[i].mount;
						break;
					}
				}
				for(var i = CurrentLog.playerList.Length - 1 ; i >= 0 ; i-- )
				{
					if(CurrentLog.playerList[i].IsPlayer)
					{
						oldMount = CurrentLog.playerList[i].mount;
						break;
					}
				}

				needSwitchCurrentPlayer |= (oldMount!=newMount);
			}
            

			CurrentLog = log;

			// 2. 切换地图。

			if (firstMap)
			{
				Map.Load(log.stageId);
			}
			else if (needSwitchMap)
			{
				yield return StartCoroutine(Hud.FadeToBlack(0.5f));	// 【调用协程】 屏幕黑了之后删除所有角色
				Map.Clear();										// 【调用关系】 删除所有角色
				Map.Load(log.stageId);
			}


			Unit currentPlayer = null;
            Unit godHeadPlayer = null;

			// Units are kept only in GodMulti mode with no switch pending. Every other case clears
			// the map and spawns the log's units anew.
			if (needSwitchCurrentPlayer || CombatUIController.Instance.CurCombatType != ECombatType.GodMulti)	// 【取值】 切换玩家
			{
				Hud.DestoryAllNormalBar();	// 【调用关系】删除所有的普通怪血条，其他的怪不删除主要是防止双人竞技模式其中一个玩家的怪物血条被删除
				Map.Clear();				// 【调用关系】删除所有玩家
				
				foreach (var unitInfo in log.playerList)	// 【取值】 整个战斗记录中玩家列表（应该只是本队伍的）
				{
					Map.SpawnUnit(unitInfo);	// 【调用关系】生成单位
                    yield return null;
				}
			}
			else
			{
                // Keeps the current player and any camp 1 unit whose id starts with g, and removes
                // the rest. If several such units exist, the last one found is the one reused.
                foreach (var unitInMap in Map.GetAllUnits())
                {
                    if (unitInMap.Properties.Id == log.currId)
                    {
                        currentPlayer = unitInMap;
                    }
                    else if (unitInMap.Properties.Id.StartsWith("g") && unitInMap.Properties.Camp == 1)// 主力队伍里的战神是相对于这个玩家而言
                    {
                        godHeadPlayer = unitInMap;
                    }
                    else
                    {
                        Map.RemoveUnit(unitInMap, 10f);
                    }
                }

                foreach (var unitInfo in log.playerList)
				{
                    // Units that were kept are reinitialized with the new data instead of being
                    // spawned again; all others are spawned.
                    if (unitInfo.pid != log.currId && !(unitInfo.IsGodHead && unitInfo.camp == 1 && godHeadPlayer != null))
					{
						Map.SpawnUnit(unitInfo);
					}
                    else
                    {
                        if (unitInfo.IsGodHead && unitInfo.camp == 1 && godHeadPlayer != null)
                        {
                            godHeadPlayer.Initialize(unitInfo, false);
                        }
                        else if (currentPlayer != null && unitInfo.pid == currentPlayer.Properties.Id)
                        {
                            currentPlayer.Initialize(unitInfo, false);
                        }
                    }
                    yield return null;
				}
			}

			// Looked up again because the unit may have been spawned above. The log's currId must
			// match a unit on the map, since initializeCurrentPlayer needs it to be non-null.
			currentPlayer = Map.GetUnitById(log.currId);
			initializeCurrentPlayer(currentPlayer);

			if (needSwitchMap || needSwitchCurrentPlayer)
			{
				yield return StartCoroutine(Hud.FadeToBright(0.5f));
			}
            Hud.ShowTask(CurrentLog);
			// 3.5 解锁攻击者战斗怪物。
			StopAllCoroutines();
			this._attackLocks.Clear();
			this._defendLocks.Clear();

			// 4. 播放战斗动作。

			yield return StartCoroutine(playLog(CurrentLog));
			
			// 5. 播放结果。

			yield return StartCoroutine(playResult(CurrentLog));
		}

        /// <summary>
        /// 播放动作。
        /// </summary>
        public IEnumerator Play(ActionInfo action, bool needlock = false)
        {

			string fromId = null;
			if(action.from!=null)
			{
				fromId = action.from.id;
			}

			// Locking applies only to rounds started by playLog; nested effects arrive with
			// needlock false and skip it.
			if(_mergeAttack && needlock)
			{
				if(fromId!=null)
				{
					// An attacker waits while it is still attacking in another action or being hit
					// in one. This also keeps the Add below from meeting a duplicate key.
					while(_attackLocks.ContainsKey(fromId) || _defendLocks.ContainsKey(fromId))
					{
						yield return new WaitForSeconds(0.5f);
					}
					
					_attackLocks.Add(fromId,action);
				}
				
				// Targets do not wait; each running action that hits a unit adds one to its count.
				foreach(var d in action.to)
				{
					if(_defendLocks.ContainsKey(d.id))
					{
						_defendLocks[d.id] ++;
					}
					else
					{
						_defendLocks.Add(d.id,1);
					}
				}
                
                    
			}
			// 播放该动作。
			
			var spellPlayer = mActionPlayerFactory.Create(this, action.action);
			yield return StartCoroutine(spellPlayer.Play(action));
			
			if(_mergeAttack && needlock)
			{
				if(fromId!=null)
				{
					if(_attackLocks.ContainsKey(fromId))
					{
						_attackLocks.Remove(fromId);
					}
					else
					{
						Galletor.Framework.Log.MLogger.LogError("错误解除攻击锁：" + fromId);
					}
				}
				foreach(var d in action.to)
				{
					if(_defendLocks.ContainsKey(d.id))
					{
						// Example: a unit hit by two actions in one batch has count 2. The first
						// action to finish lowers it to 1, and the second removes the entry.
						if(_defendLocks[d.id] == 1)
						{
							_defendLocks.Remove(d.id);
						}
						else
						{
							_defendLocks[d.id]--;
						}
					}
				}
			}
        }

		/// <summary>
		/// 以下是私有成员。
		/// </summary>

		private ActionPlayerFactory mActionPlayerFactory;

		private bool _mergeAttack = true;	// 默认合并

		private Dictionary<string,ActionInfo> _attackLocks = new Dictionary<string, ActionInfo>();

		private Dictionary<string,int> _defendLocks = new Dictionary<string, int>();

		protected void Awake()
		{
			DOTween.Init();
			Hud = FindObjectOfType<CombatHud>();
			var mapObject = new GameObject("Map");
			Map = mapObject.AddComponent<Map>();

			var configAsset = Resources.Load<TextAsset>("Configs/Combat");
			if (configAsset == null || configAsset.text == null)
			{
				Debug.LogWarning("Can't load combat config.");
				return;
			}

			Config = JsonConvert.DeserializeObject<CombatPlayerConfigInfo>(configAsset.text);
			mActionPlayerFactory = new ActionPlayerFactory(Config);
			Debug.Log(string.Format("[Combat]{0} action config loaded.", Config.ActionConfigs.Length));
		}

		/// <summary>
		/// 初始化当前玩家。
		/// </summary>
		private void initializeCurrentPlayer(Unit player )
		{
			var skills = Singleton<UserModel>.Instance
				.Skills.Select(skillId =>
				Singleton<StaticHttpData>.Instance.GetSkill(skillId)).Where(skill => skill != null).ToArray();
			player.Skills.Initialize(skills);
		}

		/// <summary>
		/// 播放战斗日志
		/// </summary>
		private IEnumerator playLog(CombatLog log)
		{
			UnityEngine.Debug.Log ("[Combat]Play combat log start.");
			
			// 初始化。
			var currentPlayer = Map.GetUnitById(log.currId);
			Hud.PlayerBuffPanel.Unit = currentPlayer;
			Hud.PlayerSkillPanel.Unit = currentPlayer;
			Hud.PlayerStatePanel.Unit = currentPlayer;

			Hud.SetMapName(log.senceName);

			int i = 0;
			for (; i < log.rounds.Length; i++)
			{
				// 若该回合动作需要等待上一个攻击动作完成，则等待。
				if(_mergeAttack)
				{
					// Before each batch, waits until every attacker from the previous batch has
					// released its lock.
					while(_attackLocks.Keys.Count>0)
					{
						MLogger.Log("_attackLocks.Keys.Count: " + _attackLocks.Keys.Count);
						yield return new WaitForSeconds(1);
					}
				}
				
				
				// Starts up to five rounds at once, moving i past each one. For example, with
				// seven rounds the first batch is 0 to 4 and the second is 5 and 6.
				var sc = StartCoroutine(Play(log.rounds[i],true));
				if(_mergeAttack)
				{
					if(i + 1 < log.rounds.Length)
					{
						sc = StartCoroutine(Play(log.rounds[++i],true));
					}
					if(i + 1 < log.rounds.Length)
					{
						sc = StartCoroutine(Play(log.rounds[++i],true));
					}
					if(i + 1 < log.rounds.Length)
					{
						sc = StartCoroutine(Play(log.rounds[++i],true));
					}
					if(i + 1 < log.rounds.Length)
					{
						sc = StartCoroutine(Play(log.rounds[++i],true));
					}
				}
				
				// Waits only for the last round started; the others are covered by the lock waits
				// at the top of the loop and after it.
				yield return sc;
			}

			if(_mergeAttack)
			{
				while(_attackLocks.Keys.Count>0)
				{
					MLogger.Log("_attackLocks.Keys.Count: " + _attackLocks.Keys.Count);
					yield return new WaitForSeconds(1);
				}
			}
		}
		
		/// <summary>
		/// 播放战斗结果。
		/// </summary>
		private IEnumerator playResult(CombatLog log)
		{
			Hud.ShowCombatResult(log);
			
			
			yield return new WaitForSeconds(1f);
			
			// After a loss, the fail screen stays for ten seconds before the scene is cleared.
			// After a win, CurrentLog is kept so the next Play can compare against it.
			if (!log.IsWin)
			{
				Hud.BattleFail();
				yield return new WaitForSeconds(10f);
				Clear();
			}
		}
	}
}

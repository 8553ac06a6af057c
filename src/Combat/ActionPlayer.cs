/*
 * Base for coroutines that play one combat action. Subclasses implement Play and yield the
 * Approach and WaitForSignal waits. The helpers reach the map, HUD and coroutine runner through
 * the CombatLogPlayer that ActionPlayerFactory assigns once, and read the action's JSON parameters
 * from Config through TryGetConfig.
 */
using System.Collections;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;
using Newtonsoft.Json.Linq;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// 动作播放器抽象。
	/// </summary>
	public abstract class ActionPlayer
	{
		public abstract IEnumerator Play(ActionInfo action);

		public CombatLogPlayer CombatLogPlayer
		{
			get { return mCombatLogPlayer; }
			set
			{
				// Can be assigned only once. A second assignment throws even when it passes the
				// same value, so one player belongs to exactly one CombatLogPlayer.
				if (mCombatLogPlayer != null)
				{
					throw new System.InvalidOperationException();
				}
				mCombatLogPlayer = value;
			}
		}

		/// <summary>
		/// 播放配置的JSON。
		/// </summary>
		public JObject Config { get; set; }

		public Map Map
		{
			// Map, Hud and StartCoroutine all dereference mCombatLogPlayer, so using them before
			// CombatLogPlayer is set throws NullReferenceException.
			get { return mCombatLogPlayer.Map; }
		}

		public CombatHud Hud
		{
			get { return mCombatLogPlayer.Hud; }
		}

		/// <summary>
		/// 从配置文件获取参数。
		/// </summary>
		public bool TryGetConfig<T>(string path, out T value)
		{
			value = default(T);
			if (Config == null)
			{
				return false;
			}

			// With errorWhenNoMatch set to false, a missing path returns null instead of throwing,
			// so an absent key reports false and leaves value at default(T).
			var token = Config.SelectToken(path, false);
			if (token == null)
			{
				return false;
			}

			value = token.ToObject<T>();
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return mCombatLogPlayer.StartCoroutine(routine);
		}

		/// <summary>
		/// 攻击者移动到目标跟前。
		/// </summary>
		public IEnumerator Approach(Unit fromUnit, Unit toUnit)
		{
			fromUnit.Movement.StopDistance = ApproachDistance;
			fromUnit.Movement.Follow(toUnit, true);
			while (fromUnit.Movement.IsMoving)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 等待角色动画发出信号。
		/// </summary>
		public IEnumerator WaitForSignal(UnitAnimation animation, string signal)
		{
			var signaled = false;
			System.Action callback = () => signaled = true;
			animation.Signal.AddListener(signal, callback);
			while (!signaled)
			{
				yield return null;
			}
			animation.Signal.RemoveListener(signal, callback);
		}

		const float ApproachDistance = 1.5f;

		private CombatLogPlayer mCombatLogPlayer;
	}
}

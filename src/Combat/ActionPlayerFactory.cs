/*
 * Builds the ActionPlayer for a combat action id. The constructor scans the ActionPlayer assembly
 * once for concrete subclasses tagged with ActionHandler. Create then finds the action's config by
 * id, maps its HandlerId to a type, instantiates that type and hands it the config's Parameter.
 * Actions without a usable config get a SpellDefault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Combat.ActionPlayers;
using Galletor.Hunter.Combat.Data.Configs;
using UnityEngine;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// 动作播放器工厂。按配置的 handler 找到标了 ActionHandler 的播放器。
	/// </summary>
	public class ActionPlayerFactory
	{
		public ActionPlayerFactory(CombatPlayerConfigInfo config)
		{
			mConfig = config;
			initialize();
		}

		/// <summary>
		/// 获取指定动作的播放器。没有配置的动作用默认技能播放器（只播放其效果）。
		/// </summary>
		public ActionPlayer Create(CombatLogPlayer combatLogPlayer, int actionId)
		{
			var actionConfig = mConfig.ActionConfigs == null ? null
				: mConfig.ActionConfigs.FirstOrDefault(config => config.Id == actionId);
			Type handlerType = null;
			// A missing config, a null HandlerId or an id that no class declares all fall back to
			// SpellDefault. That player is logged with a warning and gets no Config.
			if (actionConfig == null || actionConfig.HandlerId == null || !mHandlers.TryGetValue(actionConfig.HandlerId, out handlerType))
			{
				Debug.LogWarning("[Combat]Can't find action player for action id -> " + actionId);
				return new SpellDefault { CombatLogPlayer = combatLogPlayer };
			}

			// Activator needs a public parameterless constructor on the handler type.
			var player = (ActionPlayer)Activator.CreateInstance(handlerType);
			player.CombatLogPlayer = combatLogPlayer;
			player.Config = actionConfig.Parameter;
			return player;
		}

		/// <summary>
		/// 以下是私有成员。
		/// </summary>
		private readonly CombatPlayerConfigInfo mConfig;
		private readonly Dictionary<string, Type> mHandlers = new Dictionary<string, Type>();

		private void initialize()
		{
			foreach (var type in typeof(ActionPlayer).Assembly.GetTypes())
			{
				if (type.IsAbstract || !typeof(ActionPlayer).IsAssignableFrom(type))
					continue;
				foreach (ActionHandlerAttribute attribute in type.GetCustomAttributes(typeof(ActionHandlerAttribute), false))
				{
					// If two classes declare the same id, whichever one GetTypes yields last wins.
					mHandlers[attribute.HandlerId] = type;
				}
			}
		}
	}
}

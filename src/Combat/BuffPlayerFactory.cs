/*
 * Builds a buff player for a buff id from the buff configs in the combat config. A configured id
 * gets a new BuffDefault bound to the log player and to that entry's parameters; an unknown id
 * gets a BuffEmpty after a warning.
 */
using System.Linq;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Combat.BuffPlayers;
using UnityEngine;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// BUFF播放器工厂。
	/// </summary>
	public class BuffPlayerFactory
	{
		public BuffPlayerFactory(CombatPlayerConfigInfo config)
		{
			mConfig = config;
			initialize();
		}

		/// <summary>
		/// 获取指定BUFF的播放器。
		/// </summary>
		public BuffPlayer Create(CombatLogPlayer combatLogPlayer, int buffId)
		{
			var buffConfig = getBuffConfig(buffId);
			if (buffConfig == null)
			{
				Debug.LogWarning("[Combat]Can't find buff player for buff id -> " + buffId);
				return new BuffEmpty();
			}

			return new BuffDefault { CombatLogPlayer = combatLogPlayer, Config = buffConfig.Parameter };
		}


		/// <summary>
		/// 以下是私有成员。
		/// </summary>
		private readonly CombatPlayerConfigInfo mConfig;

		private BuffConfigInfo getBuffConfig(int buffId)
		{
			// When several configs share an id, the first one wins.
			var query = mConfig.BuffConfigs.Where(buffConfig => buffConfig.Id == buffId);
			return query.FirstOrDefault();
		}

		private void initialize()
		{
		}
	}
}

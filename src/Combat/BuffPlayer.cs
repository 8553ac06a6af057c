/*
 * Base for buff players: subclasses play a buff's add and remove as coroutines and read their
 * settings from the JSON in Config.
 */
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Combat.Data;
using Newtonsoft.Json.Linq;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// BUFF播放器抽象。
	/// </summary>
	public abstract class BuffPlayer
	{
		public abstract IEnumerator PlayAdd(ActionInfo action);
		public abstract IEnumerator PlayRemove(ActionInfo action);

		public CombatLogPlayer CombatLogPlayer
		{
			get { return mCombatLogPlayer; }
			set
			{
				// The owning log player can be set only once; a second assignment throws, even
				// with the same value.
				if (mCombatLogPlayer != null)
				{
					throw new System.InvalidOperationException();
				}
				mCombatLogPlayer = value;
			}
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

			// A path with no match returns false and leaves value at its default.
			var token = Config.SelectToken(path, false);
			if (token == null)
			{
				return false;
			}

			value = token.ToObject<T>();
			return true;
		}

		/// <summary>
		/// 播放配置的JSON。
		/// </summary>
		public JObject Config { get; set; }

		
		private CombatLogPlayer mCombatLogPlayer;
	}
}

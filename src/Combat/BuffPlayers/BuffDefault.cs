/*
 * Shows and hides a buff's visual on the source unit. PlayAdd plays the effect named by
 * from_fx_on_add, and PlayRemove removes the effect under that same key. Both finish in the same
 * frame, and nothing happens when the key is absent.
 */
using System.Collections;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.Combat.BuffPlayers
{
	/// <summary>
	/// 默认BUFF播放器。
	/// </summary>
	public class BuffDefault : BuffPlayer
	{
		public override IEnumerator PlayAdd(ActionInfo action)
		{
            if (CombatLogPlayer.Map == null)
            {
                Debug.LogError(1);
            }
            if (action.from == null)
            {
                Debug.LogError(2);
            }

            var from = CombatLogPlayer.Map.GetUnitById(action.from.id);

			string fromEffect;
			if (TryGetConfig("from_fx_on_add", out fromEffect))
			{
				from.Effect.Play(fromEffect);
			}
			yield break;
		}

		public override IEnumerator PlayRemove(ActionInfo action)
		{
			var from = CombatLogPlayer.Map.GetUnitById(action.from.id);

			string fromEffect;
			// Reads the add key, so the effect that PlayAdd started is the one removed.
			if (TryGetConfig("from_fx_on_add", out fromEffect))
			{
				from.Effect.Remove(fromEffect);
			}
			yield break;
		}
	}
}

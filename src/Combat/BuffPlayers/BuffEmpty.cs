/*
 * Used when a buff id has no configuration; both coroutines end at once and show nothing.
 */
using System.Collections;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat.BuffPlayers
{
	/// <summary>
	/// 空BUFF播放器。
	/// </summary>
	public class BuffEmpty : BuffPlayer
	{
		public override IEnumerator PlayAdd(ActionInfo action)
		{
			yield break;
		}

		public override IEnumerator PlayRemove(ActionInfo action)
		{
			yield break;
		}
	}
}

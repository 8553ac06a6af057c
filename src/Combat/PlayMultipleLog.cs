/*
 * Plays the bundled logs Configs/FakedCombatLog0, 1, 2 and so on in order, without end. A missing
 * index wraps back to 0, so with two logs the order is 0, 1, 0, 1. If log 0 is missing too, it
 * warns and stops.
 */
using JetBrains.Annotations;
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Combat.Data;
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat
{
	public class PlayMultipleLog : MonoBehaviour
	{
		[UsedImplicitly]
		public int Index;
		CombatLogPlayer mPlayer;

		protected void Awake()
		{
			mPlayer = GetComponent<CombatLogPlayer>();
		}

		protected IEnumerator Start()
		{
			while (true)
			{
				var logAsset = Resources.Load<TextAsset>("Configs/FakedCombatLog" + Index);
				if (logAsset == null || logAsset.text == null)
				{
					if (Index == 0)
					{
						Debug.LogWarning("Can't find any log to play.");
						yield break;
					}
					Index = 0;
					continue;
				}
				var log = JsonConvert.DeserializeObject<CombatLog>(logAsset.text);
				Debug.Log(string.Format("[Combat]====== <color=#00ffff>Index {0}</color> ======", Index));
				yield return StartCoroutine(mPlayer.Play(log));
				++Index;
			}
		}
	}
}

/*
 * Asks the server for a combat log, plays it, and then asks again, looping for as long as the
 * component stays enabled. Each OnEnable call raises the mSession counter. Responses and retries
 * that belong to an older session are ignored, and OnDisable raises the counter and stops
 * playback, which cuts off any pending work.
 */
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Framework;
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;
using Newtonsoft.Json;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.Combat
{
    public class PlayLogFromServer : MonoBehaviour
    {
		CombatLogPlayer mPlayer;
		int mSession;

        protected void Awake()
        {
			mPlayer = GetComponent<CombatLogPlayer>();
        }

        protected void OnEnable()
        {
			int session = ++mSession;
			WWWForm form = new WWWForm();
			form.AddField("pvc", UpgradeConfig.AppVersion);
			var request = new HttpRequest(Framework.Config.Config.HTTPROOT + "?act=Fight.fight")
				{
					IsInBackground = true, 
					FilterError = false,
					Form = form,
					Callback = response =>
					{
						if (session != mSession)
							return;
						// A failed request or an empty one is retried after 2 seconds, but only if
						// no newer session has begun in the meantime.
						if (response.Status == 1 || response.Data == null)
						{
							M6Main.Instance.DelayExecute(2f, () => { if (session == mSession) OnEnable(); });
							return;
						}
						StartCoroutine(play(response.Data.ToJson(), OnEnable));
					}
				};
			HTTP.Instance.Request(request);
        }

        protected void OnDisable()
        {
			mSession++;
			StopAllCoroutines();
        }

		/// <summary>
		/// If the log cannot be parsed, the method waits 3 seconds instead of playing it. In both
		/// cases the callback runs at the end, which keeps the request loop going.
		/// </summary>
		IEnumerator play(string text, Action callback)
		{
			CombatLog log = null;
			try
			{
				log = JsonConvert.DeserializeObject <CombatLog>(text);
			}
			catch
			{   
				Debug.LogWarning ("Invalid combat log -> " + text);
			}
			if (log == null)
			{
				yield return new WaitForSeconds(3);
			}
			else {
				CombatUIController.Instance.CurCombatType = CombatType.Normal;
				yield return StartCoroutine (mPlayer.Play (log));
			}
			if(callback != null)
				callback.Invoke();
		}
    }
}

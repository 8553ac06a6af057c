/*
 * Shows a three-second countdown before jumping into a battle. Init schedules the caller's
 * callback after 3 seconds with DelayExecute. Separately, it chains one-second alarms that update
 * the countdown text and close the dialog when the count reaches zero.
 */
using System;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatJumpDialog")]
    public class CombatJumpDialog : DialogBase
    {

        public Text BattleName;
        public Text CountDownText;

        private Alarm _alarm;
        int countdownTime;
        public void Init(string name ,Action callback)
        {
            countdownTime = 3;
            BattleName.text = name;
            M6Main.Instance.DelayExecute(3.0f, callback);
            RegisterAlarm();
        }

        void RegisterAlarm()
        {
            // Unregistering the previous alarm leaves at most one pending.
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            // After 3, 2 and 1 have been shown, the fourth pass closes the dialog.
            if (countdownTime < 1)
            {
                close();
                return;
            }
            CountDownText.text =string.Format( "{0}秒后跳转",countdownTime);
            // Fires one second past NowServer, scaled by 1000. Its handler decrements the count
            // and re-enters RegisterAlarm.
            _alarm = new Alarm((TimeManager.NowServer+1)*1000L, () =>
            {
                countdownTime--;
                RegisterAlarm();
            });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }
        protected override void Awake()
        {
            base.Awake();
            transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "battleTips");
        }
    }
}

/*
 * Shows a dialog listing one title sprite per id and closes it after a three-second countdown.
 * Init looks up each title record, loads its sprite into a new Image and parents it under the
 * grid. It then schedules the close and starts a chain of alarms. Each alarm decrements the
 * counter and re-registers the next one until the counter drops below one, refreshing the
 * countdown text at every step.
 */
using System;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/GetTitleDialog")]
    public class GetTitleDialog : DialogBase
    {
        public GameObject TitleNameGrid;
        public Text CountDownText;

        private Alarm _alarm;
        private int countdownTime;

        public void Init(int[] titleId)
        {
            foreach(int id in titleId)
            {
                TitleVo titleVo = Singleton<StaticHttpData>.Instance.getTitleById(id);
                string titlePath = ResourceManager.GetPath(false, true,"Title/" + titleVo.title);

                Image titleTex = new GameObject().AddComponent<Image>();
                titleTex.sprite = Resources.Load<Sprite>(titlePath);
                titleTex.transform.SetParentTo(TitleNameGrid.transform);
            }

            // The delayed close and the alarm chain are timed separately, and both start from 3
            // here, so changing one value without the other makes the shown count and the real
            // close time disagree.
            countdownTime = 3;
            M6Main.Instance.DelayExecute(3, close);
            RegisterAlarm();
        }

        private void RegisterAlarm()
        {
            // Removing the previous alarm first keeps a single pending alarm in the chain.
            if(_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }

            // Traced from 3: the text shows 3, then 2, then 1; when the counter reaches 0 the
            // method returns without updating the text or scheduling another alarm.
            if(countdownTime < 1)
            {
                return;
            }

            CountDownText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("common","jump countdown",countdownTime);
            // The due time is NowServer plus one, multiplied by the long 1000L so the product is
            // computed as a long rather than an int.
            _alarm = new Alarm((TimeManager.NowServer + 1) * 1000L, () =>
            {
                countdownTime--;
                RegisterAlarm();
            });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }

        protected override void Awake()
        {
            base.Awake();
            transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "getTitle");
        }
    }
}

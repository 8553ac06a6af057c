/*
 * Shows the month-card purchase dialog. On wake it fills six labels with localized text from the
 * "recharge" table. Init wires the buy button so that a click runs the caller's callback and then
 * closes the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/MonthCardDlg")]
    public class MonthCardDialog : DialogBase
    {
        public Button BuyBtn;

        public void Init(Action callback)
        {
            // The callback runs before close, so it executes while the dialog is still open. Each
            // call to Init adds one more listener to the button.
            BuyBtn.onClick.AddListener(() =>
            {
                callback();
                close();
            });
        }
        protected override void Awake()
        {
            // base.Awake runs first. Every child path below must exist in the prefab, or FindChild
            // returns null and the GetComponent call throws.
            base.Awake();
            transform.FindChild("TextGrid/GO1/Text1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("recharge", "monthCard1");
            transform.FindChild("TextGrid/GO2/Text1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("recharge", "monthCard2");
            transform.FindChild("TextGrid/GO2/Text3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("recharge", "monthCard3");
            transform.FindChild("TextGrid/GO2/Text5").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("recharge", "monthCard4");
            transform.FindChild("TextGrid/GO3/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("recharge", "monthCard5");
            transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("recharge", "monthCardTips");
        }
    }
}

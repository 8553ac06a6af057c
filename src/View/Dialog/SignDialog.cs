/*
 * Guild sign-in dialog. Init writes the join-day count and the sign-in streak into the tip text,
 * then wires the sign button to run the caller's callback and close the dialog.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/SocietySignDialog")]
    public class SignDialog : DialogBase
    {
        public Text TipsText;
        public Button SignBtn;

        public void Init(Action callback)
        {
            int joinDay = Singleton<UserModel>.Instance.JoinDays;
            // Adds one so the streak shown includes today's sign-in: a stored 4 shows as 5.
            int days = Singleton<UserModel>.Instance.ContinueDays + 1;
            TipsText.text = string.Format("今天是你加入公会的<color=#57F10B>第{0}天</color> 希望每天都能见到你！我们的公会有你会更强大！\n已连续签到<color=#57F10B>{1}天</color>!\n\n签到后可获得<color=#E41401>100点帮贡</color>", joinDay, days);
            // Clears earlier listeners so a second Init call does not run the callback twice per
            // press.
            SignBtn.onClick.RemoveAllListeners();
            SignBtn.onClick.AddListener(() => 
            {
                callback();
                close();
            });
        }
        protected override void Awake()
        {
            base.Awake();
            transform.FindChild("Background/Image/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "SocietySign");
        }
    }
}

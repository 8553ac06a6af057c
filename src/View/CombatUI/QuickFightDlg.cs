/*
 * Confirmation dialog for a quick fight: Init asks the server for the quick-fight details, fills
 * the cost, VIP and remaining-count line and the award line from the reply, and wires the OK
 * button; OK runs the stored callback and closes the dialog. Awake fills the fixed title and tips
 * texts, so they are set before Init's reply arrives.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;
using System;
using Galletor.Hunter.Model.VO.User;
using LitJson;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Common;

namespace Galletor.Hunter.View.CombatUI{
    /// <summary>
    /// 一键战斗
    /// </summary>
    [RequirePrefab("GUI/CombatUI/QuickFightDialog")]
    public class QuickFightDlg : DialogBase {
        public Text TitleText;
        public Text TopText;
        public Text AwardText;
        public Button OKButton;
        public Text TipsText;

        private Action _callback;
        public void Init(Action callback) {
            this._callback = callback;
            HTTP.JsonAct("?act=Fight.showQuickFight", null, (ret) => {
                // Listeners are cleared before adding ClickOk so a repeated Init does not make one
                // click run the callback twice.
                OKButton.onClick.RemoveAllListeners();
                OKButton.onClick.AddListener(ClickOk);
                TopText.text = LanguageSystem.Instance.getReplaceTxt("fight", "quick fight tips1", ret.data["quickDiamond"]) + "\n" +
                    LanguageSystem.Instance.getReplaceTxt("fight", "quick fight tips2", UserModel.Instance.Viplv, ret.data["remainNum"]);
                SetMiddleText(ret.data["award"]);
            }, true);
        }

        private void SetMiddleText(JsonData award) {
            // The JSON fields are read as ints; the template receives them in the order fight
            // count, exp, gold, not the order they are read.
            int fightNum = (int)award["fightNum"];
            int gold = (int)award["gold"];
            int exp = (int)award["exp"];
            AwardText.text = LanguageSystem.Instance.getReplaceTxt("fight", "quick fight award", fightNum, exp, gold);
        }


        private void ClickOk() {
            // The callback runs before close() and is skipped when Init was given null.
            if (_callback != null) {
                _callback();
            }
            this.close();
        }

        protected override void Awake() {
            base.Awake();
            TitleText.text = LanguageSystem.Instance.getText("fight", "quick fight");
            TipsText.text = LanguageSystem.Instance.getText("fight", "quick fight tips");
        }
    }

}

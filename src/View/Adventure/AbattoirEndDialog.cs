/*
 * Shows the result of an abattoir match and runs a callback when it is dismissed. Init picks the
 * win or lose title and stores the callback. It fills the player panel from the UserModel
 * singleton rather than from its arguments, fills the rank and point rows from the given values,
 * and binds the BackClick area to ClickSysClose. Awake sets the fixed labels before any of this.
 * The stored callback is the only state shared between Init and the close path.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using System;
using UnityEngine;
using UI = UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Combat;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirEndDialog")]
    public class AbattoirEndDialog : DialogBase
    {
        public UI.Text Title;

        public GameObject VipGO;

        public UI.Text LevelText;

        public UI.Text NameText;

        public ImgStrView BattleISV;

        public UI.Text RankText;

        public UI.Text RankChange;

        public GameObject RankGO;

        public UI.Text PointText;

        public UI.Text PointChange;

        public GameObject PointGO;

        /// <summary>
        /// Set by Init and read by ClickSysClose; null is allowed and simply skips the call.
        /// </summary>
        private Action _callback;

        public void Init(bool isWin, int rank, int rankChange, int point, int pointChange, Action callback)
        {
            string key = isWin ? "win" : "lose";
            Title.text = Singleton<LanguageSystem>.Instance.getText("AbattoirEndDialog", key);
            _callback = callback;
            SetUserInfo();
            SetAbattoirInfo(rank, rankChange, point, pointChange);
            // BackClick is the close path this class wires up, and the callback runs only through
            // it.
            Galletor.Hunter.Framework.Event.EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick = ClickSysClose;
        }

        private void SetUserInfo()
        {
            // Any VIP level above zero shows the VIP2 badge instead of VIP.
            if (Singleton<UserModel>.Instance.Viplv > 0)
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(true);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(false);
            }
            // The digit sprite path is built from the level, so level 5 loads icon/VipNum/5.
            VipGO.transform.FindChild("Num/0").GetComponent<UI.Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + Singleton<UserModel>.Instance.Viplv);
            LevelText.text = string.Format("Lv{0}", Singleton<UserModel>.Instance.Level);

            NameText.text = Singleton<UserModel>.Instance.UserName;

            BattleISV.SetValue(Singleton<UserModel>.Instance.MilitaryPower);
        }

        private void SetAbattoirInfo(int rank, int rankChange, int point, int pointChange)
        {
            RankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("AbattoirEndDialog", "rank", rank);


            // The change label is switched on first and is hidden again only in the zero branch,
            // so a reused dialog shows it again after a previous zero.
            RankChange.gameObject.SetActive(true);
            // A positive change shows the Up arrow and the number in the gain color. A negative
            // change shows the Down arrow, and the number keeps its minus sign, as in -3. A zero
            // change hides both arrows and the label.
            if (rankChange > 0)
            {
                RankGO.transform.FindChild("Up").gameObject.SetActive(true);
                RankGO.transform.FindChild("Down").gameObject.SetActive(false);
                RankChange.text = string.Format("<color=#57F10B>{0}</color>", rankChange);
            }
            else if (rankChange < 0)
            {
                RankGO.transform.FindChild("Up").gameObject.SetActive(false);
                RankGO.transform.FindChild("Down").gameObject.SetActive(true);
                RankChange.text = string.Format("<color=#E41401>{0}</color>", rankChange);

            }
            else
            {
                RankGO.transform.FindChild("Up").gameObject.SetActive(false);
                RankGO.transform.FindChild("Down").gameObject.SetActive(false);
                RankChange.gameObject.SetActive(false);
            }

            PointText.text = point.ToString();
            PointChange.gameObject.SetActive(true);
            // Points follow the same three-way rule as rank: pointChange 20 shows Up with 20, and
            // 0 hides the whole change display.
            if (pointChange > 0)
            {
                PointGO.transform.FindChild("Up").gameObject.SetActive(true);
                PointGO.transform.FindChild("Down").gameObject.SetActive(false);
                PointChange.text = string.Format("<color=#57F10B>{0}</color>", pointChange);
            }
            else if (pointChange < 0)
            {
                PointGO.transform.FindChild("Up").gameObject.SetActive(false);
                PointGO.transform.FindChild("Down").gameObject.SetActive(true);
                PointChange.text = string.Format("<color=#E41401>{0}</color>", pointChange);

            }
            else
            {
                PointGO.transform.FindChild("Up").gameObject.SetActive(false);
                PointGO.transform.FindChild("Down").gameObject.SetActive(false);
                PointChange.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// The callback runs before close(), while the dialog is still open.
        /// </summary>
        private void ClickSysClose(GameObject o)
        {
            if (_callback != null)
            {
                _callback();
            }
            close();
        }

        protected override void Awake()
        {
            transform.FindChild("BottomInfo/Rank/Text").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "currentRank");
            transform.FindChild("BottomInfo/Point/Text").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "currentScore");
            transform.FindChild("TipsText").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips");
            // The flag is cleared before base.Awake runs, which leaves BackClick as the dismissal
            // this class handles.
            isClickMaskClose = false;
            base.Awake();
        }
    }
}

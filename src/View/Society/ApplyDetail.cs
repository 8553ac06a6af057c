/*
 * Shows one pending applicant in the society dialog. Init shows the applicant's portrait, level,
 * name and military power. It also wires the accept and reject buttons, which report the
 * applicant's uid, this row object and the decision back to the owning SocietyDialog.
 */
using UnityEngine;
using Galletor.Hunter.Model.VO.User;
using UnityEngine.UI;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Society
{
    public class ApplyDetail : MonoBehaviour
    {
        public Image HeadIcon;
        public Text LevelText;
        public Text NameText;
        public Common.ImgStrView BattleISV;

        public Button AgreeBtn;
        public Button RejectBtn;

        private UserVO UserInfo;
        private SocietyDialog Dialog;

        public void Init(UserVO Info, SocietyDialog parent)
        {
            UserInfo = Info;
            Dialog = parent;
            string ResPath;
            var sex = UserInfo.sex;
            // The sex code picks the portrait. Any value not listed falls back to the man icon.
            switch (sex)
            {
                case (int)SocietyConfig.Sex.MAN:
                    ResPath = "icon/man_74";
                    break;
                case (int)SocietyConfig.Sex.WOMAN:
                    ResPath = "icon/woman_74";
                    break;
                case (int)SocietyConfig.Sex.BARBARIAN:
                    ResPath = "icon/barbarian_74";
                    break;
                default:
                    ResPath = "icon/man_74";
                    break;
            }
            HeadIcon.overrideSprite = Resources.Load(ResPath, typeof(Sprite)) as Sprite;
            LevelText.text = string.Format("Lv.{0}", UserInfo.lv);
            NameText.text = UserInfo.name;
            // Military power becomes a string by concatenation and is drawn left-pivoted.
            BattleISV.SetValue(UserInfo.MilitaryPower + "", Common.ImgStrView.PivotType.Left);

            // Listeners are cleared first so that running Init again on a reused row does not fire
            // the callback twice.
            AgreeBtn.onClick.RemoveAllListeners();
            AgreeBtn.onClick.AddListener(AgreeBtnCB);
            RejectBtn.onClick.RemoveAllListeners();
            RejectBtn.onClick.AddListener(RejectBtnCB);
        }

        private void AgreeBtnCB()
        {
            // The uid is stored as a string and parsed here, so a non-numeric uid throws
            // FormatException. Passing gameObject lets the dialog act on this specific row.
            Dialog.ChildClickBtn(int.Parse(UserInfo.uid), gameObject, true);
        }

        private void RejectBtnCB()
        {
            Dialog.ChildClickBtn(int.Parse(UserInfo.uid), gameObject, false);
        }
    }
}

/*
 * Shows what a society must have to reach its next level next to what it holds, and sends the
 * level-up request. Init looks up the requirement record for the society's current level in the
 * static data, then SetTopInfo and SetItemInfo write each "have/need" pair, colored by whether it
 * is met. Both of those methods read _gulidInfo, so the lookup must come first. The level-up
 * button posts Sociaty.level with no form, and the callback asks SocietyController to refresh
 * society info and then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 宗会升级界面
    /// </summary>
    [RequirePrefab("GUI/Society/SocietyLvUpDlg")]
    public class SocietyLvUpDlg : DialogBase
    {
        public Text ContributeText;
        public Text GoldText;
        public Text Item1Text;
        public Text Item2Text;
        public Text Item3Text;
        public Text Item4Text;
        public Button LvupBtn;

        /// <summary>
        /// Requirement record for the society's current level. It is set in Init and stays null
        /// until then.
        /// </summary>
        private GulidVO _gulidInfo;

        /// <summary>
        /// Index 0 marks a requirement that is not met and index 1 one that is met; all six lines
        /// choose between these two.
        /// </summary>
        private string[] colorlist = new string[] { "#E41401", "#57F10B" };

        public void Init(SocietyVO societyInfo)
        {
            _gulidInfo = Singleton<StaticHttpData>.Instance.getGulidBySid(societyInfo.level);
            SetTopInfo(societyInfo);
            SetItemInfo(societyInfo);
            LvupBtn.onClick.RemoveAllListeners();
            LvupBtn.onClick.AddListener(ClickLvUpBtn);
        }

        private void SetTopInfo(SocietyVO info)
        {
            // A requirement counts as met when held >= required. For example, contribution 80
            // against 100 picks colorlist[0] and shows "80/100", while 100 against 100 picks
            // colorlist[1].
            string color = info.contribution >= _gulidInfo.contribution ? colorlist[1] : colorlist[0];
            ContributeText.text = string.Format("<color={0}>{1}/{2}</color>", color, info.contribution, _gulidInfo.contribution);

            color = info.contribution_gold >= _gulidInfo.gold ? colorlist[1] : colorlist[0];
            GoldText.text = string.Format("<color={0}>{1}/{2}</color>", color, info.contribution_gold, _gulidInfo.gold);
        }

        /// <summary>
        /// The four token rows repeat one pattern: the held count comes from the VO field, the
        /// required count from the same-named field of the requirement record, and the name from
        /// the static item entry for the matching ItemIdEnum value.
        /// </summary>
        private void SetItemInfo(SocietyVO info)
        {
            int itemNum = info.num_39001;

            // This is tested with < and the branches are swapped, so the result matches the >=
            // test in SetTopInfo and equal counts still count as met.
            string color = itemNum < _gulidInfo.num_39001 ? colorlist[0] : colorlist[1];
            string propname = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken1).name;
            Item1Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", propname, color, itemNum, _gulidInfo.num_39001);

            itemNum = info.num_39002;
            color = itemNum < _gulidInfo.num_39002 ? colorlist[0] : colorlist[1];
            propname = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken2).name;
            Item2Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", propname, color, itemNum, _gulidInfo.num_39002);

            itemNum = info.num_39003;
            color = itemNum < _gulidInfo.num_39003 ? colorlist[0] : colorlist[1];
            propname = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken3).name;
            Item3Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", propname, color, itemNum, _gulidInfo.num_39003);

            itemNum = info.num_39004;
            color = itemNum < _gulidInfo.num_39004 ? colorlist[0] : colorlist[1];
            propname = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken4).name;
            Item4Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", propname, color, itemNum, _gulidInfo.num_39004);

        }

        /// <summary>
        /// Nothing here checks the requirements before sending; the button stays clickable whatever
        /// the colors show.
        /// </summary>
        private void ClickLvUpBtn()
        {
            HTTP.JsonAct("?act=Sociaty.level", null, ret =>
            {
                // This runs only when the response arrives, so the dialog stays open until then.
                SocietyController.Instance.RefreshSocietyInfo();
                close();
            });
        }

        protected override void Awake()
        {
            base.Awake();
            // Awake fills the fixed labels from the language table, independently of Init.
            transform.FindChild("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyLvUp", "title");
            transform.FindChild("Info/Contribute/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyLvUp", "Contribute");
            transform.FindChild("Info/Gold/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyLvUp", "Gold");
        }
    }
}

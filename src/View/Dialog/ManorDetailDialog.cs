/*
 * Fills a detail dialog for one manor. Init stores the manor's raw JSON record, its config VO and
 * the ranking rows, then fills the header, the reward icons, the ranking list and the action
 * button in that order. The JSON field "sociatyName" decides two things: the header text and
 * whether the player may claim the award. SocietyManorModel.isManorStart switches the dialog
 * between battle mode and hold mode. Awake fills the fixed labels and button sprites, which do not
 * depend on the data passed to Init.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Society;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// The dialog is built from this prefab path. Its inspector fields below are wired to children
    /// of that prefab.
    /// </summary>
    [RequirePrefab("GUI/Society/Manor/ManorDetailDialog")]
    public class ManorDetailDialog : DialogBase
    {
        public Text TitleText;
        public Text SocietyName;
        public Text HoldDay;
        public Text Level;
        public Text HoldTime;
        public GameObject ItemGrid;
        public GameObject SocietyGrid;
        public Button UseBtn;

        /// <summary>
        /// Raw server record for the manor. It is read for the holder name ("sociatyName"), the
        /// holding streak ("continueNum") and the hold date ("date").
        /// </summary>
        private JsonData _manorInfo;
        private SocietyManorVO _SMInfo;
        private List<JsonData> _RankList;

        /// <summary>
        /// The three fields must be assigned before the Set* calls, because each of those methods
        /// reads them rather than taking parameters.
        /// </summary>
        public void Init(JsonData manorInfo, SocietyManorVO SMInfo, List<JsonData> RankList)
        {
            _manorInfo = manorInfo;
            _SMInfo = SMInfo;
            _RankList = RankList;

            TitleText.text = SMInfo.name;
            SetTop();
            SetMiddle();
            SetRank();
            SetBtn();
        }

        private void SetTop()
        {
            Level.text = string.Format("Lv.{0}", _SMInfo.lv);
            // An empty or null holder name means no society holds the manor. The same placeholder
            // fills all three header fields, chosen by whether the manor event is running.
            if (string.IsNullOrEmpty(_manorInfo["sociatyName"].GetType<string>()))
            {
                if (Singleton<SocietyManorModel>.Instance.isManorStart)
                {
                    SocietyName.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noCapture");
                    HoldDay.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noCapture");
                    HoldTime.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noCapture");
                }
                else
                {
                    SocietyName.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
                    HoldDay.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
                    HoldTime.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
                }
            }
            else
            {

                // The holder name is shown in brackets, so "Wolves" becomes "[Wolves]".
                SocietyName.text = string.Format("[{0}]", _manorInfo["sociatyName"].GetType<string>());
                // The streak count is substituted into the localized "times text" template from
                // the "Vip" table.
                HoldDay.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "times text", _manorInfo["continueNum"]);
                HoldTime.text = _manorInfo["date"].GetType<string>();
            }
        }

        private void SetMiddle()
        {
            // Each reward type adds an icon only when it is present. A gold or exp value of zero
            // or less adds no icon for it.
            if (_SMInfo.rew_gold > 0)
            {
                var goldNum = _SMInfo.rew_gold;
                GameObject obj = DisplayUtils.CreateUiToParent(
    "GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                // The sprite is set and then SetNativeSize resizes the image to the sprite's own
                // pixel size.
                obj.transform.FindChild("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                obj.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                obj.transform.FindChild("NumText").GetComponent<Text>().text =
                    string.Format("×{0}", goldNum);
            }
            if (_SMInfo.rew_exp > 0)
            {
                var expNum = _SMInfo.rew_exp;
                GameObject obj = DisplayUtils.CreateUiToParent(
    "GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                obj.transform.FindChild("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                obj.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                obj.transform.FindChild("NumText").GetComponent<Text>().text =
                    string.Format("×{0}", expNum);
            }
            // rew_item has the form "id_count", so "1001_5" gives itemId 1001 and num 5. A string
            // with no '_' throws IndexOutOfRangeException, and non-numeric parts throw
            // FormatException.
            if (!string.IsNullOrEmpty(_SMInfo.rew_item))
            {
                var ItemInfo = new PackageInfoVO();
                var ItemStr = _SMInfo.rew_item.Split('_');
                ItemInfo.itemId = int.Parse(ItemStr[0]);
                ItemInfo.num = int.Parse(ItemStr[1]);
                GameObject obj = DisplayUtils.CreateUiToParent(
    "GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                // Clicking the item icon opens the tips dialog for the VO the icon passes back.
                obj.GetComponent<ItemIconView>().Init(ItemInfo, (itemvo, extra) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo);
                });
            }
        }

        private void SetRank()
        {
            // One row is created per ranking entry, in list order. The manor sid goes to each row
            // so its detail button can ask for that manor's scores.
            for (int i = 0; i < _RankList.Count; i++)
            {
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Society/Manor/ManorDlgRankDetail", SocietyGrid.transform);
                obj.GetComponent<ManorDlgRankDetail>().Init(_RankList[i], _SMInfo.sid);
            }
        }

        private void SetBtn()
        {
            // The button is re-shown first, because the final branch below hides it.
            UseBtn.gameObject.SetActive(true);
            // Battle mode takes priority over ownership: while the event runs, the button always
            // opens the team view for this manor, whoever holds it.
            if (Singleton<SocietyManorModel>.Instance.isManorStart)
            {
                UseBtn.transform.FindChild("GetItem").gameObject.SetActive(false);
                UseBtn.transform.FindChild("StartBattle").gameObject.SetActive(true);
                // Old listeners are cleared so that running SetBtn again leaves a single handler,
                // not stacked ones.
                UseBtn.onClick.RemoveAllListeners();
                UseBtn.onClick.AddListener(() =>
                {
                    SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(_SMInfo.sid);
                    close();
                });
            }
            else if (_manorInfo["sociatyName"].GetType<string>() == Singleton<UserModel>.Instance.SocietyName)
            {
                // Outside the event, only the holding society can claim: the holder name must
                // equal the player's own society name exactly.
                UseBtn.transform.FindChild("GetItem").gameObject.SetActive(true);
                UseBtn.transform.FindChild("StartBattle").gameObject.SetActive(false);
                UseBtn.onClick.RemoveAllListeners();
                UseBtn.onClick.AddListener(() =>
                {
                    Singleton<SocietyManorModel>.Instance.GetAward(_SMInfo.sid);
                    close();
                });
            }
            else
            {
                // Every other case, including a manor nobody holds, hides the button.
                UseBtn.gameObject.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Static captions are looked up in the "SocietyManor" language table under fixed keys.
            transform.FindChild("Top/SocietyName").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "SocietyName");
            transform.FindChild("Top/HoldDay").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "HoldDay");
            transform.FindChild("Top/Level").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "Level");
            transform.FindChild("Top/HoldTime").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "HoldTime");
            transform.FindChild("Middle/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "DayGetTitle");
            transform.FindChild("Bottom/Title/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "RankTitle");

            // ResourceManager.GetPath builds the path for a sprite; the loaded images are the
            // button's two caption images.
            string path = ResourceManager.GetPath(false, true, "Society/zi_lqss");
            UseBtn.transform.FindChild("GetItem").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Society/zi_zdld");
            UseBtn.transform.FindChild("StartBattle").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

/*
 * Offline-earnings dialog: Init fetches how long the player was away and what was earned, and
 * writes a summary with the current stage's name, fight count, exp, gold and per-quality item
 * counts. Its two buttons claim the reward, the double button with isDiamond set to 1 and the
 * close button with 0; after the claim the package model is updated, the combat view is restarted,
 * the dialog closes, and gift offers may follow.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.CombatUI{
    [RequirePrefab("GUI/CombatUI/offLineFightDialog")]
    public class offLineFightDialog : DialogBase {
        public Text TopText;
        public Text ShowText;
        public Button DoubleBtn;
        public Button CloseBtn;

        private static Action PanelClose;
        public void Init() {
            HTTP.JsonAct("?act=Fight.offLineFight", null, (ret) => {
                // time is in seconds; days are folded into hours, e.g. 93784 s is 1 day 2 h 3 min
                // 4 s and shows as 26 hours 3 minutes, dropping the seconds.
                int time = (int)ret.data["award"]["time"];
                TimeSpan ts = new TimeSpan(0, 0, 0, time);
                int hours = ts.Days * 24 + ts.Hours;
                string str = string.Format("{0}小时{1}分钟", hours, ts.Minutes);

                int stageId = UserModel.Instance.CurrentStage;
                SenceVO Sence = StaticHttpData.Instance.GetSence(stageId);

                string StrText = LanguageSystem.Instance.getReplaceTxt("fight", "offLineFight",
                   str, Sence.name, ret.data["award"]["fightNum"], ret.data["award"]["exp"], ret.data["award"]["gold"]);
                int[] itemCountByQuality = GetItemNum(ret.data["award"]["items"]);
                // color and colorNameKeys are parallel, indexed by item quality 0 to 4, and each
                // quality gets its own line even when its count is zero.
                string[] color = new string[5]{ "white", "#00ff00", "#0000ff", "#7700ff", "#ff7700" };
                string[] colorNameKeys = new string[5] { "white", "green", "blue", "purple", "orange" };
                for (int i = 0; i < 5; i++) {
                    StrText += LanguageSystem.Instance.getText("fight", "drop item") + string.Format("<color={0}>", color[i])
                    + LanguageSystem.Instance.getText("common", colorNameKeys[i])
                    + LanguageSystem.Instance.getText("common", "item") + "x " + itemCountByQuality[i] + "</color>\n";
                }
                ShowText.text = StrText;
            }, true);

            // The buttons are wired right away, not in the reply callback, so they work before the
            // summary text arrives.
            DoubleBtn.onClick.AddListener(() => { BtnClick(true); });
            CloseBtn.onClick.AddListener(() => { BtnClick(false); });
        }

        private int[] GetItemNum(JsonData itemData) {
            // A null item list gives all zeros; each item's quality from the static item table
            // must lie in 0 to 4 to index this five-slot array.
            int[] NumArray = new int[5]{ 0, 0, 0, 0, 0 };
            if (itemData == null) {
                return NumArray;
            }
            List<JsonData> itemList = itemData.asList();
            foreach (JsonData item in itemList) {
                ItemVO Iteminfo = StaticHttpData.Instance.GetItem((int)item["itemId"]);
                NumArray[Iteminfo.quality] += 1;
            }
            return NumArray;
        }

        private void BtnClick(bool isDiamond) {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("isDiamond", isDiamond ? 1 : 0);
            HTTP.JsonAct("?act=Fight.offLineAward", wwwForm, (ret) => {
                if (ret.data.Contains("packageChange")) {
                    PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }
                // The combat coroutine runs on M6Main.Instance instead of this dialog, so it does
                // not depend on this dialog staying alive after close().
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
                close();
                if (HUDController.Instance.showGiftIcon) {
                    DialogSystem.Instance.QuickGiftDialog(() => {
                        // The first-recharge dialog follows the gift dialog only when
                        // FirstGiftStatue is not 1.
                        if (HUDController.Instance.FirstGiftStatue != 1) {
                            DialogSystem.Instance.ShowFirstRechargeDialog();
                        }
                    });
                }
            },true);
        }

        protected override void Awake() {
            base.Awake();
            CachedTransform.FindChild("WeaponTips/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "offlineTitle");
            string path = ResourceManager.GetPath(false, true, "CombatUI/shuangbeijiangli");
            CachedTransform.Find("WeaponTips/BottomBtn/DoubleBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-blue");
            CachedTransform.Find("WeaponTips/BottomBtn/CloseBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public CreateViewRequest<offLineFightDialog> Create() {
            // This is an instance method: it creates a separate dialog through MonoView.Create and
            // shows it, leaving this instance as it is.
            CreateViewRequest<offLineFightDialog> view = MonoView.Create<offLineFightDialog>();
            view.View.Show();
            return view;
        }
    }
}

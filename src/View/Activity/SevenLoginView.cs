/*
 * Drives the seven-day login reward panel. Init asks the server for the day list and merges each
 * day's status into the locally configured award data, then picks a default day. It then unlocks
 * the day buttons and fills the detail area for that day. Clicking a day button re-runs
 * SetDateGift for that day, which redraws the main icon, the reward slots and the claim button.
 * The claim button's listener calls GetItem, which tells the server which day to claim and then
 * marks that day as claimed both locally and in ActivityController. LoginAward and DateNow are
 * shared by all of these methods, so Init's callback must finish before any of them can run.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Framework;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Activity {
    public class SevenLoginView : MonoBehaviour {
        public GameObject BtnList;

        public GameObject ScheduleList;

        public Text DateTitle;

        public GameObject ItemIcon;

        public Text ItemIntro;

        public GameObject GetItemList;

        public Button GetItemBtn;

        /// <summary>
        /// Item rarity colours for the NumText labels in the reward list, indexed directly by an
        /// item's quality value. With five entries, valid indexes run from 0 to 4.
        /// </summary>
        public static Color[] QualityColor = { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f) };

        /// <summary>
        /// 七日登录
        /// </summary>
        Dictionary<int, LoginAwardVO> LoginAward;

        /// <summary>
        /// The day the panel treats as current. It is the day shown after loading and the day sent
        /// with a claim request.
        /// </summary>
        int DateNow;

        static UnityAction acn;

        #region 显示问题

        /// <summary>
        /// Starts at day 1, so day 1 is selected if no entry has a nonzero status. On a nonzero
        /// response code, only the message is logged and the panel is left unfilled.
        /// </summary>
        public void Init() {
            DateNow = 1;
            WWWForm wf = new WWWForm();
            wf.AddField("type", 1);
            HTTP.json(global::Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=User.showGift", wf, (ret) => {
                if (ret.code != 0) {
                    MLogger.Log(ret.msg);
                }
                else {
                    LoginAward = new Dictionary<int, LoginAwardVO>();
                    List<JsonData> list = ret.data["list"].asList();
                    foreach (JsonData json in list) {
                        // Status is written onto the object returned by the static award table, so
                        // later reads of that same object will see the server's status.
                        LoginAwardVO vo = Singleton<StaticHttpData>.Instance.GetSevenLoginAward((int)json["date"]);

                        vo.status = (int)json["status"];
                        // Tracks the highest day with a nonzero status. For example, day 1 = 2,
                        // day 2 = 1 and day 3 = 0 gives DateNow = 2.
                        if (vo.status != 0 && vo.date > DateNow) {
                            DateNow = vo.date;
                        }
                        // Dictionary.Add throws if the server lists the same date twice.
                        LoginAward.Add((int)json["date"], vo);
                    }
                    // When the last reached day is day 7 and it has status 3, the selection falls
                    // back to day 1.
                    if ((DateNow == 7) && (LoginAward[DateNow].status == 3)) { 
                        DateNow = 1;
                    }
                    refreshButton();
                    SetDateGift(DateNow);
                }
            });
        }

        /// <summary>
        /// For each day with a nonzero status, enables that day's button and shows its schedule
        /// marker. The child index is the day minus one, so buttons and markers must be ordered day
        /// 1 first. Any exception while doing this is caught and logged as a warning, so the
        /// remaining days are still processed.
        /// </summary>
        void refreshButton() {
            foreach (KeyValuePair<int, LoginAwardVO> item in LoginAward) {
                if (item.Value.status != 0) {
                    try {
                        BtnList.transform.GetChild(item.Key - 1).GetComponent<Button>().interactable = true;
                        // Markers are only shown when ScheduleList has a child for that day.
                        if (ScheduleList.transform.childCount >= item.Key) {
                            ScheduleList.transform.GetChild(item.Key - 1).FindChild("Image").gameObject.SetActive(true);
                        }
                    }
                    catch (System.Exception) {
                        MLogger.LogWarning("TODO: SevenLoginView, refreshButton, 多次调用");
                    }
                }
                // Every day gets a click handler, including days whose button stays
                // non-interactive.
                SetDateButton(BtnList.transform.GetChild(item.Key - 1).gameObject);
            }
        }

        /// <summary>
        /// 点击日期事件添加
        /// </summary>
        /// <param name="Button"></param>
        void SetDateButton(GameObject Button) {
            // The handler is assigned with '=', so it replaces any earlier handler and repeated
            // calls do not stack.
            EventTriggerListener.Get(Button).onClick = delegate (GameObject go) {
                // The day number comes from the clicked object's name, so the day buttons must be
                // named "1", "2" and so on. Any other name makes int.Parse throw.
                int date = int.Parse(go.name);
                SetDateGift(date);
            };

        }
         
        /// <summary>
        /// 点击日期后对界面改变
        /// </summary>
        /// <param name="date"></param>
        void SetDateGift(int date) {
            // Throws if the date is not in LoginAward.
            LoginAwardVO info = LoginAward[date];
            //标题显示
            DateTitle.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", Singleton<LanguageSystem>.Instance.getText("common", "num" + date));
            //===显示奖励信息====
            string item = info.item;
            // The reward string holds ';'-separated entries of the form id_num or id_num_level.
            // For example, "1001_3_5;2002_1" gives two entries.
            string[] itemList = item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (itemList.Length > 2) {
                Debug.Log("itemId length:" + itemList.Length);
            }
            // The large icon shows only the first entry. With "1001_3_5", that is item 1001 with
            // quantity 3 and level 5.
            string[] Ids = itemList[0].Split('_');
            ItemVO itemVO = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(Ids[0]));
            Image img = ItemIcon.transform.FindChild("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the icon/item_1 sprite.
            if (itemVO.icon == "0") {
                img.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else {
                img.overrideSprite = Resources.Load("icon/" + itemVO.icon, typeof(Sprite)) as Sprite;
            }
            // Both badges are hidden first, so a badge left over from a previously viewed day does
            // not remain visible.
            ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(false);
            ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(false);
            // A level from 1 to 9 is shown as text, so 5 becomes "+5". A level of 10 or more shows
            // the Diamond badge instead. If there is no third part or the level is 0, neither
            // badge is shown.
            if ((Ids.Length > 2) && (int.Parse(Ids[2]) > 0)) {
                if (int.Parse(Ids[2]) < 10) {
                    ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(true);
                    ItemIcon.transform.FindChild("LevelText").GetComponent<Text>().text = string.Format("+{0}", int.Parse(Ids[2]));
                }
                else {
                    ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(true);
                }
            }
            // A quantity above 1 is shown as "×3". Otherwise the label shows the item's configured
            // level, such as "Lv.1".
            if (int.Parse(Ids[1]) > 1) {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", int.Parse(Ids[1]));
            }
            else {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("Lv.{0}", itemVO.level);
            }

            UIUVEffectItem effectItem = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is reset to the plain sprite and any running UV effect is removed before
            // the quality-specific frame is applied. Qualities other than the four listed keep the
            // plain frame.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effectItem != null) {
                effectItem.DestoryEffect();
            }

            switch (itemVO.quality) {
                case ItemQuality.Normal:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Only Rare and Legend items get an animated UV effect, and each uses its own
                    // texture.
                    if (effectItem != null) effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (effectItem != null) effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            string intro = info.desc;
            // The pattern is the verbatim string @"\\n", which is two backslash characters
            // followed by n. Each occurrence becomes a real line break.
            ItemIntro.text = intro.Replace(@"\\n", "\n"); ;
            SetGiftList(info, itemList);
            SetGetButton(info);
        }

        /// <summary>
        /// 奖励列表 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ItemList"></param>
        void SetGiftList(LoginAwardVO info, string[] ItemList) {

            #region 多个物品
            for (int i = 0; i < ItemList.Length; i++) {
                // Empty parts are removed when splitting. Ids[1] is required, and a third part, if
                // present, is the level.
                string[] Ids = ItemList[i].Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                PackageInfoVO Item = new PackageInfoVO();
                Item.itemId = int.Parse(Ids[0]);
                Item.num = int.Parse(Ids[1]);
                if (Ids.Length > 2)
                    Item.level = int.Parse(Ids[2]);
                GameObject itemSlot = GetItemList.transform.GetChild(i).gameObject;
                Image img = itemSlot.transform.FindChild("Image").GetComponent<Image>();
                if (Item.ItemVO.icon == "0") {
                    img.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                }
                else {
                    img.overrideSprite = Resources.Load("icon/" + Item.ItemVO.icon, typeof(Sprite)) as Sprite;
                }
                img.SetNativeSize();

                // The item's quality value is used directly as an index into QualityColor.
                itemSlot.transform.FindChild("NumText").GetComponent<Text>().color = QualityColor[Item.ItemVO.quality];

                if (Item.level > 0) {
                    if (Item.level < 10) {
                        itemSlot.transform.FindChild("LevelText").gameObject.SetActive(true);
                        itemSlot.transform.FindChild("LevelText").GetComponent<Text>().text = string.Format("+{0}", Item.level);
                    }
                    else {
                        itemSlot.transform.FindChild("Diamond").gameObject.SetActive(true);
                    }
                }

                // Same label rule as the large icon: "×num" when the quantity is above 1,
                // otherwise "Lv." followed by the item's configured level.
                if (Item.num > 1) {
                    itemSlot.transform.FindChild("NumText").gameObject.SetActive(true);
                    itemSlot.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", Item.num);
                }
                else {
                    itemSlot.transform.FindChild("NumText").gameObject.SetActive(true);
                    itemSlot.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("Lv.{0}", Item.ItemVO.level);
                }
                UIUVEffectItem effectItem = itemSlot.GetComponent<UIUVEffectItem>();
                itemSlot.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                if (effectItem != null) {
                    effectItem.DestoryEffect();
                }
                switch (Item.ItemVO.quality) {
                    case ItemQuality.Normal:
                        itemSlot.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case ItemQuality.Good:
                        itemSlot.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case ItemQuality.Rare:
                        itemSlot.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        if (effectItem != null) effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case ItemQuality.Legend:
                        itemSlot.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        if (effectItem != null) effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                }

                // Old listeners are cleared first, so opening another day does not leave earlier
                // tooltips on the slot. Item is declared inside the loop, so each closure keeps
                // its own entry.
                itemSlot.GetComponent<Button>().onClick.RemoveAllListeners();
                itemSlot.GetComponent<Button>().onClick.AddListener(() => { DialogSystem.Instance.ShowItemTipsDialog(Item, null, PropsController.PropsButton.NullBtn, null, 0); });
            }
            #endregion

            #region 金币
            // Gold is shown only when its amount is positive. The slot's badges are hidden and its
            // icon is replaced with the gold sprite.
            if (info.gold > 0) {
                GameObject itemSlot = GetItemList.transform.GetChild(2).gameObject;
                itemSlot.transform.FindChild("Diamond").gameObject.SetActive(false);
                itemSlot.transform.FindChild("LevelText").gameObject.SetActive(false);
                itemSlot.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", info.gold);
                itemSlot.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/icon-gold", typeof(Sprite)) as Sprite; ;
                itemSlot.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            }
            #endregion

            #region 钻石
            if (info.diamond > 0) {
                GameObject itemSlot = GetItemList.transform.GetChild(3).gameObject;
                itemSlot.transform.FindChild("Diamond").gameObject.SetActive(false);
                itemSlot.transform.FindChild("LevelText").gameObject.SetActive(false);
                GetItemList.transform.GetChild(3).FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", info.diamond);
                itemSlot.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/icon-diamond", typeof(Sprite)) as Sprite; ;
                itemSlot.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            }
            #endregion
        }

        /// <summary>
        /// 领取奖励按钮添加
        /// </summary>
        /// <param name="info"></param>
        void SetGetButton(LoginAwardVO info) {
            GetItemBtn.onClick.RemoveAllListeners();
            if (info.status == 0) {
                GetItemBtn.interactable = true;
                string notAward = ResourceManager.GetPath(false, true, "Activity/NotAward");
                GetItemBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(notAward);
                GetItemBtn.onClick.AddListener(() => { DialogSystem.Instance.ShowConfirmDialog("主宰别着急，来日方长~~", null, null); });
            }
            else if (info.status == 1) {
                string getaward = ResourceManager.GetPath(false, true, "Activity/GetAward");
                GetItemBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(getaward);
                GetItemBtn.interactable = true;
                // DateNow is set to this day before GetItem runs, because GetItem sends DateNow as
                // the day to claim.
                GetItemBtn.onClick.AddListener(() => { DateNow = info.date; GetItem(); });
            }
            else if (info.status == 2) {
                string hasaward = ResourceManager.GetPath(false, true, "Activity/HasAward");
                GetItemBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(hasaward);
                GetItemBtn.interactable = false;
            }
            else if (info.status == 3) {
                string OutDate = ResourceManager.GetPath(false, true, "Activity/OutDate");
                GetItemBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(OutDate);
                GetItemBtn.interactable = false;
            }
        }
        #endregion

        #region 响应事件

        /// <summary>
        /// 领取连续登陆的奖励
        /// </summary>
        private void GetItem() {
            // During the new-hand range, NewHand values 1 through 22, the guide step is advanced
            // before the claim is sent.
            if ((Singleton<UserModel>.Instance.NewHand > 0) && (Singleton<UserModel>.Instance.NewHand < 23)) {
                NewHandsController.Instance.ClickBG(string.Empty);
            }
            WWWForm wf = new WWWForm();
            wf.AddField("type", 1);
            wf.AddField("date", DateNow);
            HTTP.json(global::Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", wf, (ret) => {
                // A dialog is shown only when the response contains an award. The local status
                // update below runs either way.
                if (ret.data["award"] != null) {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], "领取成功", "七日奖励:" + Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", Singleton<LanguageSystem>.Instance.getText("common", "num" + DateNow)));
                }
                // Marking the day as 2 and redrawing the button disables it, so the same day
                // cannot be claimed again from this view.
                LoginAward[DateNow].status = 2;
                SetGetButton(LoginAward[DateNow]);
                // Updates the activity's shared status so its entry icon reflects the claim.
                ActivityController.Instance.login_week_status = 2;
                ActivityController.Instance.Refreshicon();
            });
        }
        #endregion

        /// <summary>
        /// Runs before Init. It sets the claim button's label sprite and fills each day button's
        /// text with the localized number for its index plus one.
        /// </summary>
        void Awake() {
            string res = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqujiangli");
            this.transform.Find("RightPanel/GetItemBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(res);
            for (int i = 0; i < BtnList.transform.childCount; ++i) {
                BtnList.transform.GetChild(i).FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "num" + (i + 1));
            }
        }

    }
}

/*
 * Shows one claimable gift entry in the HUD: a title, a row of reward icons and a claim button,
 * filled in by one of four setup methods for weekly login, monthly login, artifact and recharge
 * rewards. Each setup method clears the icon grid, reads static reward data by sid, builds icons
 * and rebinds the button to a claim handler. The claim handler posts the stored sid to the server,
 * shows the awarded items and applies any package change. It then either destroys the entry or,
 * for the queued kinds, calls the setup method again with the same queue to show the next entry.
 * The last entry removed also turns off the HUD gift icon.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.HUD;

namespace Galletor.Hunter.View.HUD
{
    public class GiftItem : MonoBehaviour
    {
        public Text TitleText;
        public GameObject ItemGrid;
        public Button AwardButton;

        /// <summary>
        /// Holds the caller's own queue object, so every Dequeue here also shrinks the queue the
        /// caller passed in.
        /// </summary>
        private Queue<int> ArtifactAwardList;
        private Queue<JsonData> RechargeAwardList;

        /// <summary>
        /// Id of the entry now shown; the claim handlers read it when the button is pressed, so
        /// each setup method must store it before binding the button.
        /// </summary>
        private int sid;
        /// <summary>
        /// Claims still left for the current recharge entry; the entry stays on screen until this
        /// drops below 1.
        /// </summary>
        private int remainNum;

        /// <summary>
        /// Swaps in the button's label sprite from the path that ResourceManager builds.
        /// </summary>
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            transform.Find("GetGiftBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void SetSevenLogin(int sid)
        {
            this.sid = sid;
            // Clears icons left from an earlier setup so rewards don't pile up when the item is
            // reused.
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);

            LoginAwardVO vo = Singleton<StaticHttpData>.Instance.GetSevenLoginAward(sid);

            TitleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "seven_gift", new object[]
            {
                sid
            });

            // Only positive amounts get an icon, so a reward with gold 0 and diamond 20 shows just
            // the diamond.
            if (vo.gold > 0) CreateGoldGO(vo.gold);
            if (vo.diamond > 0) CreateDiamondGO(vo.diamond);
            if (vo.exp > 0) CreateExpGO(vo.exp);
            if (!string.IsNullOrEmpty(vo.item)) CreateItemGO(vo.item);

            // Removing old listeners first keeps a reused item from sending several claims on one
            // click.
            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(() =>
            {
                // The status is set before the request goes out, whatever the server answers.
                ActivityController.Instance.login_week_status = 2;
                RewardLoginItem(1);
            });
        }

        public void SetMonthLogin(int sid)
        {
            this.sid = sid;
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);

            LoginAwardVO vo = Singleton<StaticHttpData>.Instance.GetMonthLoginAward(sid);

            // The month in the title comes from the device clock, not from the reward data.
            TitleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "login_gift",
                new object[] {System.DateTime.Now.Month, sid});

            if (vo.gold > 0) CreateGoldGO(vo.gold);
            if (vo.diamond > 0) CreateDiamondGO(vo.diamond);
            if (vo.exp > 0) CreateExpGO(vo.exp);
            if (!string.IsNullOrEmpty(vo.item)) CreateItemGO(vo.item);

            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(() =>
            {
                ActivityController.Instance.login_month_status = 2;
                RewardLoginItem(2);
            });
        }


        public void SetArtifactAward(Queue<int> sidList)
        {
            ArtifactAwardList = sidList;
            // An empty queue means nothing is left to show, so the entry removes itself rather
            // than reading a missing sid.
            if (ArtifactAwardList.Count < 1)
            {
                DestoryItem();
                return;
            } 

            sid = ArtifactAwardList.Dequeue();
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            ArtifactRewardVO vo = Singleton<StaticHttpData>.Instance.GetArtifactRewardBySid(sid);

            TitleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "advance_gift", new object[]
            {
                vo.name
            });

            CreateItemGO(vo.item_id);

            AwardButton.onClick.RemoveAllListeners();
            // The handler calls this method again with the same queue, so each successful claim
            // moves on to the next sid.
            AwardButton.onClick.AddListener(RewardArtifactItem);
        }

        public void SetRechargeItem(Queue<JsonData> rechargeList)
        {
            RechargeAwardList = rechargeList;
            if (RechargeAwardList.Count < 1)
            {
                DestoryItem();
                return;
            }

            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            JsonData json = RechargeAwardList.Dequeue();

            // Each queued JSON entry must carry integer "sid" and "remainNum" fields; the casts
            // read them as ints.
            sid = (int)json["sid"];
            remainNum = (int)json["remainNum"];
            RechargeActivityVO vo = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);

            // Types other than 1, 2 and 3 leave the title as it was, possibly showing text from
            // the previous entry.
            switch (vo.type)
            {
                case 1:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "recharge_return", new object[] {vo.diamond_misc});
                    break;
                case 2:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "tyrant", new object[] { vo.diamond_misc });
                    break;
                case 3:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "consume_return", new object[] { vo.diamond_misc });
                    break;
            }

            CreateItemGO(vo.item);

            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(RewardRechargeItem);
        }

        /// <summary>
        /// Gold, diamond and exp icons use the same prefab and differ only in sprite and amount;
        /// SetNativeSize resizes the image to the loaded sprite, and the count text reads, for
        /// example, "×500".
        /// </summary>
        private void CreateGoldGO(int gold)
        {
            var go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            go.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
            go.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            go.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", gold);
        }

        private void CreateDiamondGO(int diamond)
        {
            var go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            go.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_diamond_88x88", typeof(Sprite)) as Sprite;
            go.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            go.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", diamond);
        }

        private void CreateExpGO(int exp)
        {
            var go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            go.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
            go.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            go.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", exp);
        }

        /// <summary>
        /// Parses "id_count" or "id_count_level" segments separated by ';'. For "101_5;202_1_2"
        /// this builds two icons: item 101 ×5 at level 0, and item 202 ×1 at level 2.
        /// </summary>
        private void CreateItemGO(string itemstring)
        {
            var items = itemstring.Split(';');
            foreach (var item in items)
            {
                // A blank segment, such as the one after a trailing ';', ends the loop, and any
                // segments after it are skipped.
                if (item.Trim().Length == 0) break;

                var itemInfo = item.Split('_');
                PackageInfoVO vo = new PackageInfoVO();
                vo.itemId = int.Parse(itemInfo[0]);
                vo.num = int.Parse(itemInfo[1]);
                vo.level = itemInfo.Length == 3 ? int.Parse(itemInfo[2]) : 0;

                var go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                // Tapping an icon opens the tips dialog for that item.
                go.GetComponent<ItemIconView>().Init(vo, (itemvo, extra) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo);
                });
            }
        }

        /// <summary>
        /// Type 1 is sent by the weekly setup and type 2 by the monthly one; the shown sid goes in
        /// the "date" field.
        /// </summary>
        private void RewardLoginItem(int type)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", type);
            form.AddField("date", sid);

            HTTP.JsonAct("?act=User.getGiftAward", form, (ret) =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                    Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "received", new object[0]),
                    Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "congratulations", new object[0]));
                }

                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChangeVo = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChangeVo);
                }

                // Login gifts are single-use, so the entry is removed after any response.
                DestoryItem();
            });
        }


        private void RewardArtifactItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);

            HTTP.JsonAct("?act=ArtifactReward.getAward", form, (ret) =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "received", new object[0]),
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "congratulations", new object[0]));
                }

                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChangeVo = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChangeVo);
                }

                SetArtifactAward(ArtifactAwardList);
            });
        }

        private void RewardRechargeItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);

            HTTP.JsonAct("?act=Recharge.award", form, (ret) =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "received", new object[0]),
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("GiftItem", "congratulations", new object[0]));
                }

                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChangeVo = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChangeVo);
                }

                // Each claim uses up one of the entry's remaining claims. With remainNum 2, the
                // first claim leaves 1 and the same sid stays shown; the second brings it to 0 and
                // the next queued entry is loaded.
                remainNum--;
                if (remainNum < 1)
                {
                    SetRechargeItem(RechargeAwardList);
                }
            });
        }

        private void DestoryItem()
        {
            // The parent still counts this item, because Destroy takes effect later, so a count
            // below 2 means no other gift entries remain.
            if (transform.parent.childCount < 2)
            {
                HUDController.Instance.showGiftIcon = false;
                HUDController.Instance.CheckToGift(false);
            }
            else
            {
                HUDController.Instance.showGiftIcon = true;
            }
            Destroy(this.gameObject);
        }
    }

}

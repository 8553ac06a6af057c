/*
 * Shows one recharge rebate entry: its description, how many times it has been claimed, its reward
 * icons and a claim button. Init must be called first. It looks up the entry by sid, parses its
 * item string, stores the refresh callback, and then fills the text, icons and button in that
 * order. When the button is clicked in the claimable state, RewardItem posts the sid to the
 * server. If an award comes back, it shows the award dialog and hands that dialog the stored
 * refresh callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateDetail : MonoBehaviour
    {
        public Text IntroText;
        public GameObject IconGrid;
        public Button RewardBtn;
        public Text RewardText;

        private RechargeActivityVO _recharge;
        private PackageInfoVO[] _itemInfo;
        /// <summary>
        /// The number of times the reward has already been claimed, as passed in by the caller. It
        /// is shown against the entry's receive_num.
        /// </summary>
        private int _receive;
        /// <summary>
        /// Supplied by the caller. It is invoked only from the award dialog's callback after a
        /// successful claim.
        /// </summary>
        private Action _refreshCallback;

        /// <summary>
        /// Status 1 makes the button claimable. Status 0 and status 2 each get their own disabled
        /// sprite.
        /// </summary>
        public void Init(int sid, int status, int receive, Action callback)
        {
            _recharge = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item);
            _refreshCallback = callback;

            SetInfo();
            SetItem();
            SetButton(status);
        }

        private void SetInfo()
        {
            // The intro text is filled with diamond_misc and receive_num. The counter line below
            // shows the claimed count against the maximum, for example 1 of 3.
            IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "single rebate intro", _recharge.diamond_misc, _recharge.receive_num);
            transform.FindChild("Back/Single/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
        }

        //==================物品===============================

        private PackageInfoVO[] GetItem(string item)
        {
            // Parses the item string into package entries. Entries with fewer than two '_' parts
            // are skipped. For example, "3001_2;bad;3002_1_12" yields two entries: item 3001 with
            // quantity 2, and item 3002 with quantity 1 and level 12.
            string[] IdsArr = item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            List<PackageInfoVO> infoList = new List<PackageInfoVO>();
            for (int i = 0; i < IdsArr.Length; ++i)
            {
                string[] Id = IdsArr[i].Split('_');
                if (Id.Length < 2) continue;
                PackageInfoVO info = new PackageInfoVO();
                info.itemId = int.Parse(Id[0]);
                info.num = int.Parse(Id[1]);
                if (Id.Length > 2)
                {
                    info.level = int.Parse(Id[2]);
                }
                infoList.Add(info);
            }
            return infoList.ToArray();
        }

        private void SetItem()
        {
            for (int i = 0; i < _itemInfo.Length; ++i)
            {
                // Each reward gets a newly created icon under IconGrid, in the same order as in
                // the item string.
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", IconGrid.transform);
                SetItemIcon(item,_itemInfo[i]);
            }
        }

        /// <summary>
        /// 单个物品设置
        /// </summary>
        /// <param name="ItemIcon"></param>
        /// <param name="itemInfo"></param>
        void SetItemIcon(GameObject ItemIcon,PackageInfoVO itemInfo)
        {
            Image img = ItemIcon.transform.FindChild("Image").GetComponent<Image>();
            if (itemInfo.ItemVO.icon == "0")
            {
                img.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                img.overrideSprite = Resources.Load("icon/" + itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            img.SetNativeSize();

            UIUVEffectItem effectItem = ItemIcon.GetComponent<UIUVEffectItem>();
            // Clicking the icon opens the item tooltip dialog for this entry.
            ItemIcon.GetComponent<Button>().onClick.AddListener(() => { DialogSystem.Instance.ShowItemTipsDialog(itemInfo, null, PropsController.PropsButton.NullBtn, null, 0); });
            // The frame is reset and any effect removed before the quality frame is set. Rare and
            // Legend items also get the animated UV effect.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effectItem != null)
            {
                effectItem.DestoryEffect();
            }
            switch (itemInfo.ItemVO.quality)
            {
                case ItemQuality.Normal:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    if (effectItem != null) effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (effectItem != null) effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            // A level from 1 to 9 shows "+level", and 10 or more shows the Diamond badge. A level
            // of 0 shows neither.
            if (itemInfo.level < 10 && itemInfo.level > 0)
            {
                ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("LevelText").GetComponent<Text>().text = string.Format("+{0}", itemInfo.level);
            }
            else if (itemInfo.level > 0)
            {
                ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(true);
            }

            // A quantity above 1 is shown as "×num". Otherwise the label shows the item's
            // configured level.
            if (itemInfo.num > 1)
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", itemInfo.num);
            }
            else
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("Lv.{0}", itemInfo.ItemVO.level);
            }
        }

        //=========================================================

        private void SetButton(int status)
        {
            // Any status other than 1 disables the button. Only statuses 0 and 2 change its
            // sprite.
            if (status != 1)
            {
                RewardBtn.interactable = false;
                if (status == 0)
                {
                    string notAward = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    RewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(notAward);
                }
                else if (status == 2)
                {
                    string hasaward = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    RewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(hasaward);
                    RewardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                }
            }
            else
            {
                RewardBtn.interactable = true;
                string getaward = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                RewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(getaward);
                RewardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                // Only in the claimable state is RewardItem attached to the button.
                RewardBtn.onClick.AddListener(RewardItem);
            }
        }

        /// <summary>
        /// 领取奖励
        /// </summary>
        private void RewardItem()
        {
            WWWForm wf = new WWWForm();
            wf.AddField("sid", _recharge.sid);
            // Posts the entry's sid to claim it. When the response has no award, nothing further
            // happens and the callback is not run.
            HTTP.JsonAct("?act=Recharge.award", wf, (ret) =>
            {
                if (ret.data["award"] != null)
                {
                    // Entries of type 2 use the "all rebate" title, and every other type uses the
                    // "consume rebate" title.
                    string type = _recharge.type == 2 ? "all rebate title" : "consume rebate title";
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("activity", type),
                        Singleton<LanguageSystem>.Instance.getText("common", "get item"), () => {
                            _refreshCallback();
                        });
                }
            });
        }


    }
}

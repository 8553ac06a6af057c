/*
 * Shows one recharge rebate entry and lets the player claim it. Init looks the rebate up by sid,
 * parses its reward item, then fills the intro text, the item icon and the claim button, in that
 * order. SetInfo must run before SetButton because it decides which button _rewardBtn points to. A
 * claim sends the sid to the server. Once the reward dialog is dismissed, the view either switches
 * the button to the claimed look (type 2) or hands control to the callback passed to Init.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Model.Package;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Activity
{
    public class RebateDetailView : MonoBehaviour
    {

        public GameObject ItemIcon;
        public Text IntroText;

        private Button _rewardBtn;
        private RechargeActivityVO _recharge;
        private PackageInfoVO _itemInfo;
        /// <summary>
        /// Count already received, shown against receive_num in the single-rebate text.
        /// </summary>
        private int _receive;
        /// <summary>
        /// Optional; invoked only after a successful claim on a rebate whose type is not 2.
        /// </summary>
        private System.Action _refreshCallback;

        /// <summary>
        /// status selects the button state. 1 enables claiming, while 0 and 2 disable it with
        /// different sprites (see SetButton).
        /// </summary>
        public void Init(int sid,int status,int receive=0,System.Action callback=null)
        {
            _recharge = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);
            _receive = receive;
            // _itemInfo must be set here, before SetItemIcon reads it.
            _itemInfo = GetItem(_recharge.item);
            _refreshCallback = callback;
            SetInfo();
            SetItemIcon();
            SetButton(status);
        }

        private void SetInfo()
        {
            //全服
            if (_recharge.type == 2)
            {
                // Type 2 uses the AllServer layout, whose intro takes only diamond_misc. Any other
                // type uses the Single layout, which also shows the received count against
                // receive_num. Only the chosen child is activated; the other keeps its prefab
                // state.
                transform.FindChild("AllServer").gameObject.SetActive(true);
                // _rewardBtn is bound here, so SetButton cannot run before SetInfo.
                _rewardBtn = transform.FindChild("AllServer/Button").GetComponent<Button>();
                IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "all rebate intro",_recharge.diamond_misc);
            }
            else
            {
                transform.FindChild("Single").gameObject.SetActive(true);
                _rewardBtn = transform.FindChild("Single/Button").GetComponent<Button>();
                IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "consume rebate intro", _recharge.diamond_misc, _recharge.receive_num);
                // With _receive 1 and receive_num 3, the award-time text is filled with 1 and 3.
                transform.FindChild("Single/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
            }
        }

        private PackageInfoVO GetItem(string item)
        {
            // Entries have the form itemId_num[_level] and are separated by ';', and only the
            // first non-empty entry is used. For example, "1001_3_5;2002_1" gives itemId 1001, num
            // 3 and level 5, while "1001_3" leaves level at its default. An entry with fewer than
            // two parts returns null.
            var AllItems = item.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            var one = AllItems[0].Split('_');

            if (one.Length < 2)
                return null;

            var t = new  PackageInfoVO();
            t.itemId = int.Parse(one[0]);
            t.num = int.Parse(one[1]);
            if (one.Length > 2)
                t.level = int.Parse(one[2]);
            return t;
        }

        private void SetItemIcon()
        {
            var icon_img = ItemIcon.transform.FindChild("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the item_1 sprite.
            if (_itemInfo.ItemVO.icon == "0")
            {
                icon_img.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon_img.overrideSprite = Resources.Load("icon/" + _itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // Resizes the image to the sprite just loaded.
            icon_img.SetNativeSize();

            var effectItem = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any effect is removed before the quality switch, so
            // a reused icon drops the previous quality's frame and effect. Qualities outside the
            // four cases keep this plain frame.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effectItem != null)
                effectItem.DestoryEffect();

            switch (_itemInfo.ItemVO.quality)
            {
                case ItemQuality.Normal:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Only Rare and Legend get an animated effect, each with its own texture; the
                    // numeric arguments are the same for both.
                    if (effectItem != null)
                        effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (effectItem != null)
                        effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            //显示道具强化字段
            if (_itemInfo.level < 10 && _itemInfo.level > 0)
            {
                // Levels 1 to 9 show "+level" text, level 10 and above show the Diamond marker
                // instead, and 0 or less shows neither. This method only activates these objects
                // and never hides them.
                ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("LevelText").GetComponent<Text>().text = string.Format("+{0}", _itemInfo.level.ToString());
            }
            else if (_itemInfo.level > 0)
            {
                ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(true);
            }

            if (_itemInfo.num > 1)
            {
                // A stack larger than one shows the count, e.g. num 3 gives "×3". A single item
                // shows the item's own level as "Lv.N" in the same text.
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", _itemInfo.num.ToString());
            }
            else
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("Lv.{0}", _itemInfo.ItemVO.level);
            }
        }
        
        private void SetButton(int status)
        {
            // Any status other than 1 disables the button, but only 0 and 2 also swap the sprite;
            // other values keep the current one. Status 0 keeps the previous size, while 1 and 2
            // resize to the new sprite.
            if (status != 1)
            {
                _rewardBtn.interactable = false;
                if (status == 0)
                {
                    var path = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    _rewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                }
                else if (status == 2)
                {
                    var path = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    _rewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                    _rewardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                }
            }
            else
            {
                _rewardBtn.interactable = true;
                var path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                _rewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                _rewardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                // The claim handler is attached only in the enabled state.
                _rewardBtn.onClick.AddListener(RewardItem);
            }
        }

        private void RewardItem()
        {
            WWWForm rewardForm = new WWWForm();
            // The server identifies the rebate by sid alone.
            rewardForm.AddField("sid", _recharge.sid);
            HTTP.JsonAct("?act=Recharge.award", rewardForm, (GameResponse ret) =>
            {
                // When the response has no award, nothing is shown and the button is left as it
                // is.
                if (ret.data["award"] != null)
                {
                    string title;
                    // The dialog title follows the same type split as SetInfo.
                    if (_recharge.type == 2)
                        title = "all rebate title";
                    else
                        title = "consume rebate title";

                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("activity",title), 
                        Singleton<LanguageSystem>.Instance.getText("common", "get item"), () =>
                    {
                        // All-server rebates switch straight to the claimed, disabled look through
                        // status 2. Other rebates leave the refresh to the owner's callback, and
                        // nothing happens if no callback was given.
                        if (_recharge.type == 2)
                        {
                            SetButton(2);
                        }
                        else
                        {
                            if (_refreshCallback != null)
                                _refreshCallback();
                        }
                    });
                }
            }, true);
        }
    }
}

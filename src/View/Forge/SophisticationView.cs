/*
 * Drives the forge's reforge panel, which re-rolls the attack or defence bonus on a chosen piece
 * of equipment. Init sets up the top slot so that tapping it opens the weapon list, and ChooseItem
 * is the callback that list returns to. ChooseItem looks up the cost row by part and item level
 * and fills the panel through SetInfo. ClickBtn checks materials, gold and the bonus cap before
 * sending the reforge request. The reply changes the item's reforge value, shows the power number
 * for 1.5 seconds through a single replaceable alarm, then redraws the panel and writes the item
 * back to the equipment model.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// 强化视图类
    /// </summary>
    public class SophisticationView : MonoBehaviour
    {
        public ItemIconView TopItem;

        public Text attackNum;
        public Text attackPlus;
        public Text defenceNum;
        public Text defencePlus;
        public Text marterial;
        public Text marterialNum;
        public Text goldNum;
        public Button SophistBtn;

        /// <summary>
        /// Taken from the forge controller's own view in Init, so the power display is shared with
        /// the rest of the forge screen.
        /// </summary>
        private PowerNumView powerNum;

        private EquipmentPart _choosePart;
        private PackageInfoVO _chooseItem;
        /// <summary>
        /// Cost and cap row for the chosen item; when it is null, SetInfo is never run and ClickBtn
        /// does nothing.
        /// </summary>
        private RandomResetVO _randomInfo;

        /// <summary>
        /// Last bonus change returned by the server. It stays 0 until the first reforge, so the
        /// panel first shows "+0".
        /// </summary>
        private int plusnum;
        /// <summary>
        /// The only pending hide-power alarm, kept so that a new reforge can cancel it before
        /// setting another.
        /// </summary>
        private Alarm _lastAlarm;

        /// <summary>
        /// 初始化方法
        /// </summary>
        public void Init()
        {
            // An empty slot opens the weapon list; the chosen item comes back through ChooseItem.
            this.TopItem.InitAddIcon((extra) =>
            {
                DialogSystem.Instance.ShowAllWeaponList(Singleton<UserModel>.Instance.AttrUserInfoVO, ChooseItem);
            });

            powerNum = ForgeController.Instance.View.PowerNum;

            SophistBtn.onClick.RemoveAllListeners();
            SophistBtn.onClick.AddListener(ClickBtn);
        }

        #region 方法

        private void ChooseItem(EquipmentPart part, PackageInfoVO chooseItem)
        {
            _choosePart = part;
            _chooseItem = chooseItem;
            powerNum.SetPowerNum(_chooseItem.EquipmentVO.Power, 1, true, true);

            // The slot is re-initialised with the item, and its click handler opens the same list,
            // so the player can switch items.
            this.TopItem.Init(_chooseItem, (itemvo, extra) =>
            {
                DialogSystem.Instance.ShowAllWeaponList(Singleton<UserModel>.Instance.AttrUserInfoVO, ChooseItem);
            });

            // Weapons look up cost rows of type 1; every other part uses type 2. Together with the
            // item level, this picks the row.
            int type = _choosePart == EquipmentPart.weapon ? 1 : 2;
            _randomInfo = Singleton<StaticHttpData>.Instance.GetRandomResetByTypeAndLevel(type, _chooseItem.ItemVO.level);
            if (_randomInfo != null)
            {
                SetInfo();
            }
        }

        /// <summary>
        /// Writes into only one of the two stat columns, picked by part; the other column keeps
        /// whatever it showed before.
        /// </summary>
        private void SetInfo()
        {
            if (_choosePart == EquipmentPart.weapon)
            {
                attackNum.text = _chooseItem.reforge.ToString();
                // Zero and gains show with a leading plus. A loss such as -3 already carries its
                // sign and is shown in red.
                if (plusnum >= 0)
                {
                    attackPlus.text = string.Format("+{0}", plusnum);
                }
                else
                {
                    attackPlus.text = string.Format("<color=#E41401>{0}</color>", plusnum);
                }
            }
            else
            {
                defenceNum.text = _chooseItem.reforge.ToString();
                if (plusnum >= 0)
                {
                    defencePlus.text = string.Format("+{0}", plusnum);
                }
                else
                {
                    defencePlus.text = string.Format("<color=#E41401>{0}</color>", plusnum);
                }
            }

            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(_randomInfo.item_id);

            // The same count that ClickBtn checks, so the red or green colour matches whether a
            // reforge would pass the material check. For example, 2 owned with 5 needed gives a
            // red "2/5".
            int nownum = Singleton<PackageModel>.Instance.GetItemNumById(_randomInfo.item_id, true);
            marterial.text = item.name;
            string color = nownum >= _randomInfo.item_num ? "#57F10B" : "#E41401";
            marterialNum.text = string.Format("<color={0}>{1}/{2}</color>", color, nownum, _randomInfo.item_num);
            goldNum.text = _randomInfo.gold.ToString();
        }

        private void ClickBtn()
        {
            // Guards against clicks before an item with a cost row has been chosen.
            if (_chooseItem == null || _randomInfo == null)
            {
                return;
            }

            int nownum = Singleton<PackageModel>.Instance.GetItemNumById(_randomInfo.item_id, true);
            // The checks run in order (materials, then gold, then the bonus cap), and only the
            // first one that fails shows a message.
            if (nownum < _randomInfo.item_num)
            {
                DialogSystem.Instance.ShowTipsDialog("道具不足！", 300);
                return;
            }
            else if(Singleton<UserModel>.Instance.Gold < _randomInfo.gold)
            {
                // The confirm action opens the shop on its gold-buying tab.
                DialogSystem.Instance.ShowAffirmDialog("主宰，咱钱不够了，去点石成金吧！", "金币不足", () =>
                {
                    ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                }, null,false);

                return;
            }
            else if (_chooseItem.reforge >= _randomInfo.value_max)
            {
                if (_chooseItem.ItemVO.level < 100)
                {
                    DialogSystem.Instance.ShowTipsDialog("属性已满，提升装备等级后可继续洗炼", 500);
                }
                else
                {
                    DialogSystem.Instance.ShowTipsDialog("属性已达上限，无法进行洗炼", 500);
                }
                return;
            }
            WWWForm from = new WWWForm();
            // The server receives only the part's enum name, so the request is tied to the part's
            // current equipment and not to an item id.
            from.AddField("type", _choosePart.ToString());
            HTTP.JsonAct("?act=Equip.reforge", from, (ret) =>
            {
                plusnum = (int)ret.data["addReforge"];
                // Applies the server's delta to the local item, so the shown value and the power
                // number match the server without another fetch.
                _chooseItem.reforge += plusnum;
                powerNum.gameObject.SetActive(true);
                powerNum.SetPowerNum(_chooseItem.EquipmentVO.Power, 1.5f, true, true);
                // Hides the power number 1500 ms of server time after it is shown.
                registerAlarm(TimeManager.NowServerMs + 1500);
                // The package change is applied before SetInfo, so the material count shown
                // already has the spent items removed.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO change = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(change);
                }
                SetInfo();
                Singleton<EquipmentModel>.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
            },true);
        }

        /// <summary>
        /// Cancels any pending alarm first, so repeated reforges extend the display instead of
        /// letting an older alarm hide it early.
        /// </summary>
        private void registerAlarm(Int64 time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, () =>
            {
                powerNum.gameObject.SetActive(false);
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        #endregion 方法

        protected void Awake()
        {
            // Placeholder values shown until an item is chosen.
            attackNum.text = defenceNum.text = goldNum.text = "0";
            attackPlus.text = defencePlus.text = marterial.text = marterialNum.text = string.Empty;           

            Transform trans = this.transform;
            trans.FindChild("Info/Top/Line1/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "SophiTitle1");
            trans.FindChild("Info/Top/Line2/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "SophiTitle2");
            trans.FindChild("Info/Bottom/Line1/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "SophiCost1");
            trans.FindChild("Info/Bottom/Line2/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "SophiCost2");
            trans.FindChild("BottomInfo/attackText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "atkTips");
            trans.FindChild("BottomInfo/defenceText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "defTips");

            // The button label image is loaded from a path that ResourceManager.GetPath builds.
            string path = ResourceManager.GetPath(false, true, "Forge/zi_xilian_hong");
            transform.Find("UseBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

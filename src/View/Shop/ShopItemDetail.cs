/*
 * Fills one shop slot from either a regular shop item or an exchange item, and handles clicking it
 * to buy. SetItemInfo and SetExcItemInfo store the data and shop type first, then run the icon,
 * price and sold-out steps that read those fields, so the stores must come before the calls.
 * Regular items go through SetSellout and ItemClick, and exchange items go through SetExcSellOut
 * and ExcItemClick. A successful purchase in buyItem lowers the remaining count and reruns
 * SetExcSellOut to redraw the slot. IconAdd, chosen in SetPrice, is reused by the click handlers
 * so the buy dialog shows the same currency icon.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Shop;
using System;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;

namespace Galletor.Hunter.View.Shop
{
    public class ShopItemDetail : MonoBehaviour
    {
        /// <summary>
        /// 物品
        /// </summary>
        public GameObject Icon;

        /// <summary>
        /// 折扣
        /// </summary>
        public Text Discount;

        /// <summary>
        /// 货币Icon
        /// </summary>
        public Image PriceImage;

        /// <summary>
        /// 货币
        /// </summary>
        public Text PriceText;

        /// <summary>
        /// 售空图标
        /// </summary>
        public GameObject SaleIcon;
        /// <summary>
        /// 物品信息
        /// </summary>
        public ShopItemVo info;
        
        #region 兑换 等等
        /// <summary>
        /// Data for exchange items; only SetExcItemInfo sets it, just as only SetItemInfo sets
        /// info.
        /// </summary>
        ExcShopVO ExcInfo;
        /// <summary>
        /// Remaining purchases for the exchange item: 0 means sold out and any negative value means
        /// unlimited. buyItem decrements it after each successful purchase.
        /// </summary>
        int ExcRemain;
        #endregion
        /// <summary>
        /// Shop type given by the caller; it picks the currency icon in SetPrice and, for exchange
        /// items, which purchase dialog ExcItemClick opens.
        /// </summary>
        ShopController.ShopType Type;

        /// <summary>
        /// Resource path of the currency sprite, set by SetPrice and passed to the item tips dialog
        /// so the price icon there matches the slot.
        /// </summary>
        string IconAdd; //货币的图标
        /// <summary>
        /// 物品赋值
        /// </summary>
        public void SetItemInfo(ShopItemVo Item,ShopController.ShopType type)
        {
            info = Item;
            Type = type;
            // Must come after info is assigned, because SetItemIcon reads info to show the stack
            // count.
            SetItemIcon(Item.item_id);
            SetDiscount();
            SetPrice();
            SetSellout();
        }
        /// <summary>
        /// 物品赋值
        /// </summary>
        public void SetExcItemInfo(ExcShopVO Item, ShopController.ShopType type, int remainTimes)
        {
            ExcInfo = Item;
            Type = type;
            ExcRemain = remainTimes;
            // SetDiscount and SetSellout are not called here because both read info, which this
            // path does not set.
            SetItemIcon(Item.item_id);
            SetPrice();
            SetExcSellOut();
        }
        /// <summary>
        /// 物品图标
        /// </summary>
        private void SetItemIcon(int ItemId)
        {
            ItemVO vo = Singleton<StaticHttpData>.Instance.GetItem(ItemId);
            Image Icon = transform.FindChild("Icon/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the item_1 sprite.
            if (vo.icon == "0")
            {
                Icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                Icon.overrideSprite = Resources.Load("icon/" + vo.icon, typeof(Sprite)) as Sprite;
            }
            Icon.SetNativeSize();
            Text level = transform.FindChild("Icon/LevelText").GetComponent<Text>();
            // The corner text shows the level for equipment, otherwise the stack count of a
            // regular item, otherwise a fixed ×1 for an exchange item.
            if (vo.type == (int)ItemType.Equipment)
            {
                level.text = string.Format("LV.{0}", vo.level);
            }else if(info!= null) 
            {
                level.text = string.Format("×{0}",info.count);
            }
            else if (ExcInfo != null)
            {
                level.text = "×1";
            }
            transform.FindChild("Icon/Name").GetComponent<Text>().text = vo.name;
            UIUVEffectItem Effect = transform.FindChild("Icon").GetComponent<UIUVEffectItem>();
            // The frame is reset to the icon/0 sprite and any previous effect is destroyed before
            // the quality switch, so a reused slot does not keep its old frame or effect.
            // Qualities without a case keep the reset frame.
            this.Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (Effect != null)
            {
                Effect.DestoryEffect();
            }
            switch (vo.quality)
            {
                case ItemQuality.Normal:
                    this.Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    this.Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    this.Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Rare and Legend items get an animated effect, each with its own texture; the
                    // other qualities get none.
                    if (Effect != null) Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case ItemQuality.Legend:
                    this.Icon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (Effect != null) Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
            }
        }
        /// <summary>
        /// 设置打折
        /// </summary>
        private void SetDiscount()
        {
            // The badge is only switched on for discounts below 10; for 10 or more this method
            // neither shows nor hides it.
            if (info.discount < 10)
            {
                transform.FindChild("Discount").gameObject.SetActive(true);
                Discount.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Discount", info.discount);
            }
        }
        /// <summary>
        /// 设置价格
        /// </summary>
        private void SetPrice()
        {
            // Shop types without a case leave IconAdd at whatever an earlier call set.
            switch(Type)
            {
                case ShopController.ShopType.Arena://竞技场消耗
                    IconAdd = "icon/common/icon_credit_60x60";
                    break;
                case ShopController.ShopType.Shop://钻石消耗
                    IconAdd = "icon/common/icon_diamond_60x60";
                    break;
                case ShopController.ShopType.Smelt:
                    IconAdd = "icon/common/icon_smelt_60x60";
                    break;
                case ShopController.ShopType.Contribute:
                    IconAdd = "icon/common/icon_contribute_60x60";
                    break;
            }
            PriceImage.overrideSprite = Resources.Load(IconAdd, typeof(Sprite)) as Sprite;
            // The regular item price takes precedence when both info and ExcInfo are set.
            if (info != null)
            {
                PriceText.text = info.price.ToString();
            }
            else if (ExcInfo != null)
            {
                PriceText.text = ExcInfo.price.ToString();
            }
        }
        /// <summary>
        /// 设置是否售罄
        /// </summary>
        public void SetSellout()
        {
            // A bought value of 1 marks the item as sold out: the sold-out icon is shown and the
            // button disabled. Any other value attaches ItemClick.
            if (info.bought == 1)
            {
                SaleIcon.SetActive(true);
                this.GetComponent<Button>().interactable = false;
            }
            else
            {
                this.GetComponent<Button>().onClick.AddListener(ItemClick);
            }
        }

        private void SetExcSellOut()
        {
            Text RemainText;
            RemainText = transform.FindChild("Icon/LevelText").GetComponent<Text>();
            // A guild level requirement of 0 or less means no requirement. Otherwise the slot is
            // locked while the society level is lower, e.g. a requirement of 5 with society level
            // 3.
            if (ExcInfo.gulid_lv > 0 && ExcInfo.gulid_lv > SocietyController.Instance.GetSocietyLv())
            {
                GetComponent<Button>().interactable = false;
                RemainText.text = Singleton<LanguageSystem>.Instance.getText("ShopItemDetail", "LevelTxt");

                // Locking hides the price, shows the required level in NotSale and greys the icon.
                // It then returns without attaching a click handler.
                transform.FindChild("Price").gameObject.SetActive(false);
                transform.FindChild("NotSale").gameObject.SetActive(true);
                transform.FindChild("NotSale").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "NotSale", ExcInfo.gulid_lv);
                Image Icon = transform.FindChild("Icon/Image").GetComponent<Image>();
                Icon.material = Resources.Load<Material>("Materials/Grey Material");
                return;
            }
            // Example: an ExcRemain of 1 shows the remaining count, and after one purchase buyItem
            // makes it 0, so this branch marks the slot sold out. A value of -1 becomes -2 and
            // stays in the unlimited branch.
            if (ExcRemain == 0)
            {
                SaleIcon.SetActive(true);
                this.GetComponent<Button>().interactable = false;
                RemainText.text = string.Format("<color=#E41401>{0}</color>",Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Remain", ExcRemain));
            }
            else if (ExcRemain < 0)
            {
                // Listeners are cleared before adding, since this method runs again after each
                // purchase and would otherwise stack handlers.
                this.GetComponent<Button>().onClick.RemoveAllListeners();
                this.GetComponent<Button>().onClick.AddListener(ExcItemClick);
                RemainText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Remain", "∞");
            }
            else
            {
                this.GetComponent<Button>().onClick.RemoveAllListeners();
                this.GetComponent<Button>().onClick.AddListener(ExcItemClick);
                RemainText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ShopItemDetail", "Remain",ExcRemain);
            }
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        private void ItemClick()
        {
            AudioManager.Instance.PlayClick();
            ItemVO vo = Singleton<StaticHttpData>.Instance.GetItem(info.item_id);
            PackageInfoVO data = new PackageInfoVO();
            data.itemId = info.item_id;
            data.num = info.count;
            // The initial value is replaced in both branches: equipment gets the EquipBuy buttons
            // and other items get ItemBuy.
            PropsController.PropsButton buttonShow = PropsController.PropsButton.EquipBuy;
            if (vo.type == (int)ItemType.Equipment)
            {
                buttonShow = PropsController.PropsButton.EquipBuy;
            }
            else
            { 
                buttonShow = PropsController.PropsButton.ItemBuy;
            }
            // Shows the item tips with buyItem as the purchase callback, the regular item price
            // and the currency icon chosen by SetPrice.
            DialogSystem.Instance.ShowItemTipsDialog(data, buyItem
                , buttonShow, null, info.price, IconAdd);
        }

        /// <summary>
        /// 兑换商店物品点击
        /// </summary>
        private void ExcItemClick()
        {
            AudioManager.Instance.PlayClick();
            ItemVO vo = Singleton<StaticHttpData>.Instance.GetItem(ExcInfo.item_id);
            PackageInfoVO data = new PackageInfoVO();
            data.itemId = ExcInfo.item_id;
            // Exchange items are offered with a quantity of 1 in both dialogs.
            data.num = 1;
            PropsController.PropsButton buttonShow = PropsController.PropsButton.EquipBuy;
            if (vo.type == (int)ItemType.Equipment)
            {
                buttonShow = PropsController.PropsButton.EquipBuy;
            }
            else
            {
                buttonShow = PropsController.PropsButton.ItemBuy;
            }
            
            // The Shop type buys through the shop purchase dialog with quantity 1 and only shows a
            // success message; it does not change ExcRemain. Other types use the tips dialog and
            // buyItem.
            if (Type == ShopController.ShopType.Shop)
            {
                DialogSystem.Instance.ShowShopBuyItemDialog(data.itemId, 1, () =>
                    {
                        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("dialog", "buy success"), () =>
                        {
                        });
                    });
            }
            else
            {
                DialogSystem.Instance.ShowItemTipsDialog(data, buyItem
                , buttonShow, null, ExcInfo.price, IconAdd);
            }
            
        }

        private void buyItem(GameObject o)
        {
            // On success the remaining count drops by one and SetExcSellOut redraws the slot
            // before the confirmation. A failed purchase changes nothing here.
            ShopController.Instance.BuyExcItem(ExcInfo, (bool succes) =>
                {
                    if (succes)
                    {
                        ExcRemain--;
                        SetExcSellOut();
                        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("dialog", "buy success"), () =>
                                {
                                });
                    }
                });
        }

    }
}

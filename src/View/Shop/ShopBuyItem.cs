/*
 * Runs a dialog for buying a chosen quantity of one item with diamonds. Init looks up the item and
 * its type-1 exchange-shop entry, fills in the display, wires the controls and then writes the
 * default quantity. Writing that quantity triggers the input field's change listener,
 * RefreshAllPrice. The add and reduce buttons and manual typing all go through that listener,
 * which keeps _buyNum and the total price in step and caps the count at the item's max_lapnum.
 * Buying checks the diamond balance locally, posts the order, applies the returned package change
 * and closes the dialog.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Recharge;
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
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Shop
{
    [RequirePrefab("GUI/Shop/ShopBuyItemView")]
    public class ShopBuyItemDlg : DialogBase
    {
        public GameObject ItemIcon;
        public Text       ItemNameText;
        public Text       ItemPriceText;
        public Text       ItemMaxNumText;

        public InputField IFNum;

        public Button     ReduceBtn;
        public Button     AddBtn;
        public Text       ItemBuyPriceText;
        public Button     RechargeBtn;
        public Button     BuyBtn;

        //道具信息
        private ItemVO         _itemInfo;
        private ExcShopVO      _shopItem;

        //购买数量
        private int _buyNum;

        /// <summary>
        /// Invoked only after a purchase whose response contains a packageChange.
        /// </summary>
        private Action _callback;

        public ShopBuyItemDlg()
        {
        }

        /// <summary>
        /// The order matters here: SetPriceBtn installs the change listener before IFNum.text is
        /// assigned. That way the assignment runs RefreshAllPrice, and the quantity and total are
        /// computed right away. For example, a default of 3 at price 20 gives _buyNum 3 and a total
        /// of 60.
        /// </summary>
        public void Init(int ItemId, int defaultValue, Action callback)
        {
            _callback   = callback;

            _itemInfo   = StaticHttpData.Instance.GetItem(ItemId);
            _shopItem   = StaticHttpData.Instance.GetExcShopType1ByItem(ItemId);

            SetItemInfo();
            SetPriceBtn();

            IFNum.text        = defaultValue.ToString();
        }

        /// <summary>
        /// 设置物品信息
        /// </summary>
        private void SetItemInfo()
        {
            Image img = ItemIcon.transform.FindChild("Image").GetComponent<Image>();
            // An icon value of "0" falls back to icon/item_1.
            if (_itemInfo.icon == "0")
            {
                img.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                img.overrideSprite = Resources.Load("icon/" + _itemInfo.icon, typeof(Sprite)) as Sprite;
            }
            img.SetNativeSize();

            UIUVEffectItem UIEffect = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any previous UV effect is destroyed before the
            // quality switch. That keeps a previously shown effect from staying on an item of
            // lower quality.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (UIEffect != null)
            {
                UIEffect.DestoryEffect();
            }
            switch (_itemInfo.quality)
            {
                case ItemQuality.Normal:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Only Rare and Legend items get an animated UV effect, configured the same
                    // way except for the texture. Any quality not listed keeps the plain icon/0
                    // frame.
                    if (UIEffect != null) UIEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (UIEffect != null) UIEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            ItemNameText   .text = _itemInfo.name;
            ItemPriceText  .text = _shopItem.price.ToString();
            ItemMaxNumText .text = _itemInfo.max_lapnum;
        }

        /// <summary>
        /// 设置购买按钮
        /// </summary>
        private void SetPriceBtn()
        {
            InputField.OnChangeEvent evenIF = new InputField.OnChangeEvent();
            evenIF.AddListener(RefreshAllPrice);
            // The listener is installed by replacing the whole event object, so any earlier
            // listeners on the field are dropped.
            IFNum.onValueChange = evenIF;

            ReduceBtn.onClick.RemoveAllListeners();
            ReduceBtn.onClick.AddListener(ReduceBtnClick);

            AddBtn.onClick.RemoveAllListeners();
            AddBtn.onClick.AddListener(AddBtnClick);

            // Unlike the other buttons, existing BuyBtn listeners are not cleared before this one
            // is added.
            BuyBtn.onClick.AddListener(BuyBtnClick);

            RechargeBtn.onClick.RemoveAllListeners();
            RechargeBtn.onClick.AddListener(() =>
            {
                // Opening recharge closes this dialog, so the quantity is not kept.
                RechargeController.Instance.Init();
                close();
            });
        }

        /// <summary>
        /// 数量增加1
        /// </summary>
        private void AddBtnClick()
        {
            // max_lapnum is stored as a string and parsed on every click. Setting IFNum.text below
            // re-runs RefreshAllPrice, which updates the total.
            if (_buyNum >= int.Parse(_itemInfo.max_lapnum))
            {
                return;
            }
            _buyNum++;
            IFNum.text = _buyNum.ToString();
        }

        /// <summary>
        /// 数量减少1
        /// </summary>
        private void ReduceBtnClick()
        {
            // Stops at 0. As in AddBtnClick, the text assignment refreshes the total.
            if (_buyNum <= 0)
            {
                return;
            }
            _buyNum--;
            IFNum.text = _buyNum.ToString();
        }

        //刷新总金额
        private void RefreshAllPrice(string value)
        {
            int num;
            // A failed parse leaves num at 0, so non-numeric text counts as a quantity of 0.
            int.TryParse(value, out num);
            // An over-limit entry is replaced by the maximum. For example, with max "99" and 150
            // typed, the text becomes "99", and assigning it raises the change event again, which
            // computes the total for 99.
            if (!String.IsNullOrEmpty(value) && num > int.Parse(_itemInfo.max_lapnum))
            {
                IFNum.text = _itemInfo.max_lapnum;
                _buyNum = int.Parse(_itemInfo.max_lapnum);
                return;
            }

            if (String.IsNullOrEmpty(value))
            {
                _buyNum = 0;
            }
            else
            {
                _buyNum = num;
            }

            // The total is the quantity times the exchange-shop unit price, for example 5 × 20 =
            // 100.
            int n = _buyNum * _shopItem.price;
            ItemBuyPriceText.text = n.ToString();
        }

        /// <summary>
        /// 购买道具
        /// </summary>
        private void BuyBtnClick()
        {
            if (_buyNum == 0)
            {
                return;
            }
            // The balance check uses the local UserModel value. For example, a total of 100
            // against 80 diamonds shows the no-diamond dialog and sends no request.
            int Price = _buyNum * _shopItem.price;
            if (Price > UserModel.Instance.Diamond)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "no diamond"), null, null);
                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("goodsId", _shopItem.id);
            form.AddField("num", _buyNum);
            HTTP.JsonAct("?act=ExcShop.directBuyItem", form, ret =>
             {
                   // The package, artifact view and callback are only updated when the response
                   // contains packageChange. The dialog is closed either way.
                   if (ret.data["packageChange"] != null)
                   {
                       PackageChangeVO changeVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                       PackageModel.Instance.ModifyPackage(changeVO);

                       ArtifactController.Instance.View.UpdateArtifact(false);
                       if (_callback != null)
                       {
                           _callback();
                       }
                   }
                   close();                   
            });
        }

        protected override void Awake()
        {
            base.Awake();

            // Clicking the mask closes the dialog. The quantity and total both start at "0" until
            // Init writes the default value.
            isClickMaskClose = true;
            IFNum.text = ItemBuyPriceText.text = "0";
            CachedTransform.FindChild("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "attri buy name");
            CachedTransform.FindChild("TopInfo/ItemPriceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item price");
            CachedTransform.FindChild("TopInfo/ItemNumText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item max num");

            CachedTransform.FindChild("MiddleInfo/BuyNumGO/BuyNumName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy num");
            CachedTransform.FindChild("MiddleInfo/PriceGo/PriceName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy price");

            // Button label sprites are resolved through ResourceManager.GetPath, as is done for
            // the other localized art.
            string path = ResourceManager.GetPath(false, true, "Attribute/buyItemDialog/zi-chongzhi");
            CachedTransform.Find("MiddleInfo/RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            CachedTransform.Find("MiddleInfo/BuyBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

/*
 * Runs a quantity-and-purchase dialog for a single item. Init looks up the item's static data and
 * its exchange-shop entry, then fills in the icon, name, unit price and stack limit. It wires the
 * quantity, buy and recharge buttons and the alternative-route buttons, and writes the default
 * quantity last. The +/- buttons change _buyNum and write it into the input field. The field's
 * change handler then re-reads the text, caps it at max_lapnum and recomputes the total.
 * BuyBtnClick checks the diamond balance locally, posts the shop id and count to the server,
 * applies the returned package change and then runs the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Smelt;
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

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/AttriBuyItemView")]
    public class AttrBuyItemView : DialogBase
    {
        #region Field
        public GameObject ItemIcon;
        public Text ItemNameText;
        public Text ItemPriceText;
        public Text ItemMaxNumText;
        public InputField IFNum;
        public Button ReduceBtn;
        public Button AddBtn;

        public Text ItemBuyPriceText;
        public Button RechargeBtn;

        public Button BuyBtn;

        public GameObject WayGrid;
        /// <summary>
        /// Static item data for the id passed to Init; supplies the icon, quality, name and
        /// max_lapnum.
        /// </summary>
        private ItemVO _itemInfo;
        /// <summary>
        /// Exchange-shop entry for the same item; its price is the unit cost and its id is sent as
        /// goodsId.
        /// </summary>
        private ExcShopVO _shopItem;

        //currnet
        private int _buyNum;

        /// <summary>
        /// Caller's callback, invoked only after the server reports a package change.
        /// </summary>
        private Action _callback;
        #endregion
        #region paublic method
        /// <summary>
        /// SetItemInfo dereferences both lookups without null checks, so ItemId must exist in the
        /// item table and in the shop table. The default quantity is written after SetPriceBtn, so
        /// it goes through RefreshAllPrice and sets _buyNum and the total.
        /// </summary>
        public void Init(int ItemId, int defaultValue, Action callback)
        {
            _callback = callback;
            _itemInfo = StaticHttpData.Instance.GetItem(ItemId);
            _shopItem = StaticHttpData.Instance.GetExcShopType1ByItem(ItemId);
            SetItemInfo();
            SetPriceBtn();
            SetOtherWayBtn();
            IFNum.text = defaultValue.ToString();
        }
        #endregion
        #region private method
        private void SetItemInfo()
        {
            var iconImage = ItemIcon.transform.FindChild("Image").GetComponent<Image>();
            // An icon value of "0" loads the fixed icon/item_1 sprite instead of icon/0.
            if (_itemInfo.icon == "0")
            {
                iconImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                iconImage.overrideSprite = Resources.Load("icon/" + _itemInfo.icon, typeof(Sprite)) as Sprite;
            }
            iconImage.SetNativeSize();
            var uiuvItem = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is first reset to icon/0 and any previous effect is destroyed, so a
            // quality outside the switch keeps a plain frame. A Rare or Legend effect from earlier
            // data also does not linger.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (uiuvItem != null)
            {
                uiuvItem.DestoryEffect();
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
                    // Only Rare and Legend get the animated overlay; both use the same grid and
                    // scale and differ only in texture.
                    if (uiuvItem != null) uiuvItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4
                    , new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case ItemQuality.Legend:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (uiuvItem != null) uiuvItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4
                   , new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
            }
            ItemNameText.text = _itemInfo.name;

            ItemPriceText.text = _shopItem.price.ToString();
            // max_lapnum is a string shown verbatim here; AddBtnClick and RefreshAllPrice parse it
            // with int.Parse, so it must hold an integer.
            ItemMaxNumText.text = _itemInfo.max_lapnum;
        }

        private void SetPriceBtn()
        {
            // A fresh event object replaces onValueChange outright, so calling Init again leaves
            // one handler on the field.
            var ifEvent = new InputField.OnChangeEvent();
            ifEvent.AddListener(RefreshAllPrice);
            IFNum.onValueChange = ifEvent;
            // Listeners are cleared before adding so repeated Init calls do not fire a click
            // twice.
            ReduceBtn.onClick.RemoveAllListeners();
            ReduceBtn.onClick.AddListener(ReduceBtnClick);
            AddBtn.onClick.RemoveAllListeners();
            AddBtn.onClick.AddListener(AddBtnClick);
            BuyBtn.onClick.AddListener(BuyBtnClick);
            RechargeBtn.onClick.RemoveAllListeners();
            RechargeBtn.onClick.AddListener(() =>
            {
                RechargeController.Instance.Init();
                close();
            });
        }

        /// <summary>
        /// Stops at the stack limit; with max_lapnum "5" and _buyNum 5 nothing changes. Otherwise
        /// the new text triggers RefreshAllPrice, which recomputes the total.
        /// </summary>
        private void AddBtnClick()
        {
            if (_buyNum >= int.Parse(_itemInfo.max_lapnum))
            {
                return;
            }
            _buyNum++;          
            IFNum.text = _buyNum.ToString();
        }

        /// <summary>
        /// Floor is 0; the new text flows through RefreshAllPrice like the add button.
        /// </summary>
        private void ReduceBtnClick()
        {
            if (_buyNum <= 0)
            {
                return;
            }
            _buyNum--;
            IFNum.text = _buyNum.ToString();
        }

        /// <summary>
        /// Single change handler for the field. A non-numeric value leaves num at 0 through
        /// TryParse, so it counts as quantity 0.
        /// </summary>
        private void RefreshAllPrice(string value)
        {
            int num;
            int.TryParse(value, out num);
            // Over-limit input is rewritten to the limit, e.g. max "10" and typed "25" gives text
            // "10" and _buyNum 10. The early return leaves the total to the handler run caused by
            // writing "10".
            if (!string.IsNullOrEmpty(value) && num > int.Parse(_itemInfo.max_lapnum))
            {
                IFNum.text = _itemInfo.max_lapnum;
                _buyNum = int.Parse(_itemInfo.max_lapnum);
                return;
            }

            if (string.IsNullOrEmpty(value))
            {
                _buyNum = 0;
            }
            else
            {
                _buyNum = num;
            }
            // The total is quantity times unit price, e.g. 3 × 20 = 60.
            var priceAll = _buyNum * _shopItem.price;
            ItemBuyPriceText.text = priceAll.ToString();
        }

        private void SetOtherWayBtn()
        {
            // Each route button opens another screen and closes this dialog.
            WayGrid.transform.FindChild("WayDetail1/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                //锻造
                SmeltController.Instance.Show();
                close();
            });
            WayGrid.transform.FindChild("WayDetail2/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                //炎魔
                var unlockSystem = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                // Below the unlock level, only a lock tip showing the system name and required
                // level appears, and the dialog closes without opening the boss screen.
                if (UserModel.Instance.Level < unlockSystem.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt(
                               "common", "lock system tips", unlockSystem.system, unlockSystem.unlock_lv), null, null);
                    close();
                    return;
                }
                AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                close();
            });
            WayGrid.transform.FindChild("WayDetail3/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                //黑市
                ShopController.Instance.InitShop(
                    ShopController.ShopType.Shop, ShopController.SubNormalShopType.Treasure);
                close();
            });
        }

        /// <summary>
        /// A zero quantity does nothing.
        /// </summary>
        private void BuyBtnClick()
        {
            if (_buyNum == 0)
            {
                return;
            }
            var price = _buyNum * _shopItem.price;
            // The balance check happens before any request, e.g. 4 × 50 = 200 against 150 diamonds
            // shows the no-diamond dialog and sends nothing.
            if (price > UserModel.Instance.Diamond)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText(
                    "common", "no diamond"), null, null);
                return;
            }
            var urlValues = new WWWForm();
            urlValues.AddField("goodsId", _shopItem.id);
            urlValues.AddField("num", _buyNum);
            HTTP.JsonAct("?act=ExcShop.directBuyItem", urlValues, (ret) =>
            {
                // The package, the artifact view and the callback are touched only when the
                // response carries packageChange. The dialog closes in every response case.
                if (ret.data["packageChange"] != null)
                {
                    var packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);

                    ArtifactController.Instance.View.UpdateArtifact(false);
                    if (_callback != null)
                    {
                        _callback();
                    }
                }
                close();
            });
        }
        #endregion
        /// <summary>
        /// Localizes all static labels and loads the button-caption sprites. The field and total
        /// start at "0" here, before Init wires the change handler.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Sets the DialogBase flag isClickMaskClose.
            isClickMaskClose = true;
            IFNum.text = ItemBuyPriceText.text = "0";
            CachedTransform.FindChild("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "attri buy name");
            CachedTransform.FindChild("TopInfo/ItemPriceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item price");
            CachedTransform.FindChild("TopInfo/ItemNumText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item max num");

            CachedTransform.FindChild("MiddleInfo/BuyNumGO/BuyNumName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy num");
            CachedTransform.FindChild("MiddleInfo/PriceGo/PriceName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy price");

            CachedTransform.FindChild("BottomInfo/wayTopName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "other way name");
            WayGrid.transform.FindChild("WayDetail1/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "way1");
            WayGrid.transform.FindChild("WayDetail2/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "way2");
            WayGrid.transform.FindChild("WayDetail3/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "way3");

            //现充值
            var resPath = ResourceManager.GetPath(false, true, "Attribute/buyItemDialog/zi-chongzhi");
            CachedTransform.Find("MiddleInfo/RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(resPath);
            //现购买
            resPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            CachedTransform.Find("MiddleInfo/BuyBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(resPath);
            //1-2-3去往
            resPath = ResourceManager.GetPath(false, true, "Attribute/buyItemDialog/zi-qianwang");
            // i runs 1 to 3, matching the WayDetail1–3 children wired in SetOtherWayBtn.
            for (int i = 1; i < 4; i++)
            {
                CachedTransform.Find(string.Format("BottomInfo/WayGrid/WayDetail{0}/Button/Image", i)).GetComponent<Image>().sprite = Resources.Load<Sprite>(resPath);
            }
        }
    }
}

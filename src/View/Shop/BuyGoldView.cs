/*
 * Shop panel for buying gold with diamonds, at a price that rises with each purchase. Init builds
 * the view only once. RefreshView computes the price from the purchase count held by
 * ShopController and rewrites the labels. A click asks for confirmation, calls the server, then
 * increments the shared count and refreshes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Shop
{
    public class BuyGoldView : SubNormalShopPanel
    {
        public Text DiamondPriceText;
        public Text InfoText;

        public Button BuyGoldBtn;
        /// <summary>
        /// The count is stored on ShopController, so it outlives this panel and matches what other
        /// code reads.
        /// </summary>
        private int _buyGoldTime { get { return ShopController.Instance.BuyGoldTime; } set { ShopController.Instance.BuyGoldTime = value; } }
        /// <summary>
        /// Guards Init so the view is built only on the first call; after that, purchases refresh
        /// it through ClickBuyGold.
        /// </summary>
        bool _inited = false;

        int firstPrice = 10;
        int eachTimePrice = 5;

        public override void Init()
        {
            if (_inited)
                return;

            _inited = true;
            RefreshView();
        }
        void RefreshView()
        {
            // The price is linear, 10 + 5 × count: the first purchase costs 10, and after 3
            // purchases the next costs 25.
            int price = firstPrice + eachTimePrice * _buyGoldTime;
            DiamondPriceText.text = price + Singleton<LanguageSystem>.Instance.getText("common", "diamond");
            string info = Singleton<LanguageSystem>.Instance.getReplaceTxt("shop", "buy gold tips1", firstPrice) + "\n";
            info += Singleton<LanguageSystem>.Instance.getReplaceTxt("shop", "buy gold tips2", eachTimePrice) + "\n";
            info += Singleton<LanguageSystem>.Instance.getReplaceTxt("shop", "buy gold tips3", _buyGoldTime);
            InfoText.text = info;

            // Clearing first keeps exactly one listener, even though RefreshView runs again after
            // every purchase.
            BuyGoldBtn.onClick.RemoveAllListeners();
            BuyGoldBtn.onClick.AddListener(ClickBuyGold);
        }
        void ClickBuyGold()
        {
            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("dialog", "sure to buy"), Singleton<LanguageSystem>.Instance.getText("shop", "shop icon3"), () =>
                {
                    HTTP.JsonAct("?act=User.buyGold", null, ret =>
                        {
                            DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("dialog", "buy success"));
                            // The count is incremented locally rather than read from the reply.
                            _buyGoldTime++;
                            RefreshView();
                        });
                });
        }

	    private void Awake() {
			// Fills the two localized reward captions on the top panel.
			transform.FindChild("TopPanel/GoldIcon/GoldText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "buy gold get1");
			transform.FindChild("TopPanel/GoldIcon/ExpText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "buy gold get2");
		}
	}
}

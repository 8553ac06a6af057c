/*
 * Main shop screen with five tab buttons. Awake sets their localized labels and collects each
 * button's IconImage/Choose highlight, SelectTabBtn shows the highlight of one tab, and Init hides
 * or shows the growth and month card tabs.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.NewHand;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// 商店主界面
    /// </summary>
    [RequirePrefab("GUI/Shop/ShopView")]
    public class ShopView : SceneBase
    {
        public GameObject ShopPanel;

        public Button ShopIconBtn;
        public Button TreasureIconBtn;
        public Button BuyGoldBtn;
        public Button MonthCardBtn;
        public Button GrowthBtn;

        public GameObject ButtonPanel;

        private GameObject[] _tabBtnChooses;

        protected override void Awake()
        {
            base.Awake();
            ShopIconBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon1");
            TreasureIconBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon2");
            BuyGoldBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon3");
            MonthCardBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon4");
            GrowthBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon5");
            // The order is fixed: index 0 shop, 1 treasure, 2 buy gold, 3 month card, 4 growth.
            // SelectTabBtn indexes into this order.
            _tabBtnChooses = new GameObject[]{ 
                ShopIconBtn.transform.FindChild("IconImage/Choose").gameObject,
                TreasureIconBtn.transform.FindChild("IconImage/Choose").gameObject, 
                BuyGoldBtn.transform.FindChild("IconImage/Choose").gameObject,
                MonthCardBtn.transform.FindChild("IconImage/Choose").gameObject,
                GrowthBtn.transform.FindChild("IconImage/Choose").gameObject
            };
        }

        public void SelectTabBtn(int index)
        {
            var count = _tabBtnChooses.Length;
            // Walks from the last index down to 0 and activates only the matching highlight; an
            // index outside 0 to 4 turns every highlight off.
            while (count-- > 0)
            {
                _tabBtnChooses[count].SetActive(count == index);
            }
        }

        /// <summary>
        /// Only visibility changes here; the tab highlights and the other buttons stay as they are.
        /// </summary>
        public void Init(bool growthActivity, bool rechargeMonthActivity)
        {
            GrowthBtn.gameObject.SetActive(growthActivity);
            MonthCardBtn.gameObject.SetActive(rechargeMonthActivity);
        }
    }
}

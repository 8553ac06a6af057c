/*
 * Renders one recharge option cell and decides what a click does. Init shows the diamond amount,
 * description and price, and makes a click create an order through RechargeModel. When hasBuy is
 * false, a first-buy text replaces the description. InitMonthCard shows the month-card texts
 * instead and routes the click through the month-card dialog, whose buy button then creates the
 * same order.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Recharge
{
    public class RechargeDetail : MonoBehaviour
    {
        public Image IconImage;
        public Text DiamondText;
        public Text InfoText;
        public Text PriceText;
        /// <summary>
        /// Set by either Init method and read on click, so a click orders the option that was
        /// passed in last.
        /// </summary>
        RechargeVO _rechargeInfo;
        bool _hasbuy;

        public void Init(RechargeVO info, bool hasBuy)
        {
            _rechargeInfo = info;
            _hasbuy = hasBuy;
            SetNormalInfo();

            // Clearing the listeners first lets the same cell be re-initialised without one click
            // firing several handlers.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(RechargeClick);
        }
        public void InitMonthCard(RechargeVO info, bool hasBuy)
        {
            _rechargeInfo = info;

            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Recharge/" + _rechargeInfo.icon);
            DiamondText.text = Singleton<LanguageSystem>.Instance.getText("recharge", "month card");
            InfoText.text = Singleton<LanguageSystem>.Instance.getText("recharge", "month card info");
            // The price reads as the rmb value followed by the localized suffix.
            PriceText.text = _rechargeInfo.rmb + Singleton<LanguageSystem>.Instance.getText("recharge", "price text");

            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(GetMonthCardDialog);
        }
        void SetNormalInfo()
        {
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Recharge/" + _rechargeInfo.icon);
            DiamondText.text = _rechargeInfo.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond");
            InfoText.text = _rechargeInfo.desc;
            if (!_hasbuy)
            {
                // Replaces the description assigned above rather than appending to it.
                InfoText.text = Singleton<LanguageSystem>.Instance.getText("recharge", "info text") + Singleton<LanguageSystem>.Instance.getText("recharge", "first buy");
            }
            PriceText.text = _rechargeInfo.rmb + Singleton<LanguageSystem>.Instance.getText("recharge", "price text");
        }
        void RechargeClick()
        {
            Singleton<RechargeModel>.Instance.CreateOrder(_rechargeInfo);
        }
        void GetMonthCardDialog()
        {
            // RechargeClick is passed as the dialog's callback, so the order is created only from
            // that dialog's buy button.
            DialogSystem.Instance.ShowBuyMonthCardDialog(RechargeClick);
        }
    }
}

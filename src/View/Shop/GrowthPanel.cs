/*
 * Shop panel for the growth fund. Init asks the server for the player's fund state at most once
 * per 60 seconds of server time. Depending on the reply, it switches the button between buy mode,
 * which creates a type-3 recharge order, and claim mode. In claim mode the button is greyed and
 * disabled when nothing can be claimed; otherwise it requests the award and, in the confirm
 * dialog's callback, greys itself through hasBuy(0).
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Shop
{
    public class GrowthPanel : SubNormalShopPanel
    {
        public Button BuyBtn;

        /// <summary>
        /// Server time of the last reply. A value of 0 means no data has arrived yet, which forces
        /// a request.
        /// </summary>
        int _dataTime;
        public override void Init()
        {
            // Example: if data arrived at 1000, an Init at 1030 returns early, while an Init at
            // 1060 fetches again because 60 is not below 60.
            if(_dataTime != 0 && TimeManager.NowServer - _dataTime < 60)
            {
                return;
            }
            HTTP.JsonAct("?act=User.getGrowth", null, ret =>
                {
                    _dataTime = TimeManager.NowServer;
                    // A user_growth_money of 0 means the fund was not bought. Otherwise, diamond
                    // is passed on as the claim state, where 0 means nothing is left to claim.
                    if((int)ret.data["user_growth_money"] == 0)
                        NotBuy();
                    else
                        hasBuy((int)ret.data["diamond"]);
                });
        }
        void NotBuy()
        {
            BuyBtn.transform.FindChild("BuyImg").gameObject.SetActive(true);
            BuyBtn.transform.FindChild("GetImg").gameObject.SetActive(false);
            BuyBtn.onClick.RemoveAllListeners();
            BuyBtn.onClick.AddListener(() =>
                {
                    // The recharge entry of type 3 is looked up at click time, not when the panel
                    // is set up.
                    RechargeVO info = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(3);
                    Singleton<RechargeModel>.Instance.CreateOrder(info);
                });
        }
        void hasBuy(int state)
        {
            BuyBtn.transform.FindChild("BuyImg").gameObject.SetActive(false);
            BuyBtn.transform.FindChild("GetImg").gameObject.SetActive(true);
            if(state == 0)
            {
                // The grey material together with interactable = false leaves the claim image
                // visible but unclickable.
                Material material = Resources.Load<Material>("Materials/Grey Material");
                BuyBtn.GetComponent<Image>().material = material;
                BuyBtn.transform.FindChild("GetImg").GetComponent<Image>().material = material;
                BuyBtn.interactable = false;
            }
            else
            {
                // Materials are reset to null so a button greyed earlier looks normal again.
                BuyBtn.GetComponent<Image>().material = null;
                BuyBtn.transform.FindChild("GetImg").GetComponent<Image>().material = null;
                BuyBtn.interactable = true;
                BuyBtn.onClick.RemoveAllListeners();
                BuyBtn.onClick.AddListener(GetGrowth);
            }
        }

        void GetGrowth()
        {
            HTTP.JsonAct("?act=User.getGrowthAward", null, ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"), () =>
                    {
                        // Calls hasBuy with state 0 to grey the button locally instead of fetching
                        // the state again.
                        hasBuy(0);
                    });
            });
        }

	    private void Awake() {
			// Loads the panel background and the buy and claim sprites through
			// ResourceManager.GetPath before Init runs.
			string path = ResourceManager.GetPath(false, true, "Shop/chengzhangjijin");
			transform.Find("BG").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Shop/158buy");
            BuyBtn.transform.FindChild("BuyImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
            BuyBtn.transform.FindChild("GetImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}
	}

}

/*
 * Drives two month-card buttons from the server's month-award status. Init asks the server for the
 * current state, and each returned entry of type 0 or type 2 sets Buy28Btn or Buy88Btn to one of
 * three states: buy, claim or greyed out. In the buy state a click creates a recharge order from
 * the static recharge entry of the same type. In the claim state a click posts the claim, and once
 * the confirmation dialog's callback runs the button is switched to the greyed state. Awake only
 * fills in the localized artwork and info texts, so it does not depend on server data.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// All panel state is held on the two buttons themselves: which child image is shown, the click
    /// listener, the material and the interactable flag.
    /// </summary>
    public class MonthCardPanel : SubNormalShopPanel
    {
        /// <summary>
        /// Configured by server entries of type 0, and its order and claim requests also use type
        /// 0.
        /// </summary>
        public Button Buy28Btn;
        /// <summary>
        /// Configured by server entries of type 2, and its order and claim requests also use type
        /// 2.
        /// </summary>
        public Button Buy88Btn;

        private int _dataTime;

        public MonthCardPanel()
        {
        }

        /// <summary>
        /// Refreshes both buttons on every call with no caching, because the request is always
        /// sent. A button is only updated when the returned list contains an entry of its type.
        /// </summary>
        public override void Init()
        {
            HTTP.JsonAct("?act=Recharge.showRechargeMonthAward", null, ret =>
            {
                // Entries with types other than 0 and 2 are skipped. If a type appears twice, the
                // later entry wins, because the button is simply reconfigured again.
                List<JsonData> items = ret.data["list"].asList();
                foreach (var item in items)
                {
                    if ((int)item["type"] == 0)
                    {
                        Set28Panel((int)item["status"]);
                    }
                    if ((int)item["type"] == 2)
                    {
                        Set88Panel((int)item["status"]);
                    }
                }
            });
        }

        /// <summary>
        /// Status 0 gives the buy state and status 1 gives the claim state. Any other value,
        /// including the 2 that GetMonthCard passes after a claim, greys the button and disables
        /// it.
        /// </summary>
        private void Set28Panel(int status)
        {
            if (status == 0)
            {
                Buy28Btn.transform.FindChild("BuyImg").gameObject.SetActive(true);
                Buy28Btn.transform.FindChild("GetImg").gameObject.SetActive(false);
                // Listeners are cleared before adding one so that repeated Init calls or state
                // changes leave exactly one handler on the button.
                Buy28Btn.onClick.RemoveAllListeners();
                Buy28Btn.onClick.AddListener(() =>
                {
                    // The recharge entry is looked up when the button is clicked, not when the
                    // state is set. So the order uses whatever StaticHttpData holds for type 0 at
                    // that moment.
                    RechargeVO rechargeVO = StaticHttpData.Instance.GetBuyRechargeByType(0);
                    RechargeModel.Instance.CreateOrder(rechargeVO);
                });
            }
            else if (status == 1)
            {
                Buy28Btn.transform.FindChild("BuyImg").gameObject.SetActive(false);
                Buy28Btn.transform.FindChild("GetImg").gameObject.SetActive(true);
                // The claim state clears the grey material from both images and re-enables the
                // button, undoing an earlier greyed state. The buy branch above does not reset the
                // material or the interactable flag.
                Buy28Btn.GetComponent<Image>().material = null;
                Buy28Btn.transform.FindChild("GetImg").GetComponent<Image>().material = null;
                Buy28Btn.interactable = true;
                Buy28Btn.onClick.RemoveAllListeners();
                Buy28Btn.onClick.AddListener(() => { GetMonthCard(0); });
            }
            else
            {
                Buy28Btn.transform.FindChild("BuyImg").gameObject.SetActive(false);
                Buy28Btn.transform.FindChild("GetImg").gameObject.SetActive(true);
                // The greyed state shows the claim image but loads the grey material from
                // Resources and blocks clicks. Its existing listener stays attached.
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                Buy28Btn.GetComponent<Image>().material = mat;
                Buy28Btn.transform.FindChild("GetImg").GetComponent<Image>().material = mat;
                Buy28Btn.interactable = false;
            }
        }

        /// <summary>
        /// Mirrors Set28Panel for Buy88Btn, using type 2 for both the recharge lookup and the claim
        /// request.
        /// </summary>
        private void Set88Panel(int status)
        {
            if (status == 0)
            {
                Buy88Btn.transform.FindChild("BuyImg").gameObject.SetActive(true);
                Buy88Btn.transform.FindChild("GetImg").gameObject.SetActive(false);
                Buy88Btn.onClick.RemoveAllListeners();
                Buy88Btn.onClick.AddListener(() =>
                {
                    RechargeVO rechargeVO = StaticHttpData.Instance.GetBuyRechargeByType(2);
                    RechargeModel.Instance.CreateOrder(rechargeVO);
                });
            }
            else if (status == 1)
            {
                Buy88Btn.transform.FindChild("BuyImg").gameObject.SetActive(false);
                Buy88Btn.transform.FindChild("GetImg").gameObject.SetActive(true);
                Buy88Btn.GetComponent<Image>().material = null;
                Buy88Btn.transform.FindChild("GetImg").GetComponent<Image>().material = null;
                Buy88Btn.interactable = true;
                Buy88Btn.onClick.RemoveAllListeners();
                Buy88Btn.onClick.AddListener(() => { GetMonthCard(2); });
            }
            else
            {
                Buy88Btn.transform.FindChild("BuyImg").gameObject.SetActive(false);
                Buy88Btn.transform.FindChild("GetImg").gameObject.SetActive(true);
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                Buy88Btn.GetComponent<Image>().material = mat;
                Buy88Btn.transform.FindChild("GetImg").GetComponent<Image>().material = mat;
                Buy88Btn.interactable = false;
            }
        }

        //设置两个月卡都未购买的状态
        private void SetBuyPanel()
        {
            // Puts both buttons in the buy state at once, the same as calling Set28Panel(0) and
            // Set88Panel(0). Materials and interactable flags are left as they are.
            Buy28Btn.transform.FindChild("BuyImg").gameObject.SetActive(true);
            Buy28Btn.transform.FindChild("GetImg").gameObject.SetActive(false);

            Buy88Btn.transform.FindChild("BuyImg").gameObject.SetActive(true);
            Buy88Btn.transform.FindChild("GetImg").gameObject.SetActive(false);

            Buy28Btn.onClick.RemoveAllListeners();
            Buy28Btn.onClick.AddListener(() =>
            {
                RechargeVO rechargeVO = StaticHttpData.Instance.GetBuyRechargeByType(0);
                RechargeModel.Instance.CreateOrder(rechargeVO);
            });

            Buy88Btn.onClick.RemoveAllListeners();
            Buy88Btn.onClick.AddListener(() =>
            {
                RechargeVO rechargeVO = StaticHttpData.Instance.GetBuyRechargeByType(2);
                RechargeModel.Instance.CreateOrder(rechargeVO);
            });
        }

        //领取月卡奖励
        private void GetMonthCard(int type)
        {
            // The card type is sent as the form field "type", so the server knows which of the two
            // awards is being claimed.
            WWWForm form = new WWWForm();
            form.AddField("type", type);
            HTTP.JsonAct("?act=Recharge.getRechargeMonthAward", form, ret =>
            {
                // The response data is not read. Any reply shows the localized received message,
                // and the button only changes once the dialog invokes this callback.
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("GiftItem", "received"), () =>
                {
                    // For example, GetMonthCard(2) ends in Set88Panel(2), which falls into the
                    // else branch and greys out Buy88Btn.
                    if (type == 0)
                    {
                        Set28Panel(2);
                    }
                    if (type == 2)
                    {
                        Set88Panel(2);
                    }
                }, null);
            });
        }

        void Awake()
        {
            // Each sprite path is resolved through ResourceManager.GetPath before loading, so the
            // card titles, pictures and button labels under LeftCard and RightCard follow its path
            // rules.
            string bgPath = ResourceManager.GetPath(false, true, "monthCard/zhaocaiyueka");
            transform.Find("LeftCard/TopName").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            bgPath = ResourceManager.GetPath(false, true, "monthCard/zhizunyueka");
            transform.Find("RightCard/TopName").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            bgPath = ResourceManager.GetPath(false, true, "monthCard/yuekapic1");
            transform.Find("LeftCard/CardImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            bgPath = ResourceManager.GetPath(false, true, "monthCard/yuekapic2");
            transform.Find("RightCard/CardImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            bgPath = ResourceManager.GetPath(false, true, "monthCard/28goumai");
            transform.Find("LeftCard/ButtonInfo/BuyBtn/BuyImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            bgPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            transform.Find("LeftCard/ButtonInfo/BuyBtn/GetImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            bgPath = ResourceManager.GetPath(false, true, "monthCard/88goumai");
            transform.Find("RightCard/ButtonInfo/BuyBtn/BuyImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            bgPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            transform.Find("RightCard/ButtonInfo/BuyBtn/GetImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(bgPath);

            // The two numbers on each line are passed into the same "monthcard" template, so the
            // two cards share one text with different values.
            transform.FindChild("LeftCard/ButtonInfo/InfoGO/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("shop", "monthcard", 5600,500);
            transform.FindChild("RightCard/ButtonInfo/InfoGO/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("shop", "monthcard", 17600,1000);
        }

    }
}

/*
 * Shows the player's VIP status and a page of perks for one VIP level at a time, along with
 * buttons for close, logout, recharge and settings. Init reads the user's real level from
 * UserModel, then fills the level label, the recharge still needed for the next level and the
 * progress slider. Per-level thresholds and perks come from StaticHttpData. The perk page is
 * driven by currentShowVip, which starts at the user's level. The left and right arrows change it,
 * and CheckLRBtn updates the arrows, slides MoveGO out and fills the new page as it slides back
 * in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/VIP/VIPView")]
    public class VipDialogView : DialogBase
    {
        public Text VipLvText;
        public Text DiamondNumText;
        public ImgStrView VipNextNum;
        public Slider VipSlider;
        public ImgStrView VipNum;
        public GameObject VipInfo;
        public Button LogoutBtn;
        public Button RechargeBtn;
        public Button OptionBtn;
        public Button CloseBtn;
        public GameObject MoveGO;
        public Button LeftButton;
        public Button RightButton;
        /// <summary>
        /// _vipLv is the user's own level, set once in Init and used for the remaining-recharge
        /// panel and the slider. currentShowVip is only the level whose perks are on screen.
        /// </summary>
        private int _vipLv;
        /// <summary>
        /// Set by the arrow handlers and read by both halves of the page slide, so they move in
        /// matching directions.
        /// </summary>
        private bool _fromLeft = false;
        private int currentShowVip = 0;
        #region 公有方法
        public void Init()
        {
            _vipLv = UserModel.Instance.Viplv;
            currentShowVip = _vipLv;
            // Level 0 skips the localized template and shows a plain "VIP0" in grey.
            if (_vipLv > 0)
            {
                VipLvText.text = LanguageSystem.Instance.getReplaceTxt("Vip", "vip lv", _vipLv);
            }
            else
            {
                VipLvText.text = string.Format("VIP{0}", _vipLv);
                VipLvText.color = Color.grey;
            }
            SetNextInfo();
            SetSlider();
            CheckLRBtn(false);
            SetButtonClick();
        }
        #endregion

        #region 私有方法
        private void SetNextInfo()
        {
            // A null entry for the next level means the user is already at the top level, so the
            // Remaining panel is hidden instead of filled.
            VIPVo nextInfo = StaticHttpData.Instance.GetVipByVipLevel(_vipLv + 1);
            if (nextInfo == null)//当前是最大vip
            {
                CachedTransform.FindChild("Remaining").gameObject.SetActive(false);
            }
            else
            {
                // Diamonds still needed = the next level's recharge threshold minus the user's
                // VipPoint. Example: threshold 500 and 320 points gives 180.
                int DiamondNum = nextInfo.recharge - UserModel.Instance.VipPoint;
                DiamondNumText.text = DiamondNum.ToString();
                VipNextNum.SetValue(_vipLv + 1);
            }
        }
        /// <summary>
        /// 定义Silder的滑动条
        /// </summary>
        private void SetSlider()
        {
            VIPVo nowInfo = StaticHttpData.Instance.GetVipByVipLevel(_vipLv);
            VIPVo nextInfo = StaticHttpData.Instance.GetVipByVipLevel(_vipLv + 1);
            if (nextInfo == null)
            {
                VipSlider.value = 1f;
                VipSlider.transform.FindChild("Text").GetComponent<Text>().text = nowInfo.recharge + "/" + nowInfo.recharge;
            }
            else
            {
                // The float casts prevent integer division, which would give 0 below the
                // threshold. Example: 320 / 500 fills the slider to 0.64 and the label reads
                // "320/500". At the top level the slider is full and shows the current threshold
                // over itself.
                float value = (float)UserModel.Instance.VipPoint / (float)nextInfo.recharge;
                VipSlider.value = value;
                VipSlider.transform.FindChild("Text").GetComponent<Text>().text = UserModel.Instance.VipPoint + "/" + nextInfo.recharge;
            }

        }

        private void CheckLRBtn(bool showEffect = true)
        {
            // The left arrow hides at level 0 and the right arrow hides at VipMaxLv, so browsing
            // stays within the table's level range.
            if (currentShowVip < 1)
            {
                LeftButton.gameObject.SetActive(false);
            }
            else
            {
                LeftButton.gameObject.SetActive(true);
            }
            if (currentShowVip >= StaticHttpData.Instance.VipMaxLv())
            {
                RightButton.gameObject.SetActive(false);
            }
            else
            {
                RightButton.gameObject.SetActive(true);
            }
            if (showEffect)
            {
                // Example: a right click sets _fromLeft to true, so dir is 640 and the page slides
                // to -640 in 0.1 seconds. On completion, SetVipInfo moves it to +640 and slides it
                // back to 0, so the page leaves to the left and enters from the right. A left
                // click mirrors this.
                int dir = _fromLeft ? 640 : -640;
                MoveGO.transform.DOLocalMoveX(-dir, 0.1f).OnComplete(() => { SetVipInfo(currentShowVip, showEffect); });

            }
            else
            {
                // Init takes this path, filling the page in place without any movement.
                SetVipInfo(currentShowVip, showEffect);
            }
        }

        private void ClickLeftBtn()
        {
            _fromLeft = false;
            currentShowVip--;
            CheckLRBtn();
        }

        private void ClickRightBtn()
        {
            _fromLeft = true;
            currentShowVip++;
            CheckLRBtn();
        }

        /// <summary>
        /// Fills each perk row from the VIPVo for lv. Numeric perks go through localized templates
        /// via getReplaceTxt, while the exp bonus, bag slots and item name are shown as the raw
        /// strings from the table.
        /// </summary>
        private void SetVipInfo(int lv, bool showEffect)
        {
            if (showEffect)
            {
                int fromdir = _fromLeft ? 640 : -640;
                MoveGO.transform.localPosition = new Vector3(fromdir, 0);
                MoveGO.transform.DOLocalMoveX(0, 0.1f);
            }
            VipNum.SetValue(lv);
            VIPVo vipInfo = StaticHttpData.Instance.GetVipByVipLevel(lv);
            VipInfo.transform.FindChild("IntervalText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "second text", vipInfo.search_time);
            VipInfo.transform.FindChild("FastBattleText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "times text", vipInfo.quick_fight_num);
            VipInfo.transform.FindChild("EXPText/Text").GetComponent<Text>().text = vipInfo.exp_add;
            VipInfo.transform.FindChild("MonthLoginText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "times text", vipInfo.resign_num);
            VipInfo.transform.FindChild("BagOpenText/Text").GetComponent<Text>().text = vipInfo.open_slot_add;
            VipInfo.transform.FindChild("WorldHornText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "times text", vipInfo.horn_num);
            VipInfo.transform.FindChild("VIPExcusiveText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "num text", vipInfo.vip_dungeon);
            VipInfo.transform.FindChild("VIPGiftText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "num text", vipInfo.giftNum);
            VipInfo.transform.FindChild("MartialText/Text").GetComponent<Text>().text = vipInfo.itemName;
        }

        private void LogoutGame()
        {
            MpassportController.Instance().Logout();
        }

        private void SetButtonClick()
        {
            CloseBtn.onClick.AddListener(close);
            LogoutBtn.onClick.AddListener(LogoutGame);
            // Recharge and settings each open their own screen and then close this dialog.
            RechargeBtn.onClick.AddListener(() =>
            {
                RechargeController.Instance.Init();//打开充值界面
                close();
            });
            OptionBtn.onClick.AddListener(() =>
            {
                Framework.Dialog.DialogSystem.Instance.ShowSettingDialog();//显示设置
                close();
            });

            LeftButton.onClick.AddListener(ClickLeftBtn);
            RightButton.onClick.AddListener(ClickRightBtn);
        }

        protected override void Awake()
        {
            base.Awake();
            // Fills the static localized labels from the "Vip" section. VipInfo is an inspector
            // reference, so it must be assigned in the prefab before Awake runs.
            CachedTransform.FindChild("Remaining/Text1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "next recharge1");
            CachedTransform.FindChild("Remaining/Text1/Diamond/Text2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "next recharge2");
            CachedTransform.FindChild("Tips/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "vip tips1");
            CachedTransform.FindChild("Tips/PointText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "vip tips2");
            //Item
            VipInfo.transform.FindChild("IntervalText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "interval");
            VipInfo.transform.FindChild("FastBattleText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "fast battle");
            VipInfo.transform.FindChild("EXPText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "exp");
            VipInfo.transform.FindChild("MonthLoginText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "month login");
            VipInfo.transform.FindChild("BagOpenText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "bag open");
            VipInfo.transform.FindChild("WorldHornText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "world horn");
            VipInfo.transform.FindChild("VIPExcusiveText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "vip excusive");
            VipInfo.transform.FindChild("VIPGiftText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "vip gift");
            VipInfo.transform.FindChild("MartialText/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Vip", "martial");
        }
        #endregion
    }
}

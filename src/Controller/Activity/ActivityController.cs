/*
 * Holds the activity claim flags and turns them into red-dot notices on the activity buttons and
 * the HUD gift icon. It also switches the activity view between its panels. Init registers
 * validators that read the fields whenever they are evaluated, while Refreshicon pushes the
 * current values out right away. OnBind gives each panel one button, and Show reopens the last
 * selected panel.
 */
using System;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.Controller.Activity
{
    /// <summary>
    /// 活动：七日登录、月签到、充值/消费返利、神器返还、兑换礼包、天命宝箱、红包
    /// </summary>
    public class ActivityController : BasicSceneController<ActivityView>
    {
        /// <summary>
        /// 七日登录 / 月签到 状态：0 无，1 可领取，2 已领取
        /// </summary>
        public int login_week_status;
        public int login_month_status;

        /// <summary>
        /// 兑换码功能是否开启（1 开启）
        /// </summary>
        public int cd_key_module;

        public bool day_recharge;
        public bool recharge;
        public bool day_consume;
        public bool artifactReward;

        /// <summary>
        /// Index of the last shown panel. It starts at 0, so the first Show opens panel 0 and later
        /// Shows reopen whichever panel was picked last.
        /// </summary>
        private int _index;

        private static readonly ActivityController mInstance = new ActivityController();

        public static ActivityController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 登录后初始化红点
        /// </summary>
        public void Init()
        {
            var tips = ShowIconTipsController.Instance;
            // Each validator is a closure over this instance's field, so it reports the value at
            // the time ShowIconTipsController evaluates it, not the value at registration.
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Top_SevenLoginBtn.ToString(), data => login_week_status == 1);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Top_MonthLoginBtn.ToString(), data => login_month_status == 1);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_DayRecharge.ToString(), data => day_recharge);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Recharge.ToString(), data => recharge);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_DayConsume.ToString(), data => day_consume);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_ArtifactReward.ToString(), data => artifactReward);
        }

        /// <summary>
        /// 领取后刷新红点和礼包图标
        /// </summary>
        public void Refreshicon()
        {
            var tips = ShowIconTipsController.Instance;
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_Top_SevenLoginBtn.ToString(), login_week_status == 1);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_Top_MonthLoginBtn.ToString(), login_month_status == 1);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_DayRecharge.ToString(), day_recharge);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_Recharge.ToString(), recharge);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_DayConsume.ToString(), day_consume);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_ArtifactReward.ToString(), artifactReward);

            // The gift icon lights if any claimable state is set, including UserModel's canSign.
            // For example, all flags false with canSign true still shows the icon.
            HUDController.Instance.showGiftIcon = day_recharge || recharge || day_consume || artifactReward
                || Singleton<UserModel>.Instance.canSign || login_week_status == 1 || login_month_status == 1;
            HUDController.Instance.CheckToGift(true);
        }

        public override void Show()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            // The exchange-gift button shows only when cd_key_module is exactly 1; 0 or any other
            // value hides it.
            View.ExchangeGiftBtn.gameObject.SetActive(cd_key_module == 1);
            ShowPanel(_index);
        }

        /// <summary>
        /// 显示第 index 个活动
        /// </summary>
        public void ShowPanel(int index)
        {
            _index = index;
            var panels = View.Panels;
            // Activates exactly the chosen panel and hides the rest. An index outside 0 to
            // Length-1 hides them all and then throws at panels[index].
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].gameObject.SetActive(i == index);
            }
            // Sent after activation, so the panel's components receive Init every time it is
            // selected, even when it was already the current panel.
            panels[index].SendMessage("Init");
        }

        protected override void OnBind(ActivityView view)
        {
            base.OnBind(view);
            var buttons = view.Buttons;
            for (int i = 0; i < buttons.Length; i++)
            {
                // Copy of i so each listener captures its own index. Capturing i directly would
                // give every button the loop's final value, Buttons.Length.
                int index = i;
                buttons[i].onClick.AddListener(() => ShowPanel(index));
            }
            view.CloseBtn.onClick.AddListener(Close);
        }
    }
}

/*
 * Loads the game-init payload from the server and hands its fields out to many controllers and
 * models, then drives tip icons ("red dots") from that data. Init sends the request, and the
 * callback stores the payload as InitData before applying it. Icons register under a name through
 * RegisterNotice, and predicates over InitData register under the same name through
 * RegisterValidate. Whichever side arrives second triggers an evaluation, and CallNotice pushes a
 * show/hide flag to every icon bound to a name. InitData stays null until the response arrives, so
 * predicates registered earlier are run with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.View.Common;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Controller.Common
{
    public class ShowIconTipsController
    {
        private static Action tq;

        /// <summary>
        /// Keyed by icon, so each icon follows exactly one name, while several icons may share a
        /// name.
        /// </summary>
        private readonly Dictionary<ShowTipsIconItem, string> _tipIcons = new Dictionary<ShowTipsIconItem, string>();

        /// <summary>
        /// One predicate per name. Registering again under the same name replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, Func<JsonData, bool>> _showValidates =
            new Dictionary<string, Func<JsonData, bool>>();

        /// <summary>
        /// 活动/功能，活动可开启的时候调用
        /// </summary>
        public event Action<ButtonName[]> CanShowIcon;

        /// <summary>
        /// 活动/功能，活动需要关闭的时候调用
        /// </summary>
        public event Action<ButtonName[]> CanHideIcon;

        /// <summary>
        /// 有新物品
        /// </summary>
        public event Action HasNewIcon;

        /// <summary>
        /// Nothing is loaded until this is called. InitData, and everything the callback sets,
        /// stays unset until the response arrives.
        /// </summary>
        public void Init()
        {
            // 初始化游戏数据
            initGame();
        }

        public void HasNewIconShow()
        {
            HasNewIcon();
        }

        /// <summary>
        /// 游戏初始化指令
        /// </summary>
        private void initGame()
        {
            HTTP.JsonAct(UrlConfig.USER_INITGAME, null, ret =>
            {
                // Stored first, so that controllers initialised further down can already read the
                // whole payload through InitData.
                InitData = ret.data;
                //活动相关
                ActivityController.Instance.login_month_status = (int)ret.data["login_month_status"];
                ActivityController.Instance.login_week_status = (int)ret.data["login_week_status"];

                //战斗相关
                CombatUIController.Instance.QuickFightNum = (int)ret.data["remainQuickFightNum"];
                //异界相关
                Singleton<QuestionsModel>.Instance.QuestionsVO = ret.data["questions"].GetType<QuestionsVO>();
                // QuestionsVO is assigned before Init runs, so the model initialises from the new
                // data.
                Singleton<QuestionsModel>.Instance.Init();
                Singleton<WorldBossModel>.Instance.RegisterAlarm();
                //天问相关
                AdventureController.Instance.Init();
                // 竞技场
                LeaderboardController.Instance.Init();
                //神话相关
                AttributeController.Instance.Init();
                //背包相关
                PackageController.Instance.Init();
                //战斗面板
                CombatUIController.Instance.Init();
                //聊天相关
                MailController.Instance.Init();
                //武学相关
                MartialController.Instance.Init();
                //7/30天活动
                ActivityController.Instance.Init();
                //仙盟相关
                SocietyController.Instance.InitSociety();


                //显示图标（活动）
                if (ret.data["mainNotice"] != null)
                {
                    SetActivityIcon(ret.data["mainNotice"]);
                }

                //如果有新手没有完成的话 调起新手回合制战斗
                if (Singleton<UserModel>.Instance.NewHand > 0)
                {
                    // A pending new-hand step starts its flow 0.3 seconds later, using that step
                    // value. Only when there is none is the offline-fight dialog shown instead.
                    M6Main.Instance.DelayExecute(0.3f, () =>
                    {
                        NewHandsController.Instance.Init(Singleton<UserModel>.Instance.NewHand);
                    });
                }
                else
                {
                    //如果没有在新手没有完成的时候，才调起功能解锁信息
                    DialogSystem.Instance.ShowOffLineFight();
                }

                //引导状态上线消除
                if (ret.data["guide"] != null)
                {
                    // In each guide field, 0 from the server sets the matching flag to true and
                    // any other value sets it to false. SetHudBtn runs after all six are set.
                    PackageController.Instance.equip_levelup_guide = (int)ret.data["guide"]["equip_levelup"] == 0;
                    PackageController.Instance.inlay_guide = (int)ret.data["guide"]["inlay_guide"] == 0;
                    AttributeController.Instance.artifact_advance = (int)ret.data["guide"]["artifact_advance"] == 0;
                    LeaderboardController.Instance.arena_guide = (int)ret.data["guide"]["arena_guide"] == 0;
                    AdventureController.Instance.huanjing_guide = (int)ret.data["guide"]["huanjing_guide"] == 0;
                    SocietyController.Instance.sociaty_guide = (int)ret.data["guide"]["sociaty_guide"] == 0;


                    HUDController.Instance.View.SetHudBtn();
                }
                //屠魔屋经验值的倍率时间
                if (ret.data["abattoir"] != null)
                {
                    Singleton<AbattoirModel>.Instance.InitAbattoir((int)ret.data["abattoir"]["startTime"],
                        (int)ret.data["abattoir"]["endTime"]);
                }
                //神话数据
                if (ret.data["godHood"] != null)
                {
                    // Only the godHood part comes from the payload, and equip is left null.
                    var GodHeadVO = new GodHeadVO();
                    GodHeadVO.godHood = ret.data["godHood"].GetType<GodHeadInfo>();
                    GodHeadVO.equip = null;
                    GodHeadController.Instance.GodHead = GodHeadVO;
                }

                // The league channel is joined using the society id turned into a string.
                ChatManager.Instance.JoinLeagueChannel(Singleton<UserModel>.Instance.SocietyId.ToString());
                ChatManager.Instance.JoinWorldChannel();

                //检测是否开启首充图标
                HUDController.Instance.FirstGiftStatue = (int)ret.data["first_recharge_gift"];
                HUDController.Instance.CheckToFirstRechargeBtn(true);

                //活动开启显示
                if (ret.data["openActivi"] != null)
                {
                    // A value of 1 shows the rank-activity button and any other value hides it. A
                    // missing key leaves the button as it was.
                    if ((int)ret.data["openActivi"] == 1)
                    {
                        CombatUIController.Instance.ShowRankActiviBtn(true);
                    }
                    else
                    {
                        CombatUIController.Instance.ShowRankActiviBtn(false);
                    }
                }


                //游戏配置数据宝石购买次数，和成长福利
                var buyGoldNum = ret.data["buyGoldNum"] != null ? ret.data["buyGoldNum"].GetType<int>() : 0;
                bool rechargeMonthActivity = false;
                if (ret.data["rechargeMonthActivity"] != null)
                {
                    rechargeMonthActivity = (bool)ret.data["rechargeMonthActivity"];
                }
                //判断成长基金的变量键名
                bool growth_activity = false;
                // The growth flag prefers the growth_activity key and falls back to
                // rechargeMonth_activity, or stays false if both are missing. It is separate from
                // rechargeMonthActivity, which comes from its own key and is passed as the third
                // argument.
                if (ret.data["growth_activity"] != null)
                {
                    growth_activity = ret.data["growth_activity"].GetType<bool>();
                }
                else if (ret.data["rechargeMonth_activity"] != null)
                {
                    growth_activity = ret.data["rechargeMonth_activity"].GetType<bool>();
                }
                ShopController.Instance.InitConfigData(buyGoldNum, growth_activity, rechargeMonthActivity);


                if (ret.data["cd_key_module"] != null)
                {
                    ActivityController.Instance.cd_key_module = (int)ret.data["cd_key_module"];
                }
                if (ret.data["gulidFight"] != null)
                {
                    Singleton<SocietyManorModel>.Instance.ManorStartTime = (int)ret.data["gulidFight"]["startTime"];
                    Singleton<SocietyManorModel>.Instance.ManorEndTime = (int)ret.data["gulidFight"]["endTime"];
                }
                HUDController.Instance.CheckToShowGift();

                //游戏设置
                if (ret.data["setUp"] != null)
                {
                    // The quality list is read only when auto-smelting is on. It is split on
                    // underscores, so "0_2" turns on the white and blue switches. Qualities not
                    // listed are never set to false here, so their earlier values remain.
                    SystemSettingModel.Instance.autoSmeltSwitch = (int)ret.data["setUp"]["is_auto_smelting"] == 1;
                    if ((int)ret.data["setUp"]["is_auto_smelting"] == 1)
                    {
                        string smeltStr = ret.data["setUp"]["smelting_quality"].GetType<string>();
                        string[] smeltArray = smeltStr.Split('_');
                        if (smeltArray.Contains("0"))
                        {
                            SystemSettingModel.Instance.autoSmeltWhiteSwith = true;
                        }
                        if (smeltArray.Contains("1"))
                        {
                            SystemSettingModel.Instance.autoSmeltGreenSwith = true;
                        }
                        if (smeltArray.Contains("2"))
                        {
                            SystemSettingModel.Instance.autoSmeltBlueSwith = true;
                        }
                        if (smeltArray.Contains("3"))
                        {
                            SystemSettingModel.Instance.autoSmeltPurpleSwith = true;
                        }
                    }
                    // Each of these three switches is on only when its stored value is exactly 1.
                    SystemSettingModel.Instance.musicSwitch = (int)ret.data["setUp"]["music"] == 1;
                    SystemSettingModel.Instance.effectImgSwitch = (int)ret.data["setUp"]["special_effect"] == 1;
                    SystemSettingModel.Instance.effectSwitch = (int)ret.data["setUp"]["sound_effect"] == 1;
                }
                if (ret.data["chatInterval"] != null)
                {
                    MainInterfaceController.Instance.chatInterval = (int)ret.data["chatInterval"];
                }
                if (ret.data["chatLimitLv"] != null)
                {
                    MainInterfaceController.Instance.chatLimitLv = (int)ret.data["chatLimitLv"];
                }
            }, true, false);
        }

        /// <summary>
        /// Each flag in mainNotice is applied only when its key is present, so missing keys keep
        /// the flag's earlier value.
        /// </summary>
        public void SetActivityIcon(JsonData mainNotice)
        {
            if (mainNotice["day_recharge"] != null)
            {
                ActivityController.Instance.day_recharge =
                    (mainNotice["day_recharge"] != null) ? (bool)mainNotice["day_recharge"] : false;
            }
            if (mainNotice["recharge"] != null)
            {
                ActivityController.Instance.recharge =
                    (mainNotice["recharge"] != null) ? (bool)mainNotice["recharge"] : false;
            }
            if (mainNotice["day_consume"] != null)
            {
                ActivityController.Instance.day_consume =
                    (mainNotice["day_consume"] != null) ? (bool)mainNotice["day_consume"] : false;
            }
            if (mainNotice["artifactReward"] != null)
            {
                ActivityController.Instance.artifactReward = (bool)mainNotice["artifactReward"];
            }
            //天问塔层数的值控制
            if (mainNotice["tower"] != null)
            {
                AdventureController.Instance.tower = (bool)mainNotice["tower"];
            }
            //无限BOSS的值控制
            if (mainNotice["unlimitedBoss"] != null)
            {
                AdventureController.Instance.unlimitedBoss = (bool)mainNotice["unlimitedBoss"];
            }
            //场景副本的值控制
            if (mainNotice["senceCopy"] != null)
            {
                AdventureController.Instance.senceCopy = (bool)mainNotice["senceCopy"];
            }

            // The gift icon is hidden only when all four activity flags are false, the user cannot
            // sign, and login_week_status is not 1. For example, everything false but a week
            // status of 1 still shows the icon. The three Adventure flags set above play no part
            // in this decision.
            if (!ActivityController.Instance.day_recharge && !ActivityController.Instance.recharge &&
                !ActivityController.Instance.day_consume && !ActivityController.Instance.artifactReward &&
                !Singleton<UserModel>.Instance.canSign && ActivityController.Instance.login_week_status != 1)
            {
                HUDController.Instance.showGiftIcon = false;
            }
            else
            {
                HUDController.Instance.showGiftIcon = true;
            }
        }

        /// <summary>
        /// Null until the initGame response arrives, and it is also what every predicate receives.
        /// </summary>
        public JsonData InitData { get; private set; }

        /// <summary>
        /// 验证方法，界面打开过后调用，判断是否具有显示权限
        /// </summary>
        /// <param name="name"></param>
        /// <param name="validate"></param>
        public void RegisterValidate(string name, Func<JsonData, bool> validate)
        {
            // A predicate under an existing name is replaced.
            if (_showValidates.ContainsKey(name))
            {
                _showValidates[name] = validate;
            }
            else
            {
                _showValidates.Add(name, validate);
            }

            // The predicate is evaluated at once against the current InitData, which may still be
            // null. The result is pushed to every icon already bound to this name.
            CallNotice(name, validate(InitData));
        }

        /// <summary>
        /// 取消验证
        /// </summary>
        /// <param name="name"></param>
        /// <param name="validate"></param>
        public void UnRegisterValidate(string name, Func<JsonData, bool> validate)
        {
            Func<JsonData, bool> nameValidate;
            if (_showValidates.TryGetValue(name, out nameValidate))
            {
                // Removal happens only when the stored delegate equals the one passed in. An
                // outdated unregister therefore leaves a newer predicate for the same name in
                // place.
                if (nameValidate == validate)
                {
                    _showValidates.Remove(name);
                }
            }
        }

        /// <summary>
        /// 通知类型
        /// </summary>
        /// <param name="tipIcon"></param>
        /// <param name="name"></param>
        public void RegisterNotice( ShowTipsIconItem tipIcon, string name)
        {
            // Binding an icon again moves it to the new name.
            if (_tipIcons.ContainsKey(tipIcon))
            {
                _tipIcons[tipIcon] = name;
            }
            else
            {
                _tipIcons.Add(tipIcon, name);
            }
            Func<JsonData, bool> jsonDataFunc = null;
            _showValidates.TryGetValue(name, out jsonDataFunc);
            // Without a predicate for the name, the icon's state is left as it is until a later
            // RegisterValidate or CallNotice reaches it.
            if (jsonDataFunc != null)
                tipIcon.Notice(jsonDataFunc(InitData));
        }

        /// <summary>
        /// 取消通知
        /// </summary>
        /// <param name="tipIcon"></param>
        public void UnRegisterNotice( ShowTipsIconItem tipIcon)
        {
            // Removes only the binding, and the icon's current display is left unchanged.
            if (_tipIcons.ContainsKey(tipIcon))
            {
                _tipIcons.Remove(tipIcon);
            }
        }

        /// <summary>
        /// 调用提示
        /// </summary>
        /// <param name="name"></param>
        /// <param name="show"></param>
        public void CallNotice(string name, bool show)
        {
            // Scans every binding lazily while calling Notice. Notice must therefore not register
            // or unregister icons, or the dictionary would change during enumeration and the loop
            // would throw.
            foreach (var valueTipIcon in _tipIcons.Where(item => item.Value == name))
            {
                valueTipIcon.Key.Notice(show);
            }
        }

        /// <summary>
        /// 单例
        /// </summary>
        private static readonly ShowIconTipsController mInstance = new ShowIconTipsController();

        /// <summary>
        /// Shared access point, and the same object every time.
        /// </summary>
        public static ShowIconTipsController Instance
        {
            get { return mInstance; }
        }

        // 枚举小红点类型
        public enum ButtonName
        {
            /// <summary>
            /// Values carried in arrays by CanShowIcon and CanHideIcon. Numbering starts at 0 here,
            /// so reordering members changes their underlying integers.
            /// </summary>
            HUD_CombatBtn,
            HUD_FactionBtn,
            HUD_EmailBtn,
            HUD_ActivityBtn,
            HUD_AdventureBtn,
            HUD_AttributeBtn,
            HUD_MartialBtn,
            HUD_PackageBtn,
            HUD_LeaderBoardBtn,
            ComBat_BossBtn,
            Adventure_Top_WorldBossBtn,
            Adventure_WorldBossBtn,
            Activity_Top_SevenLoginBtn,
            Activity_Top_MonthLoginBtn,
            Attri_Mount,
            Attri_Likewise,
            Attri_Eternal,
            Attri_Advance,
            Attri_GodHead,
            Pack_Smelt,
            Pack_String,
            Pack_String_String,
            Pack_String_Advence,
            Society_Sign,
            Activity_DayRecharge,
            Activity_Recharge,
            Activity_DayConsume,
            Activity_ArtifactReward,
            Adventure_Tower,
            Adventure_UnlimitedBoss,
            Adventure_SenceCopy,
            CombatUI_Chat,
        }
    }
}

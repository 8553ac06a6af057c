/*
 * Runs the main in-game HUD. Each HUD button is bound to a handler that opens another controller's
 * screen, sometimes after checking a level unlock or moving a tutorial step forward. The class
 * also plays the level-up follow-up dialogs, runs a scrolling notice ticker and shows or hides the
 * gift, first-recharge and red-bag icons. The ticker state lives in noticeList and
 * showNoticeTimes, which AddNotice, ShowNotice and closeNotice share. The view must be created and
 * bound through CreateView and OnBind before any handler or View member is used, and Show attaches
 * it under the object tagged as the HUD layer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Society;



namespace Galletor.Hunter.Controller.HUD
{
    public class HUDController : MonoViewController<HUDView>
    {
        /// <summary>
        /// Pending ticker texts, where element 0 is the text on screen. AddNotice starts playback
        /// only when this list grows from empty to one entry, so a non-empty list means a playback
        /// loop is already running.
        /// </summary>
        private List<string> noticeList = new List<string>();
        /// <summary>
        /// Finished scroll passes of the current head text. ShowNotice drops a lone notice once
        /// this exceeds 5, so a notice with nothing queued behind it scrolls six times. closeNotice
        /// resets it to 0.
        /// </summary>
        private int showNoticeTimes = 0;
        /// <summary>
        /// Set by CheckToShowGift from the server reply. CheckToGift shows the gift object only
        /// when this flag and its own argument are both true.
        /// </summary>
        public bool showGiftIcon = false;
        /// <summary>
        /// The value 1 keeps the first-recharge button hidden in CheckToFirstRechargeBtn, and any
        /// other value allows it to show.
        /// </summary>
        public int FirstGiftStatue = 0;

        public bool isRedBagTime = false;
        public bool hasRedBagDlgShow = false;

        /// <summary>
        /// Created once at type initialisation and handed out by Instance, so every caller shares
        /// the same controller and its ticker state.
        /// </summary>
        private static readonly HUDController mInstance = new HUDController();

        /// <summary>
        /// HUDViewState is treated as a bit set, and each of the three groups is active exactly
        /// when its bit is present. For example, TopBtns | Bottom hides only the player bar.
        /// </summary>
        public void SetHudState (HUDViewState state)
        {
            View.GO_TopBtns.SetActive(0 != (state & HUDViewState.TopBtns));
            View.GO_PlayerBar.SetActive(0 != (state & HUDViewState.PlayerBar));
            View.GO_Bottom.SetActive(0 != (state & HUDViewState.Bottom));
        }

        private void OnIndexBtn()
        {
            // The combat screen comes from a coroutine, so it is started on M6Main's instance.
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
        }

        private void OnAttributBtn()
        {
            AttributeController.Instance.Show(ArtifactType.Attribute);
        }

        private void OnMartialBtn()
        {
			MartialController.Instance.Show();
            // A NewHand value from 1 to 22 counts as the tutorial running, and the click is
            // reported to NewHandsController so the tutorial can react. ShowLvUpEffect treats any
            // non-zero NewHand the same way.
            if (Singleton<UserModel>.Instance.NewHand > 0 && Singleton<UserModel>.Instance.NewHand < 23)
            {
                NewHandsController.Instance.ClickBG(string.Empty); 
            }
        }

        private void OnPackageBtn()
        {
            // The package screen opens 0.4 seconds after the click. The tutorial is notified
            // inside the same delayed callback, after Show, and with the "package" key instead of
            // an empty string.
            M6Main.Instance.DelayExecute(0.4f, () =>
            {
                PackageController.Instance.Show();
                if (Singleton<UserModel>.Instance.NewHand > 0 && Singleton<UserModel>.Instance.NewHand < 23)
                {
                    NewHandsController.Instance.ClickBG("package"); 
                }
            });
        }

        private void OnCombatBtn()
        {
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            if (Singleton<UserModel>.Instance.NewHand > 0 && Singleton<UserModel>.Instance.NewHand < 23)
            {
                NewHandsController.Instance.ClickBG(string.Empty); 
            }
        }

        private void OnFriendsBtn()
        {
            SocialController.Instance.Init(SocialController.SocialType.Friend , WorshipType.lv);
        }

        private void OnLeaderboardBtn()
        {
            var user = Singleton<UserModel>.Instance;
            var staticData = Singleton<StaticHttpData>.Instance;
            // The button is gated on the configured unlock level for the leaderboard module. Below
            // that level only a confirm dialog naming the required level appears.
            if (user.Level < staticData.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog("天榜功能Lv" + staticData.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv + "开启！",null,null);
            }
            else
            {
                LeaderboardController.Instance.Show(LeaderboardType.Challenge);
                // While arena_guide is set, the highlight image on the HUD button is hidden once
                // the board opens. This handler does not clear the flag.
                if (LeaderboardController.Instance.arena_guide)
                {
                    View.Btn_Leaderboard.GetComponent<HUDclick>().HideAlfaImage();
                }
            }
        }

        private void OnShopBtn()
        {
            ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal);
        }
        private void OnEmailBtn()
        {
            MailController.Instance.Show();
        }

        private void OnActivityBtn()
        {
            ActivityController.Instance.Show();
        }

        private void OnSocietyBtn()
        {
            // Init runs on every click. The guide flag is only cleared, and the highlight only
            // hidden, inside the server response callback for User.updateGuide.
            SocietyController.Instance.Init();
            if (SocietyController.Instance.sociaty_guide)
            {
                WWWForm f = new WWWForm();
                f.AddField("type", "sociaty_guide");
                HTTP.JsonAct("?act=User.updateGuide", f, delegate(GameResponse ret)
                {
                    View.Btn_Society.GetComponent<HUDclick>().HideAlfaImage();
                    SocietyController.Instance.sociaty_guide = false;               
                });
            }
        }

        private void OnAdventureBtn()
        {
            StaticHttpData st = Singleton<StaticHttpData>.Instance;
            UserModel user = Singleton<UserModel>.Instance;

            // The button opens as soon as any one of six modules is unlocked, because the gate is
            // the lowest of their unlock levels. For example, unlock levels 20, 15, 30, 25, 40 and
            // 35 give a gate of 15.
            int level = Math.Min(Math.Min(Math.Min(Math.Min(Math.Min(
                st.GetUnlockSystem(ModuleEnum.Tower).unlock_lv,
                st.GetUnlockSystem(ModuleEnum.Questions).unlock_lv),
                st.GetUnlockSystem(ModuleEnum.Endless).unlock_lv),
                st.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv),
                st.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv),
                st.GetUnlockSystem(ModuleEnum.Abattoir).unlock_lv);

            if (user.Level < level)
            {
                DialogSystem.Instance.ShowConfirmDialog ("幻境功能Lv" + level + "开启！",null,null);
            }
            else
            {
                // The screen always opens on the Questions tab, whichever module caused the
                // unlock.
                AdventureController.Instance.Show(ModuleEnum.Questions);
                // Same pattern as the society guide: the server is told, and the highlight is
                // hidden and the flag cleared only when the reply arrives.
                if (AdventureController.Instance.huanjing_guide)
                {
                    WWWForm f = new WWWForm();
                    f.AddField("type", "huanjing_guide");
                    HTTP.JsonAct("?act=User.updateGuide", f, delegate(GameResponse ret)
                    {
                        View.Btn_Adventure.GetComponent<HUDclick>().HideAlfaImage();
                        AdventureController.Instance.huanjing_guide = false;               
                    });
                }
            }
        }


        private void OnRechargeBtn()
        {
            RechargeController.Instance.Init();
        }

        private void OnHeadBtn()
        {
            DialogSystem.Instance.ShowVipDialog();
        }

        private void OnRedBagButton()
        {
            DialogSystem.Instance.ShowRedBagDialog();
        }

        #region View Method

        public override void Show()
        {
            base.Show();

            // The view is reparented under the object tagged LayerTagNames.HUDLayer, so that
            // object must exist when Show runs.
            GameObject o = GameObject.FindWithTag(LayerTagNames.HUDLayer);
            DisplayUtils.SetParentTo(View.CachedTransform, o.transform);

            (View.CachedTransform as RectTransform).sizeDelta = new Vector2(0f, 0f);
        }

        /// <summary>
        /// Builds the view through MonoView, names it after the HUD layer tag and gives it a
        /// back-reference to this controller.
        /// </summary>
        protected override HUDView CreateView()
        {
            MonoView.CreateViewRequest<HUDView> request = MonoView.Create<HUDView>();
            request.View.name = LayerTagNames.HUDLayer;

            request.View.Controller = this;
            return request.View;
        }

        /// <summary>
        /// Wires every HUD button to its handler. Both recharge buttons share OnRechargeBtn, and
        /// the first-recharge button calls DialogSystem directly.
        /// </summary>
        protected override void OnBind(HUDView view)
        {
            base.OnBind(view);
            view.Btn_Friends.onClick.AddListener(OnFriendsBtn);
            view.Btn_Society.onClick.AddListener (OnSocietyBtn);
            view.Btn_Email.onClick.AddListener(OnEmailBtn);
            view.Btn_Activity.onClick.AddListener(OnActivityBtn);
            view.Btn_Adventure.onClick.AddListener(OnAdventureBtn);
            view.Btn_Recharge.onClick.AddListener(OnRechargeBtn);
            view.Btn_Recharge2.onClick.AddListener(OnRechargeBtn);
            view.Btn_Index.onClick.AddListener(OnIndexBtn);
            view.Btn_Attribut.onClick.AddListener(OnAttributBtn);
            view.Btn_Martial.onClick.AddListener(OnMartialBtn);
            view.Btn_Package.onClick.AddListener(OnPackageBtn);
            view.Btn_Leaderboard.onClick.AddListener(OnLeaderboardBtn);
            view.Btn_Store.onClick.AddListener(OnShopBtn);
            view.Btn_Head.onClick.AddListener(OnHeadBtn);
            view.FirstRechargeBtn.onClick.AddListener(DialogSystem.Instance.ShowFirstRechargeDialog);
            view.RedBagButton.onClick.AddListener(OnRedBagButton);
        }

        /// <summary>
        /// Plays the level-up sound, refreshes the buttons, then runs the follow-up work only after
        /// the level-up effect ends. Nothing follows while the tutorial is active (NewHand
        /// non-zero).
        /// </summary>
        public void ShowLvUpEffect(int lvBefore, int level)
        {
            AudioManager.Instance.PlayLevelUp();
            View.SetHudBtn();
            View.ShowLevelUpEffect(delegate
            {
                if (Singleton<UserModel>.Instance.NewHand != 0)
                {
                    return;
                }
                Queue<UnlockSystemVO> queue = new Queue<UnlockSystemVO>();
                // This is the first multiple of 5 strictly above lvBefore. For example, lvBefore 7
                // gives 7 + (5 - 2) = 10, and lvBefore 10 gives 15.
                int start = lvBefore + (5 - lvBefore % 5);
                PackageInfoVO propsItem = null;
                // Checks item ids 100 to 105 in order and keeps the first owned item whose
                // required level is at most the new level. An owned item that needs a higher level
                // is set back to null so the search goes on.
                for (int i = 100; i < 106; ++i)
                {
                    propsItem = Singleton<PackageModel>.Instance.GetItemByItemId(i);
                    if (null != propsItem)
                    {
                        if (propsItem.ItemVO.level <= level)
                        {
                            break;
                        }
                        propsItem = null;
                    }
                }
                // If no multiple of 5 lies in (lvBefore, level], only the item dialog can appear.
                // The module and skill announcements also come only when such a level is crossed.
                // For example, going from 11 to 13 gives start 15, which is above 13, so nothing
                // is announced.
                if (start > level)
                {
                    if (null != propsItem)
                    {
                        UseItemDialog(propsItem);
                    }
                    return;
                }
                // Skill ids that StaticHttpData cannot resolve are filtered out before the search.
                SkillVO[] skills = Singleton<UserModel>.Instance.Skills.Select(skillId => Singleton<StaticHttpData>.Instance.GetSkill(skillId)).Where(skill => skill != null).ToArray();
                SkillVO unlockSkill = null;
                // Takes the first skill whose unlock level falls in (lvBefore, level], so at most
                // one skill is announced even when several unlock together.
                for (int i = 0; i < skills.Length; ++i)
                {
                    if (skills[i].unlock <= level && skills[i].unlock > lvBefore)
                    {
                        unlockSkill = skills[i];
                        break;
                    }
                }
                // Steps through each crossed multiple of 5 and queues every module whose unlock
                // level equals it, in the fixed order of the checks below. A module whose unlock
                // level is not a multiple of 5 is never queued. For example, going from 8 to 16
                // checks levels 10 and 15.
                for (int i = start; i <= level; i += 5)
                {
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Faction).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Faction));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Leaderboard));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Meridian));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mosaic));
                    }
                    if (i == Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Reforge).unlock_lv)
                    {
                        queue.Enqueue(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Reforge));
                    }
                }

                // The dialogs show the new level rounded down to a multiple of 5, so 23 shows as
                // 20. The skill dialog appears only after the last module dialog has been closed.
                ShowLvDialog(queue, level - (level % 5), delegate
                {
                    if (unlockSkill != null)
                    {
                        DialogSystem.Instance.ShowLVSkillDilog(level - (level % 5), unlockSkill);
                    }
                });

                // The item dialog is opened right after the module chain starts, not after it
                // finishes.
                if (null != propsItem)
                {
                    UseItemDialog(propsItem);
                }
            });
        }

        private void UseItemDialog(PackageInfoVO item)
        {
            PropsController.PropsButton pb = PropsController.PropsButton.useItem;
            // Only a click on the object named "use_btn" uses the item, and any other click in the
            // tips dialog does nothing here.
            DialogSystem.Instance.ShowItemTipsDialog(item, delegate(GameObject click)
            {
                if (click.name == "use_btn")
                {
                    PackageController.Instance.useItem(item);
                }
            }, pb);
        }

        /// <summary>
        /// Shows the queued unlock dialogs one at a time. Each dialog's close callback recurses to
        /// show the next, and the callback runs once the queue is empty, which can be immediately.
        /// The queue is consumed as it goes.
        /// </summary>
        private void ShowLvDialog(Queue<UnlockSystemVO> queue, int level, Action callback)
        {
            if (queue.Count == 0)
            {
                callback();
                return;
            }

            UnlockSystemVO data = queue.Dequeue();
            DialogSystem.Instance.ShowLVUpDilog(level, data, delegate
            {
                ShowLvDialog(queue, level, callback);
            });
        }

        /// <summary>
        /// <param name="text">战斗获取物品文字</param>
        /// </summary>
        public void ShowCombatGetText(string text)
        {
            // Text that arrives while the combat UI is showing is dropped, not held back for
            // later.
            if (CombatUIController.Instance.IsShowingCombat)
            {
                return;
            }
            View.ShowBattleGet(text);
        }


        /// <summary>
        /// 设置跑马灯数据
        /// </summary>
        /// <param name="jsonTest">Json test.</param>
        public void SetNotice(string jsonTest)
        {
            // Builds the ticker line from the JSON. A missing UName drops the message, while
            // SocietyName is optional and Content is always read. For example, UName "A",
            // SocietyName "B" and Content "hi" give "A<color=#E30BFD>【B】</color>:hi".
            JsonData temp = JsonParse.decode(jsonTest);
            string noticeText = string.Empty;
            if (temp["UName"] != null)
            {
                noticeText += temp["UName"].GetType<string>();
            } else {
                return;
            }
            // 角色名称
            // 帮派
            if (temp["SocietyName"] != null)
            {
                noticeText += string.Format("<color=#E30BFD>【{0}】</color>", temp["SocietyName"].GetType<string>());
            }

            noticeText = noticeText + ":" + temp["Content"].GetType<string>();

            AddNotice(noticeText);
        }

        /// <summary>
        /// 添加文本进列表、展示跑马灯
        /// </summary>
        /// <param name="noticeText">Notice text.</param>
        public void AddNotice(string noticeText)
        {
            noticeList.Add(noticeText);

            // Playback starts only for the first entry. Later entries wait until the running loop
            // reaches them.
            if (noticeList.Count == 1)
            {
                ShowNotice(noticeText);
            }
        }

        /// <summary>
        /// 播放跑马灯
        /// </summary>
        private void ShowNotice(string noticeText)
        {
            // Reached only after a lone notice has finished six passes. It is removed and the loop
            // stops until AddNotice is called again.
            if (showNoticeTimes > 5)
            {
                noticeList.RemoveAt(0);
                closeNotice();
                return;
            }
            View.NoticeText.text = noticeText;
            // The society name text is hidden while the ticker runs, and closeNotice shows it
            // again only once the list is empty.
            View.Txt_SocietyName.gameObject.SetActive(false);
            // 设置初始位置
            View.NoticeText.transform.localPosition = new Vector3(View.NoticeText.preferredWidth * 0.5f, 0f);
            // 移动 1 
            Vector3 pos1 = new Vector3(View.NoticeText.preferredWidth * 0.5f - 250f, 0f);
            // 移动 2 
            Vector3 pos2 = new Vector3(-(View.NoticeText.preferredWidth * 1.5f), 0f);
            // With text width w, the text starts at x = w/2 and slides 250 left in 0.5 seconds.
            // After a 2-second pause it leaves for x = -1.5w in 0.5 seconds. For example, w = 800
            // gives 400, then 150, then -1200.
            View.NoticeText.transform.DOLocalMove(pos1, 0.5f)
                .OnComplete(delegate()
                {
                    // 内容宽度大于500播放完头补充
                    if (View.NoticeText.preferredWidth > 500)
                    {
                        Vector3 tempPos = new Vector3(250f - View.NoticeText.preferredWidth * 0.5f, 0f);
                        View.NoticeText.transform.DOLocalMove(tempPos, 2f);
                    }

                    View.NoticeText.transform.DOLocalMove(pos2, 0.5f).SetDelay(2f)
                        .OnComplete(delegate()
                        {
                            // After each pass the head is dropped if another notice waits, and
                            // that also resets the pass counter. Otherwise the same text plays
                            // again, and the next call counts it toward the six-pass limit.
                            showNoticeTimes++;
                            if (noticeList.Count > 1)
                            {
                                noticeList.RemoveAt(0);
                                closeNotice();
                            }
                            ShowNotice(noticeList[0]);

                        });

                });
        }

        /// <summary>
        /// 关闭跑马灯
        /// </summary>
        private void closeNotice()
        {
            // Resets the pass counter and blanks the ticker text. noticeList is left for the
            // caller to trim.
            showNoticeTimes = 0;
            View.NoticeText.text = string.Empty;
            if (noticeList.Count < 1)
            {
                View.Txt_SocietyName.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 启动检测是否显示 礼包
        /// </summary>
        public void CheckToGift(bool show)
        {
            // The icon shows only when the caller allows it and the last server check found
            // something to claim. For example, CheckToGift(true) after a reply with nothing listed
            // keeps it hidden.
            if (show && showGiftIcon)
            {
                View.GO_Gift.gameObject.SetActive(true);
            }
            else
            {
                View.GO_Gift.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 请求 礼包显示检测 开启返回状态
        /// </summary>
        public void CheckToShowGift()
        {
            // Asks the server which gifts are waiting and checks the lists in a fixed order, where
            // the first non-empty one decides. LOGIN_GIFT_31 sets showGiftIcon without calling
            // CheckToGift, so the icon's current visibility stays as it is until CheckToGift(true)
            // runs later.
            HTTP.JsonAct("?act=User.quickGift", null, delegate(GameResponse ret)
            {
                // 如果领取标示且未领取成功的标示
                int[] logingift7 = ret.data["LOGIN_GIFT_7"].GetType<int[]>();
                if (logingift7 != null && logingift7.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    return;
                }

                // 还有没领的礼包 显示小蛇圈 不显示礼包
                int[] logingift31 = ret.data["LOGIN_GIFT_31"].GetType<int[]>();
                if (logingift31 != null && logingift31.Length > 0)
                {
                    showGiftIcon = true;
                    return;
                }

                // 直购神器皮肤未领取
                int[] artifactReward = ret.data["ArtifactReward"].GetType<int[]>();
                if (artifactReward != null && artifactReward.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    return;
                }
                // 充值礼包
                JsonData[] recharge = ret.data["Recharge"].GetType<JsonData[]>();
                if (recharge != null && recharge.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    return;
                }
                // All four lists are missing or empty, so the flag is cleared and the icon hidden.
                showGiftIcon = false;
                CheckToGift(false);
                return;
            }, true);
        }

        /// <summary>
        /// 首充按钮是否出现
        /// </summary>
        public void CheckToFirstRechargeBtn(bool show)
        {
            // The button shows only when the caller allows it and FirstGiftStatue is not 1.
            if (show && FirstGiftStatue != 1)
            {
                View.FirstRechargeBtn.gameObject.SetActive(true);
            }
            else
            {
                View.FirstRechargeBtn.gameObject.SetActive(false);
            }
        }

        // 红包活动显示
        public void ShowRedBagIcon(bool show)
        {
            View.RedBagButton.gameObject.SetActive(show);
        }

        #endregion

        /// <summary>
        /// Disposes the view if one is alive. With no live view the call does nothing.
        /// </summary>
        public void Clear()
        {
            if (IsViewAlive)
            {
                View.Dispose();
            }
        }

        public static HUDController Instance
        {
            get
            {
                return mInstance;
            }
        }
    }
}

/*
 * Draws the main heads-up display and keeps it in step with the player: name, society, level,
 * gold, diamonds, portrait, VIP badge and experience bar are redrawn from the shared UserModel
 * whenever it raises userVOChanged. The view subscribes in OnShow after an initial redraw, and
 * unsubscribes in OnHide. SetHudBtn greys out or re-enables the adventure and leaderboard buttons
 * by level, and can start a HUDclick flashing highlight on them. Awake swaps the label sprites on
 * the buttons for ones resolved through ResourceManager. Other code can call ShowLevelUpEffect and
 * ShowBattleGet to spawn short-lived effects parented under this view.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using System;
using UnityEngine.Events;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.HUD
{
	[RequirePrefab("GUI/HUD/HUDView")]
    public class HUDView : MonoView
    {
        /// <summary>
        /// Buttons and panels are wired on the prefab. Within this class, only Btn_Adventure and
        /// Btn_Leaderboard are read, in SetHudBtn.
        /// </summary>
        public Button Btn_Index;
        public Button Btn_Friends;
        public Button Btn_Attribut;
        public Button Btn_Martial;
        public Button Btn_Package;
        public Button Btn_Leaderboard;
        public Button Btn_Store;
        public Button Btn_Email;
        public Button Btn_Activity;
        public Button Btn_Adventure;
        public Button Btn_Society;
        /// <summary>
        /// 充值按钮
        /// </summary>
        public Button Btn_Recharge;
        /// <summary>
        /// 另一个充值按钮
        /// </summary>
        public Button Btn_Recharge2;
        /// <summary>
        /// 头像按钮
        /// </summary>
        public Button Btn_Head;
        /// <summary>
        /// 顶部按钮组
        /// </summary>
        public GameObject GO_TopBtns;
        /// <summary>
        /// 玩家信息栏
        /// </summary>
        public GameObject GO_PlayerBar;
        public GameObject GO_Bottom;
        public GiftWaveView GO_Gift;
        /// <summary>
        /// 首冲按钮
        /// </summary>
        public Button FirstRechargeBtn;
        public Button RedBagButton;

        public Text Txt_PlayerName;
        public Text Txt_SocietyName;
        public Text Txt_Level;
        public Text Txt_Coin;
        public Text Txt_Diamond;
        public Image HeadIcon;
        public Slider Slider_Exp;
        public Text Txt_ExpProgress;
        public ImgStrView ISV_Vip;
        public Image Img_HeadIcon;
        public Text NoticeText;

        /// <summary>
        /// The last nonzero max experience passed to SetExpProgress. A change in it is how a
        /// level-up is detected. It starts at 0, so the first nonzero max always takes the
        /// fill-then-reset path.
        /// </summary>
        private double _maxExp;

        readonly UserModel _userModel = Singleton<UserModel>.Instance;


        protected override void OnShow()
        {
            // The first redraw runs before subscribing, so the HUD is correct even if the model
            // never changes while shown.
            base.OnShow();

            updateUserInfo();
            SetHudBtn();
            // Pairs with the removal in OnHide. Without it, each show would add another handler
            // and redraw several times per change.
            _userModel.userVOChanged += updateUserInfo;
        }

        protected override void OnHide()
        {
            base.OnHide();
            // Stops the hidden view from reacting to model changes.
            _userModel.userVOChanged -= updateUserInfo;
        }

        /// <summary>
        /// Called both directly and as the userVOChanged handler, so it must redraw everything from
        /// the model each time.
        /// </summary>
        private void updateUserInfo()
        {
            // An empty society name falls back to the localized text from the HUDView table.
            // Otherwise the name is wrapped in the full-width brackets.
            Txt_SocietyName.text = _userModel.SocietyName == string.Empty ? Singleton<LanguageSystem>.Instance.getReplaceTxt("HUDView", "SocietyName", _userModel.SocietyName) : "【" + _userModel.SocietyName + "】";
            Txt_PlayerName.text = _userModel.UserName;
            Txt_Level.text = string.Format("Lv{0}", _userModel.Level);
            Txt_Coin.text = _userModel.Gold.ToString();
            Txt_Diamond.text = _userModel.Diamond.ToString();

            string Path = string.Empty;
            // Picks the portrait by sex. Any value outside the three known ones falls back to the
            // male icon.
            switch (Singleton<UserModel>.Instance.Sex)
            {
                case (int)SocietyConfig.Sex.MAN:
                    Path = "icon/man_74";
                    break;
                case (int)SocietyConfig.Sex.WOMAN:
                    Path = "icon/woman_74";
                    break;
                case (int)SocietyConfig.Sex.BARBARIAN:
                    Path = "icon/barbarian_74";
                    break;
                default:
                    Path = "icon/man_74";
                    break;
            }
            HeadIcon.overrideSprite = Resources.Load(Path, typeof(Sprite)) as Sprite;
            // A VIP level of 0 still loads the sprite named "1". For example, level 3 loads
            // "icon/headIcon/3".
            var vip = Singleton<UserModel>.Instance.Viplv == 0 ? "1" : Singleton<UserModel>.Instance.Viplv.ToString();
            Img_HeadIcon.overrideSprite = Resources.Load<Sprite>("icon/headIcon/" + vip);

            SetExpProgress(_userModel.Exp, _userModel.MaxExp);
            ISV_Vip.SetValue(_userModel.Viplv.ToString(), ImgStrView.PivotType.Left);
        }

        /// <summary>
        /// Shows current/max on the slider and as a percentage with two decimals. For example,
        /// current 50 and max 200 gives a target of 0.25 and the text "25.00%".
        /// </summary>
        public void SetExpProgress(double current, double max)
        {
            string tips = string.Empty;
            // Guards the division below. A zero max resets the bar and returns early, leaving
            // _maxExp unchanged.
            if(max == 0)
            {
                Slider_Exp.value = 0;
                tips = "0%";
                Txt_ExpProgress.text = tips;
                return;
            }
            // Same max as last time: the bar tweens directly to the new ratio over 1 second.
            if (_maxExp == max)
            {
                Slider_Exp.DOValue((float)(current / max), 1)
                    .OnUpdate(
                    () =>
                    {
                    }
                );
            }
            else
            {
                // New max, such as after a level-up: the bar first fills to 1 in 0.3 s, snaps to
                // 0, then rises to the new ratio in 0.7 s. The total time matches the 1 s of the
                // direct path.
                _maxExp = max;
                Slider_Exp.DOValue(1, 0.3f)
                    .OnComplete(() =>
                    {
                        Slider_Exp.value = 0;
                        Slider_Exp.DOValue((float)(current / max), 0.7f)
                            .OnUpdate(() =>
                            {
                            }
                        );
                    }

                );
            }
            // The text is set at once, while the slider is still animating toward the same value.
            tips = string.Format("{0:f2}%", current / max * 100);
            Txt_ExpProgress.text = tips;
        }

        /// <summary>
        /// 升级特效
        /// </summary>
        /// <param name="callback"></param>
        public void ShowLevelUpEffect(Action callback)
        {
            // Spawns the level-up particle prefab under the HUD with its local transform reset, so
            // it appears at the HUD's origin.
            UnityEngine.Object effect = Resources.Load("VFX/u_lvup");
            GameObject go = Instantiate(effect) as GameObject;

            go.transform.SetParent(this.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            // The prefab's ParticleSystem duration decides how long the object lives. The callback
            // is optional and runs only after the object is destroyed.
            float duration = go.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(duration, () =>
                {
                    Destroy(go);
                    if (callback != null)
                    {
                        callback();
                    }
                }
            );
        }

        /// <summary>
        /// 战斗获得提示
        /// </summary>
        public void ShowBattleGet(string text)
        {
            // A floating text appears at (-30, -10) and rises 50 units to (-30, 40) over 0.7 s. It
            // then waits 0.5 s, fades out over 0.5 s, and is destroyed, about 1.7 s in total.
            UnityEngine.Object showTextPrefab = Resources.Load("GUI/HUD/HUDShowText");
            GameObject go = Instantiate(showTextPrefab) as GameObject;

            go.transform.SetParent(this.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(-30, -10);
            go.transform.localEulerAngles = Vector3.zero;
            Text goText = go.GetComponent<Text>();
            goText.text = text;
            go.transform.DOLocalMove(new Vector3(-30, 40), 0.7f)
                .OnComplete(() =>
                    {
                        goText.DOFade(0, 0.5f).SetDelay(0.5f)
                            .OnComplete(() =>
                            {
                                Destroy(go);
                            }
                        );
                    }
            );
        }
        /// <summary>
        /// 设置HuD按钮是否锁定及显示动画
        /// </summary>
        public void SetHudBtn()
        {
            // Runs on every OnShow, so lock state follows the current level each time the HUD
            // appears.
            int userlevel = Singleton<UserModel>.Instance.Level;
            //HUD功能开启，包括神秘副本、挑战竞技场
            //秘境小于等级则显示灰变
            var minUnlockLevel = Math.Min(Math.Min(Math.Min(Math.Min(Math.Min(Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv,
                Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Questions).unlock_lv),
                Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv),
                Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv),
                Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv),
                Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Abattoir).unlock_lv);
            if (userlevel < minUnlockLevel)
            {
                // Locked: every Image under the button, including its own, gets the grey material,
                // loaded from Resources.
                Image[] images = Btn_Adventure.GetComponentsInChildren<Image>();
                var material = Resources.Load<Material>("Materials/Grey Material");
                foreach (var item in images)
                {
                    item.material = material;
                }
                Btn_Adventure.GetComponent<Image>().material = material;
            }
            else
            {
                // Unlocked: if the adventure guide flag is set, a looping flash starts on the
                // child "AlfaImage", which must exist under the button.
                if (AdventureController.Instance.huanjing_guide)
                {
                    Btn_Adventure.GetComponent<HUDclick>().ShowAlfaImage(Btn_Adventure.transform.FindChild("AlfaImage").GetComponent<Image>());
                }
                Image[] images = Btn_Adventure.GetComponentsInChildren<Image>();
                foreach (var item in images)
                {
                    // A null material returns each Image to the default UI material, undoing the
                    // grey.
                    item.material = null;
                }
                Btn_Adventure.GetComponent<Image>().material = null;
            }
            // The leaderboard follows the same pattern, but is gated by the Leaderboard module's
            // unlock level alone.
            if (userlevel < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
            {
                Image[] images = Btn_Leaderboard.GetComponentsInChildren<Image>();
                var material = Resources.Load<Material>("Materials/Grey Material");
                foreach (var item in images)
                {
                    item.material = material;
                }
                Btn_Leaderboard.GetComponent<Image>().material = material;
            }
            else
            {
                if (LeaderboardController.Instance.arena_guide)
                {
                    Btn_Leaderboard.GetComponent<HUDclick>().ShowAlfaImage(Btn_Leaderboard.transform.FindChild("AlfaImage").GetComponent<Image>());
                }
                Image[] images = Btn_Leaderboard.GetComponentsInChildren<Image>();
                foreach (var item in images)
                {
                    item.material = null;
                }
                Btn_Leaderboard.GetComponent<Image>().material = null;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Starts the bar empty, so the first SetExpProgress animates up from zero.
            Slider_Exp.value = 0;

            // Each label sprite is resolved through ResourceManager.GetPath and assigned by a
            // hard-coded child path. Renaming a child in the prefab makes Find return null and
            // throws here.
            string path = ResourceManager.GetPath(false, true, "HUD/icon_shouchong");
            CachedTransform.Find("GiftPanel/RechargeGiftIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi_shejiao");
            CachedTransform.Find("HUDTopBtns/TopGrid/FriendsBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-chongzhi");
            CachedTransform.Find("HUDTopBtns/TopGrid/RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-bangpai");
            CachedTransform.Find("HUDTopBtns/TopGrid/FactionBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-huanjing");
            CachedTransform.Find("HUDTopBtns/TopGrid/AdventureBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-huodong");
            CachedTransform.Find("HUDTopBtns/TopGrid/ActivityBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-youjian");
            CachedTransform.Find("HUDTopBtns/TopGrid/EmailBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-wuxue");
            CachedTransform.Find("Bottom/MartialBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-shouye");
            CachedTransform.Find("Bottom/IndexBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-baoguo");
            CachedTransform.Find("Bottom/PakageBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-shangcheng");
            CachedTransform.Find("Bottom/StoreBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-tianbang");
            CachedTransform.Find("Bottom/LeaderboardBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-shuxing");
            CachedTransform.Find("Bottom/AttributBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

    }
}

/*
 * Runs the martial screen: it fetches skill-point settings from the server, works out how many
 * points have recovered since the server's recovery time, and shows one of three tab panels under
 * "bottom". The static instance is built when the type is first used, and its constructor sends a
 * Skill.main request. The response stores the point cap and the recovery interval, and registers
 * ValidateShowSkill as the red-dot rule for the HUD martial button. Show repeats the request, then
 * calls SetPoint and opens the MartialDetail tab. MartialItem draws one skill slot, chooses a
 * click action from its state, and runs a blinking "new" badge. A single particle effect at a time
 * is tracked, and any tab or slot click destroys it first.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Martial;

namespace Galletor.Hunter.Controller.Martial
{
    /// <summary>
    /// 武学控制器
    /// </summary>
    public class MartialController : BasicSceneController<MartialView>
    {
        //武学点
		public MartialController(){
			HTTP.json (Framework.Config.Config.HTTPROOT + "?act=Skill.main", null, (GameResponse ret2) => {
            skill_point = Singleton<UserModel>.Instance.SkillPoint;
            skill_point_ct = Singleton<UserModel>.Instance.SkillPoint_ct;
            // ToJson on a numeric JsonData gives its text form, which int.Parse reads; a missing
            // key or a value that is not a number throws inside the callback.
            skill_max_points = int.Parse(ret2.data["skill_max_points"].ToJson());
            skill_point_recover_time = int.Parse(ret2.data["skill_point_recover_time"].ToJson());
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowSkill);

        },true,false);
		}
        /// <summary>
        /// Copied from UserModel and then advanced by SetPoint for the points recovered while time
        /// passed.
        /// </summary>
        public int skill_point;//当前武学点
        /// <summary>
        /// 剩余武学点恢复时间（单位是秒）（服务器发来的原始数据）
        /// </summary>
        public int skill_point_ct;//当前武学点恢复时间(服务器以秒为单位)
        private int skill_max_points;//武学点上限
        private int skill_point_recover_time;//武学点恢复间隔秒数
        public Timer _Timer;
        /// <summary>
        /// The tab button whose "Choose" child is lit; each tab handler turns that child off before
        /// it marks the new button.
        /// </summary>
        private Button choose;
        /// <summary>
        /// 技能品质的配色表
        /// </summary>
        public static Color[] skillQuality = new[]
            {Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f),};

        /// <summary>
        /// Initialised with the type, so the constructor's request is sent on first access to
        /// MartialController.
        /// </summary>
        private static readonly MartialController mInstance = new MartialController();

        public static MartialController Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// The panel only opens in the asynchronous callback, while the button greying below runs
        /// at once on the already bound View.
        /// </summary>
        public override void Show()
        {
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Skill.main", null, (GameResponse ret2) =>
            {
                skill_max_points = int.Parse(ret2.data["skill_max_points"].ToJson());
                skill_point_recover_time = int.Parse(ret2.data["skill_point_recover_time"].ToJson());
                skill_point = Singleton<UserModel>.Instance.SkillPoint;//当前武学点
                skill_point_ct = Singleton<UserModel>.Instance.SkillPoint_ct;//当前武学点恢复时间
                SetPoint();
                creatMartialView();
            }, true, false);
            // Uses the same level check that RegulatingBtn uses to refuse entry, so the grey look
            // matches the lock; setting the material to null brings back the default UI material
            // once the level is reached.
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
            {
                Material GrayScale = Resources.Load<Material>("Materials/Grey Material");
                View.RegulatingBtn.GetComponent<Image>().material = GrayScale;
                View.RegulatingBtn.transform.FindChild("icon").GetComponent<Image>().material = GrayScale;
                View.RegulatingBtn.transform.FindChild("name").GetComponent<Image>().material = GrayScale;
            }
            else
            {
                View.RegulatingBtn.GetComponent<Image>().material = null;
                View.RegulatingBtn.transform.FindChild("icon").GetComponent<Image>().material = null;
                View.RegulatingBtn.transform.FindChild("name").GetComponent<Image>().material = null;
            }
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv)
            {
                Material GrayScale = Resources.Load<Material>("Materials/Grey Material");
                View.UnderstandBtn.GetComponent<Image>().material = GrayScale;
                View.UnderstandBtn.transform.FindChild("icon").GetComponent<Image>().material = GrayScale;
                View.UnderstandBtn.transform.FindChild("name").GetComponent<Image>().material = GrayScale;
            }
            else
            {
                View.UnderstandBtn.GetComponent<Image>().material = null;
                View.UnderstandBtn.transform.FindChild("icon").GetComponent<Image>().material = null;
                View.UnderstandBtn.transform.FindChild("name").GetComponent<Image>().material = null;
            }
        }

        private void creatMartialView()
        {
            View.Show();
            // The HUD flags are OR-combined, so the player bar and the bottom bar both stay
            // visible.
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar| HUDViewState.Bottom);
            MartialSuccess();
        }

        /// <summary>
        /// 重新计算武学点恢复（根据最新时间）
        /// </summary>
        private void SetPoint()
        {
            // Worked example with an interval of 300: if the recovery time passed 700 s ago, i =
            // -700, n = 700/300 = 2 points, and the new countdown is 300 - 700%300 = 200 s. At
            // exactly -600 the countdown becomes 300.
            int i = skill_point_ct - TimeManager.NowServer;
            if (i < 0)
            {
                int n = (Math.Abs(i)/skill_point_recover_time);
                // At the cap the countdown is set to 0, and ValidateShowSkill then schedules no
                // alarm because it only does so while the countdown is above 0.
                if (skill_point + n > skill_max_points)
                {
                    skill_point = skill_max_points;
                    skill_point_ct = 0;
                }
                else
                {
                    skill_point = skill_point + n;
                    skill_point_ct = skill_point_recover_time - Math.Abs(i) % skill_point_recover_time;
                }

            }
            else
            {
                // Recovery is not yet due, so the countdown is the remaining seconds; i == 0 also
                // ends up here as 0.
                skill_point_ct = i;
            }
        }
        /// <summary>
        /// 进入武学界面
        /// </summary>
        private void MartialSuccess()
        {
            // The three panels under "bottom" are shown one at a time: this one is switched on and
            // the other two are switched off.
            MartialDetail martialDetail = View.transform.FindChild("bottom/MartialDetail").GetComponent<MartialDetail>();
            martialDetail.gameObject.SetActive(true);
            View.transform.FindChild("bottom/RegulatingDetail").gameObject.SetActive(false);
            View.transform.FindChild("bottom/GodBody").gameObject.SetActive(false);
            
            // choose is null on the first open, before any tab has been marked.
            if (choose != null)
            {
                choose.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            choose = View.martialBtn;
            choose.transform.FindChild("Choose").gameObject.SetActive(true);
            martialDetail.ShowMartial(View.transform.FindChild("bottom"));
            // The panel gets the current points, the seconds left, the cap and the interval
            // together with the ones SetPoint computed, so its countdown starts from the
            // recomputed state.
            martialDetail.SetSkillPoint(skill_point, skill_point_ct, skill_max_points, skill_point_recover_time);
            martialDetail.SetSkill();
        }

        protected override void OnBind(MartialView view)
        {
            base.OnBind(view);
            // Each handler is assigned with "=" on the listener, which replaces the delegate set
            // earlier instead of adding another one.
            EventTriggerListener.Get(view.martialBtn.gameObject).onClick = OnMartialBtn;
            EventTriggerListener.Get(view.RegulatingBtn.gameObject).onClick = RegulatingBtn;
            EventTriggerListener.Get(view.UnderstandBtn.gameObject).onClick = UnderstandBtn;
        }
        /// <summary>
        /// 武学按钮
        /// </summary>
        /// <param name="o"></param>
        public void OnMartialBtn(GameObject o)
        {
            // An effect that is still playing is destroyed first, and DestoryEffect runs its
            // callback before the panel switches.
            if (isShowEffect)//做关闭动画音效
            {
                Instance.DestoryEffect();
            }
            MartialSuccess();
        }
        /// <summary>
        /// 神脉按钮
        /// </summary>
        /// <param name="o"></param>
        public void RegulatingBtn(GameObject o)
        {
            // A locked feature shows a dialog with the unlock level and returns before it touches
            // the effect, the marker or the panels.
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format("神脉功能Lv{0}开启！", Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv), null, null);
                return;
            }
            if (isShowEffect)//做关闭动画音效
            {
                Instance.DestoryEffect();
            }
            // The panel is switched on before the other two are hidden, and Init is called last,
            // once it is visible.
            RegulatingDetail regulatingDetail =View.transform.FindChild("bottom/RegulatingDetail").GetComponent<RegulatingDetail>();
            regulatingDetail.gameObject.SetActive(true);
            
            if (choose != null)
            {
                choose.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            choose = View.RegulatingBtn;
            choose.transform.FindChild("Choose").gameObject.SetActive(true);
            View.transform.FindChild("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.FindChild("bottom/GodBody").gameObject.SetActive(false);
            regulatingDetail.Init();
        }
        /// <summary>
        /// 感悟按钮
        /// </summary>
        /// <param name="o"></param>
        public void UnderstandBtn(GameObject o)
        {
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv)
            {
                // The message takes the feature name from the unlock config rather than a fixed
                // string.
                DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！"
                    , Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).system
                    , Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv), null, null);
                return;
            }
            if (isShowEffect)//做关闭动画音效
            {
                // This is the same object as Instance, because the constructor is only reached
                // through the static field.
                DestoryEffect();
            }
            if (choose != null)
            {
                choose.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            choose = View.UnderstandBtn;
            choose.transform.FindChild("Choose").gameObject.SetActive(true);
            GodSacrificeView godSacrificeView =View.transform.FindChild("bottom/GodBody").GetComponent<GodSacrificeView>();
            godSacrificeView.gameObject.SetActive(true);
            View.transform.FindChild("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.FindChild("bottom/RegulatingDetail").gameObject.SetActive(false);
            godSacrificeView.Init();
        }
        /// <summary>
        /// 请求UserVo数据刷新主角数据
        /// </summary>
        public void UserVoRefresh()
        {
            // Reads the latest UserModel values, recomputes the recovery, sends the result to the
            // panel, and then recomputes the HUD red dot, which also sets the recovery alarm
            // again.
            MartialDetail martialDetail = View.transform.FindChild("bottom/MartialDetail").GetComponent<MartialDetail>();
            skill_point = Singleton<UserModel>.Instance.SkillPoint;
            skill_point_ct = Singleton<UserModel>.Instance.SkillPoint_ct;
            SetPoint();
            martialDetail.SetSkillPoint(skill_point, skill_point_ct, skill_max_points, skill_point_recover_time);
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(),ValidateShowSkill(null));
        }
        /// <summary>
        /// 跳味引导的时候留给guide的东西
        /// </summary>
        public void Init()
        {
        }
        /// <summary>
        /// 是否显示主界面上武学按钮红点，true显示红点，false隐藏红点
        /// 当技能等级够并且技能点足够升级下一级技能是返回true
        /// </summary>
        /// <returns>true显示红点，false隐藏红点</returns>
        public bool ValidateShowSkill(JsonData jd)
        {
            // Besides returning the red-dot state, this schedules a new alarm at the next recovery
            // time; 1000L makes the multiplication use long so large second counts do not overflow
            // int.
            if (skill_point_ct>0)
            {
                registerAlarm(TimeManager.NowServerMs + skill_point_ct*1000L);
            }
            // Returns true at the first learned skill that has a next level the player's level has
            // reached and whose levelup_misc cost the current points cover; an empty list returns
            // false. The jd argument is not read.
            int[] skillsID = Singleton<UserModel>.Instance.Skills;
            for (int i = 0; i < skillsID.Length; i++)
            {
                SkillVO currentSkill = Singleton<StaticHttpData>.Instance.GetSkill(skillsID[i]);
                // A next_id of 0 marks a skill at its top level, which can never set the red dot.
                if (currentSkill.next_id==0)//下一级不存在
                    continue;

                SkillVO nextSkill = Singleton<StaticHttpData>.Instance.GetSkill(currentSkill.next_id);
                //下一级解锁等级已达到， 并且下一级需要的点数已有足够的点数
                if (nextSkill.unlock <= Singleton<UserModel>.Instance.Level
                    && currentSkill.levelup_misc <= this.skill_point)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// At most one alarm is pending: registerAlarm unregisters the previous one first, so
        /// repeated checks do not stack callbacks.
        /// </summary>
        private Alarm _lastAlarm;
        private void registerAlarm(long time)
        {
            if (_lastAlarm!=null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, () =>
            {
                // When the alarm fires, the red dot is checked again, and that check may set the
                // next alarm.
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowSkill(null));
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
        #region 特效控制

        /// <summary>
        /// Set by CreateEffect and cleared by DestoryEffect; the tab handlers and
        /// MartialItem.ClickSkill read it to remove a running effect before they act.
        /// </summary>
        public bool isShowEffect = false;
        private GameObject UIEffect;
        private Action EffectCallBack;

        /// <summary>
        /// 创建特效
        /// </summary>
        /// <param name="VFXPath">特效路径</param>
        /// <param name="parent">父级</param>
        /// <param name="CallBack">回调</param>
        public void CreateEffect(string VFXPath, GameObject parent , Action CallBack = null)
        {
            // The prefab at VFXPath is instantiated, and its callback is stored to run when the
            // effect is destroyed; the root of the prefab must have a ParticleSystem.
            isShowEffect = true;
            UnityEngine.Object temp = Resources.Load(VFXPath);
            UIEffect = GameObject.Instantiate(temp) as GameObject;
            EffectCallBack = CallBack;
            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }
            // Setting these after SetParent puts the effect at the parent's origin, unscaled and
            // unrotated.
            UIEffect.transform.localScale = new Vector3(1, 1, 1);
            UIEffect.transform.localPosition = new Vector3(0, 0, 0);
            UIEffect.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

            // The root system's duration sets the delay for the automatic destroy; if a click has
            // already destroyed the effect, the delayed call finds UIEffect null and returns.
            float effectTime = UIEffect.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(effectTime, new Action(DestoryEffect));
        }
        /// <summary>
        /// 销毁特效并执行回调
        /// </summary>
        public void DestoryEffect()
        {
            // The null guard makes repeated calls harmless, so the delayed call and a click can
            // both arrive.
            if (UIEffect == null)
                return;
            GameObject.Destroy(UIEffect);
            UIEffect = null;
            isShowEffect = false;
            if (EffectCallBack!=null)
            {
                EffectCallBack();
            }
            // The callback is cleared after it runs, so a later call cannot run it a second time.
            EffectCallBack = null;
        }

        #endregion
    }

    /// <summary>
    /// 技能条目
    /// </summary>
    public class MartialItem : MonoBehaviour
    {
        //技能条目状态
        public int ItemState = 0;
        //携带的技能下标
        public int BringNum = 0;

        /// <summary>
        /// True while the "new" badge blink loop is running; the fade callbacks check it to keep
        /// the loop going or to stop it.
        /// </summary>
        public bool showIcon = false;

        public SkillVO SkillInfo;

        public MartialDetail ParentMartial;

        /// <summary>
        /// May be unassigned: ShowNewIcon and RestartIcon check for null, but HideNewIcon does not.
        /// </summary>
        public Image _NewIcon;
        /// <summary>
        /// 设置技能条目
        /// </summary>
        /// <param name="parent">武学界面</param>
        /// <param name="Bring">技能下标</param>
        /// <param name="state">技能条目状态 0：加号img 1：已学/升级，原色/带技能显示红点 2：安装 3：还未解锁</param>
        /// <param name="Skill">技能数据</param>
        public void SetMartialItem(MartialDetail parent, int Bring, int state, SkillVO Skill)
        {
            // Completes any tween on the icon image without firing its callbacks before the slot
            // is set up again.
            DOTween.Complete(transform.FindChild("Image").GetComponent<Image>(), false);

            ItemState = state;
            // A Bring of 0 keeps the stored slot index unchanged, so callers pass 0 when the index
            // should stay as it is.
            if (Bring != 0)
                BringNum = Bring;
            ParentMartial = parent;
            SkillInfo = Skill;
            // State 0 is an empty slot: it hides the name and level, shows the default frame with
            // a plus icon, and stops the badge.
            if (ItemState == 0)
            {
                transform.FindChild("Name").gameObject.SetActive(false);
                transform.FindChild("Level").gameObject.SetActive(false);
                GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/plus");
                transform.FindChild("Image").GetComponent<Image>().SetNativeSize();

                HideNewIcon();
            }
            else
            {
                ShowSkill();
            }
            // AddClickEvent clears the old listeners first, so calling this again still leaves
            // exactly one ClickSkill listener.
            AddClickEvent();
        }

        /// <summary>
        /// Starts the blink: HideIconFunc fades the badge and its text out over 1 s, then
        /// ShowIconFunc fades them in over 1 s, and each one calls the other on completion. The
        /// showIcon guard stops a second loop from starting.
        /// </summary>
        public void ShowNewIcon()
        {
            if (_NewIcon == null)
                return;
            if (showIcon)
                return;
            showIcon = true;
            _NewIcon.gameObject.SetActive(true);
            HideIconFunc();
        }

        public void HideNewIcon()
        {
            showIcon = false;
            _NewIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Kills the tweens on the badge image and starts the loop again from the fade-out, but
        /// only while it is already showing.
        /// </summary>
        public void RestartIcon()
        {
            if (showIcon)
            {
                if (_NewIcon != null)
                {
                    _NewIcon.DOKill();
                    showIcon = false;
                    ShowNewIcon();
                }
            }
        }

        private void ShowIconFunc()
        {
            // Once showIcon is false, the next step sets the badge to full alpha at once with no
            // completion callback, and the loop ends.
            if (showIcon)
            {
                _NewIcon.DOFade(1, 1).OnComplete(HideIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 1);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0);
            }
        }

        private void HideIconFunc()
        {
            if (showIcon)
            {
                _NewIcon.DOFade(0, 1).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 1);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0);
            }
        }

        /// <summary>
        /// Uses the same rule as ValidateShowSkill for this one skill: a next level exists, its
        /// unlock level has been reached, and the controller's current points cover levelup_misc.
        /// </summary>
        public void CheckNewIcon()
        {
            if (SkillInfo != null && SkillInfo.next_id != 0 &&
                Singleton<StaticHttpData>.Instance.GetSkill(SkillInfo.next_id).unlock <= Singleton<UserModel>.Instance.Level&&
                SkillInfo.levelup_misc<=MartialController.Instance.skill_point)
                ShowNewIcon();
            else
                HideNewIcon();
        }

        /// <summary>
        /// State 1 shows the learned level, greyed out with the level hidden while the skill is
        /// locked; the other states show the name and level in the quality colour, or the unlock
        /// level in red while locked.
        /// </summary>
        void ShowSkill()
        {
            Sprite skillIcon = Resources.Load("icon/Skills/" + SkillInfo.icon, typeof(Sprite)) as Sprite;
            transform.FindChild("Image").GetComponent<Image>().overrideSprite = skillIcon;
            transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            transform.FindChild("Level").gameObject.SetActive(true);
            if (ItemState == 1)
            {
                transform.FindChild("Name").gameObject.SetActive(false);
                transform.FindChild("Level").GetComponent<Text>().text = string.Format("Lv.{0}", SkillInfo.level);
                if (Singleton<UserModel>.Instance.Level < SkillInfo.unlock)
                {
                    Material GrayScale = Resources.Load<Material>("Materials/Grey Material");
                    transform.FindChild("Image").GetComponent<Image>().material = GrayScale;
                    transform.FindChild("Level").gameObject.SetActive(false);
                }
                else
                    CheckNewIcon();
            }
            else
            {
                transform.FindChild("Name").GetComponent<Text>().text = SkillInfo.name;
                transform.FindChild("Name").GetComponent<Text>().color = MartialController.skillQuality[SkillInfo.quality];
                //如果没解锁等级，显示技能希望等级
                if (SkillInfo.unlock > Singleton<UserModel>.Instance.Level)
                {
                    transform.FindChild("Level").GetComponent<Text>().text = string.Format("Lv.{0}", SkillInfo.unlock);
                    transform.FindChild("Level").GetComponent<Text>().color = Color.red;
                }
                else
                {
                    transform.FindChild("Level").GetComponent<Text>().text = string.Format("Lv.{0}", SkillInfo.level);
                    transform.FindChild("Level").GetComponent<Text>().color = MartialController.skillQuality[SkillInfo.quality];
                }
            }
            // The frame sprite for each quality is only set for unlocked skills. An existing
            // UIUVEffectItem has its effect cleared and is reused instead of adding another one,
            // and qualities 3 and 4 also get an animated texture.
            if (SkillInfo.unlock <= Singleton<UserModel>.Instance.Level)
            {
                Image image = GetComponent<Image>();
                UIUVEffectItem uiuvEffectItem = GetComponent<UIUVEffectItem>();
                if (uiuvEffectItem!=null)
                {
                    uiuvEffectItem.DestoryEffect();//特效清理
                }
                else
                {
                    uiuvEffectItem = gameObject.AddComponent<UIUVEffectItem>();
                }
                if (SkillInfo.quality == 0)
                {
                    //白色
                    image.overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                }
                if (SkillInfo.quality == 1)
                {
                    //绿色
                    image.overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                }
                if (SkillInfo.quality == 2)
                {
                    //蓝色
                    image.overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                }
                if (SkillInfo.quality == 3)
                {
                    //紫色
                    image.overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    uiuvEffectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"),4,4, new Vector3(1.2f,1.2f,1.2f),16,14, true, false);
                }
                else if (SkillInfo.quality == 4)
                {
                    //黄色
                    image.overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    uiuvEffectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"),4,4, new Vector3(1.2f,1.2f,1.2f),16,14, true, false);
                }
            }
            // State 3 is greyed even when the level is high enough.
            if (SkillInfo.unlock > Singleton<UserModel>.Instance.Level || ItemState == 3)
            {
                Material GrayScale = Resources.Load<Material>("Materials/Grey Material");
                GetComponent<Image>().material = GrayScale;
            }
        }
        /// <summary>
        /// 技能点击事件
        /// </summary>
        public void ClickSkill()
        {
            // State 0 opens the skill list for this slot, 1 opens the skill's status panel, 2
            // loads the skill by id, 3 does nothing, and any other value is logged as an error.
            if (MartialController.Instance.isShowEffect)//做关闭动画音效
            {
                MartialController.Instance.DestoryEffect();
            }
            switch (ItemState)
            {
                case 0:
                    {
                        transform.FindChild("choose").gameObject.SetActive(true);
                        ParentMartial.SetMartialList(BringNum, SkillInfo);
                    }
                    break;
                case 1:
                    {
                        transform.FindChild("choose").gameObject.SetActive(true);
                        ParentMartial.MartialStatePanel(SkillInfo, BringNum);
                    }
                    break;
                case 2:
                    ParentMartial.LoadSkill(SkillInfo.id);
                    break;
                case 3:
                    break;
                default:
                    Debug.LogError("skill State Error:" + ItemState);
                    break;
            }
        }
        public void AddClickEvent()
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(ClickSkill);
        }
    }
}

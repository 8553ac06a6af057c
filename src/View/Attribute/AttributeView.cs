/*
 * Drives a Unity screen that shows a character's combat stats and worn equipment, and lets the
 * user browse artifact tiers and godheads, either for their own account or read-only for another
 * user. Show stores the AttrUserInfoVO. OnStart wires the top SelectBar and the ten equipment
 * slots, and each tab change runs ShowChild, which toggles the attribute, artifact and godhead
 * panels. Equipment, title and godhead actions call models or controllers and, in their callbacks,
 * reload _data from UserModel and redraw. A shared UI3DCamera renders the role, artifact or
 * godhead model, and _typeNum remembers the last power shown per tab so that changes can animate.
 */
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Equipment;
using Galletor.Framework.Log;
        using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

namespace Galletor.Hunter.View.Attribute
{
    /// <summary>
    /// 属性界面
    /// </summary>
    [RequirePrefab("GUI/Attribute/AttributeView")]
    public class AttributeView : SceneBase
    {
        #region 顶部按钮以及人物属性组件
        /// <summary>
        /// Cached reference to the EquipmentModel singleton. Other methods also reach the model
        /// directly through Singleton&lt;EquipmentModel&gt;.Instance.
        /// </summary>
        private readonly EquipmentModel _equipmentModel = Singleton<EquipmentModel>.Instance;
        /// <summary>
        /// Last power value shown for each tab, indexed by (int)ArtifactType. OnStart seeds slots 0
        /// to 3 and InitGodHeadView writes the godhead slot. The SetPower, SetArtifactPower and
        /// SetGodHeadPower methods compare a new power against its slot to get the plus or minus
        /// figure.
        /// </summary>
        private int[] _typeNum = new int[5] { 0, 0, 0, 0, 0 };
        //总战斗力
        public Text Txt_Fighting;
        //防御力
        public Text Txt_Defense;
        //生命
        public Text Txt_Life;
        //总战斗力字符串
        public ImgStrView Isv_power;
        //战斗力增减
        public GameObject PlusNumGO;
        //装备加成字符串
        public ImgStrView Isv_addPower;
        /// <summary>
        /// Root of the equipment and stats panel, which showAttribte toggles. Tran_Artifact below
        /// is the artifact panel, which ShowArtifact and HideArtifact toggle.
        /// </summary>
        public GameObject Tran_Attribute;
        public GameObject Tran_Artifact;
        //主神
        public GameObject Tran_GodHead;
        //别人的信息
        public GameObject GO_OtherUser;
        //关闭按钮
        public Button Btn_Close;
        //顶部按钮
        public SelectBar SB_TopBar;
        //属性数据
        private AttrUserInfoVO _data;
        //属性栏类型
        private ArtifactType _type;

        /// <summary>
        /// Slot the player last clicked. EquipClick records it so that OnEquipTipsClick, called
        /// later from the tips dialog, knows which part to change, unload or forge.
        /// </summary>
        private GameObject _currentClickGo;
        #endregion

        #region 装备
        /// <summary>
        /// Progress counter for the one-click best-equipment chain. It runs from 0 to
        /// AllPartName.Length and is reset to 0 when the chain finishes.
        /// </summary>
        private int currentPartNum = 0;
        /// <summary>
        /// Per-part slot views. OnStart registers EquipClick on all ten, and each GameObject's name
        /// is the key looked up in EquipmentPartEntity.Entitys, so a slot's name must match an
        /// entry there.
        /// </summary>
        public AttrEquipItem helmet;
        public AttrEquipItem clothe;
        public AttrEquipItem pant;
        public AttrEquipItem shoe;
        public AttrEquipItem belt;
        public AttrEquipItem necklace;
        public AttrEquipItem ring1;
        public AttrEquipItem ring2;
        public AttrEquipItem jade;
        public AttrEquipItem weapon;

        /// <summary>
        /// Scene-wide 3D preview camera, found once in OnStart. It renders the role, artifact and
        /// godhead models for this view.
        /// </summary>
        private UI3DCamera _ui3dCamera;

        /// <summary>
        /// Shows the current title sprite set by SetTitle; clicking it opens the title dialog
        /// through TitleClick.
        /// </summary>
        public Button TitleButton;

        //加成按钮
        public Button AdditionQualityBtn;
        /// <summary>
        /// The quality and forge bonus buttons open the same addition dialog with mode 1 or 2 and
        /// the counts from CheckAddition. SetAdditonIcon greys each one until all ten slots
        /// qualify.
        /// </summary>
        public Button AdditionForgeBtn;

        /// <summary>
        /// One-click equip button; its visibility is decided in SetBestAtrriButton.
        /// </summary>
        public Button BestAttributeBtn;

        //是否显示用户详细信息
        private bool _showUserInfo;
        /// <summary>
        /// Per-refresh counts of worn items by quality tier and forge level. CheckAddition fills
        /// them, and SetAdditonIcon, SetEquipLight, ShowRoleCamera and the addition dialogs read
        /// them.
        /// </summary>
        private int _qualityPurple, _qualityGold, _forgeAdd7, _forgeAdd10;

        /// <summary>
        /// Order in which SetEquipBestAttri visits parts; its counter indexes this array, so the
        /// array length ends the chain.
        /// </summary>
        private readonly EquipmentPart[] AllPartName = new EquipmentPart[]
		                                               {
		                                               		EquipmentPart.helmet,
		                                               		EquipmentPart.clothe,
		                                               		EquipmentPart.pant,
		                                               		EquipmentPart.shoe,
		                                               		EquipmentPart.belt,
		                                               		EquipmentPart.necklace,
		                                               		EquipmentPart.ring1,
		                                               		EquipmentPart.ring2,
		                                               		EquipmentPart.jade,
		                                               		EquipmentPart.weapon
		                                               };
        #endregion


        #region 神兵
        public Image Img_ArtifactName;

        /// <summary>
        /// Advance button for the shown artifact tier, hidden in UpdateArtifact when the tier is
        /// not the owned one, has no next tier, or belongs to another user.
        /// </summary>
        public Button Btn_Advance;
        public UVImage UVI_ArtifactAdvanceLevel;
        public Button ArtifactLeftBtn;
        public Button ArtifactRightBtn;
        public Button SkillBtn;
        public Image SkillImg;

        /// <summary>
        /// Artifact ids currently being browsed for each line. They start at the owned ids from
        /// _data.user, and the left and right buttons move them by 1. CheckLRBtn reads the id
        /// modulo 1000 as the tier level.
        /// </summary>
        private int currentEternal = 0;
        private int currentMount = 0;
        private int currentLikewise = 0;
        /// <summary>
        /// Count of pending power-change hide timers started by SetArtifactPower, so that the plus
        /// or minus badge hides only after the last one expires.
        /// </summary>
        private int delayTime = 0;
        #endregion

        #region 主神
        //当前主神数据
        private GodHeadVO _godHeadInfo;

        /// <summary>
        /// All godheads from the server, kept as a list. The left and right buttons index it by
        /// ini_id / 1000 - 1, so entry k must be the godhead whose ini_id divides to k + 1.
        /// </summary>
        private List<GodHeadVO> _godheadList;

        public Image GodheadNameImg;

        /// <summary>
        /// The unlock panel and the use panel alternate: SetUnlockPanel shows UnlockGO, and
        /// ShowUseGodHead shows UseGO.
        /// </summary>
        public GameObject UnlockGO;

        public GameObject UseGO;

        public Image UnlockItemIcon;

        public UIUVEffectItem UnlockItemEffect;

        public Button UnlockButton;

        public Button StarLevelUpButton;

        public Button GodheadEquipBtn;

        /// <summary>
        /// Holds the star images. SetStarAndLv writes children 0 to 9, so the list needs at least
        /// ten children.
        /// </summary>
        public GameObject GO_StarList;

        public UVImage UVI_GodHeadAdvanceLevel;

        public Button Godhead_LeftBtn;

        public Button Godhead_RightBtn;

        public ItemIconView GodHead_clothe;

        public ItemIconView GodHead_belt;

        public ItemIconView GodhHead_weapon;

        public ItemIconView Godhead_Skill1;

        public ItemIconView Godhead_Skill2;

        public ItemIconView Godhead_Skill3;

        /// <summary>
        /// Seal countdown banner. InitGodHeadView hides it, and SetGodHeadCountDown shows it and
        /// rewrites its text.
        /// </summary>
        public GameObject GodHeadTipsGO;

        public Text GodHeadTipsText;

        /// <summary>
        /// Server time at the last countdown redraw. Update subtracts the time that has passed
        /// since then from _cdTime.
        /// </summary>
        private long _serverTime;

        /// <summary>
        /// Remaining seal time of the shown godhead, in seconds. A value above 0 keeps Update
        /// counting down, 0 means not yet unlocked, and -1 is set by UpdateGodHead for godheads
        /// above level 1, which stops the countdown.
        /// </summary>
        private int _cdTime;
        #endregion

        #region 主神体型属性表
        private static Dictionary<string, int> godHeadAngleTable;

        private static Dictionary<string, int> godHeadTypeTable;

        private static Dictionary<string, int> godHeadScaleTable;
        #endregion

        /// <summary>
        /// Tab currently shown, as last set by Show or ShowChild.
        /// </summary>
        public ArtifactType CurType
        {
            get { return _type; }
        }

        /// <summary>
        /// Attribute data last passed to Show or SetData, or reloaded after an equip change.
        /// </summary>
        public AttrUserInfoVO Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Swaps text-image sprites under fixed child paths for the ones ResourceManager.GetPath
        /// resolves. Both advance-level UV images share one loaded texture. A renamed child path
        /// makes Find return null and the assignment throw.
        /// </summary>
        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(path);
            UVI_GodHeadAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi_jiefeng");
            CachedTransform.Find("Center/GodHead/UnlockGO/UnlockBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi_shenge");
            CachedTransform.Find("Top/Scroll/Grid/GodHeadBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-zuoqi");
            CachedTransform.Find("Top/Scroll/Grid/MountBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-shuxing");
            CachedTransform.Find("Top/Scroll/Grid/AttributeBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-wuhun");
            CachedTransform.Find("Top/Scroll/Grid/EternalBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-shenbing");
            CachedTransform.Find("Top/Scroll/Grid/ArtifactBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("OtherUser/Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Martial/zi_shengxing");
            CachedTransform.Find("Center/GodHead/UseGO/Advance/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// 界面显示
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        public void Show(ArtifactType type, AttrUserInfoVO data)
        {
            // The browsing ids start at the owned artifacts, so each artifact tab first opens on
            // what the user actually has.
            _type = type;
            _data = data;
            currentEternal = _data.user.eternal;
            currentMount = _data.user.mount;
            currentLikewise = _data.user.likewise;

            // base.Show runs before SetTopBtn, so the top bar is greyed according to the new
            // user's level.
            base.Show();
            SetTopBtn();

            //如果打开了别人的信息界面，则显示其他信息
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                GO_OtherUser.SetActive(true);
                var Trans = GO_OtherUser.transform;
                string socityName = _data.user.sociatyName;
                // An empty society name shows the localized "no society" text instead. Either
                // value is wrapped in the same brackets.
                Trans.FindChild("PlayerBar/Society").GetComponent<Text>().text = socityName == string.Empty ? "【" + Singleton<LanguageSystem>.Instance.getText("common", "no society") + "】" : "【" + socityName + "】";
                Trans.FindChild("PlayerBar/Name").GetComponent<Text>().text = _data.user.name;
                Trans.FindChild("PlayerBar/Level").GetComponent<Text>().text = string.Format("lv.{0}", _data.user.lv);
                string path = string.Empty;
                // Picks the portrait by sex value; any unknown value falls back to the male icon.
                switch (_data.user.sex)
                {
                    case (int)SocietyConfig.Sex.MAN:
                        path = "icon/man_74";
                        break;
                    case (int)SocietyConfig.Sex.WOMAN:
                        path = "icon/woman_74";
                        break;
                    case (int)SocietyConfig.Sex.BARBARIAN:
                        path = "icon/barbarian_74";
                        break;
                    default:
                        path = "icon/man_74";
                        break;
                }
                Trans.FindChild("PlayerBar/Photo/Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                Trans.FindChild("PlayerBar/Vip/Num").GetComponent<ImgStrView>().SetValue(_data.user.viplv);

            }
            else
            {
                // The other-user header is hidden for the local user's own view.
                GO_OtherUser.SetActive(false);
            }
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="data"></param>
        public void SetData(AttrUserInfoVO data)
        {
            // Only swaps the data. Nothing is redrawn until a later Show, ShowChild or
            // UpdateAttribte call.
            _data = data;
        }

        /// <summary>
        /// Called on every SelectBar change. It records the tab, shows its panel, hides the other
        /// two, and always closes the detail popup at the end.
        /// </summary>
        private void ShowChild(ArtifactType type)
        {
            _type = type;
            if (type == ArtifactType.Attribute)
            {
                showAttribte(true);
                HideArtifact();
                HideGodHead();
            }
            else if(type == ArtifactType.godhead)
            {
                showAttribte(false);
                HideArtifact();
                // The godhead panel is drawn only after the server returns the full godhead list.
                // Until then no panel is active.
                AttributeController.Instance.RequestAllGodHeadInfo(list =>
                    {
                        ShowGodHead(_data.godHoodInfo, list);
                    });
            }
            else
            {
                // Switching to an artifact tab resets every browsing id to the owned one, so an
                // earlier preview of another tier is discarded.
                currentEternal = _data.user.eternal;
                currentMount = _data.user.mount;
                currentLikewise = _data.user.likewise;
                ShowArtifact();
                HideGodHead();
                showAttribte(false);
            }

            HideUserInfo();
        }


        /// <summary>
        /// 界面按钮验证
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool ValidateType(int index)
        {
            // Used by the SelectBar to veto a tab. The likewise, eternal and mount tabs each check
            // the user's level against their module's unlock level and show the lock dialog when
            // it is too low. The attribute and godhead tabs always pass.
            int userLv = _data.user.lv;
            ArtifactType type = (ArtifactType)index;
            UnlockSystemVO unlockSystem;
            if (type == ArtifactType.likewise)
            {
                unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise);
                // For example, an unlock_lv of 30 with userLv 29 shows the dialog and returns
                // false, so the tab stays on its current selection.
                if (userLv < unlockSystem.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", unlockSystem.system, unlockSystem.unlock_lv));
                    return false;
                }
            }
            else if (type == ArtifactType.eternal)
            {
                unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand);
                if (userLv < unlockSystem.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", unlockSystem.system, unlockSystem.unlock_lv));
                    return false;
                }
            }
            else if (type == ArtifactType.mount)
            {
                unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount);
                if (userLv < unlockSystem.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", unlockSystem.system, unlockSystem.unlock_lv));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 界面start
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
			
            // Init runs before the handlers are attached, so any selection event Init raises does
            // not reach ShowChild.
            SB_TopBar.Init();

            // Each tab change redraws through ShowChild, with the bar's index cast straight to
            // ArtifactType.
            SB_TopBar.SelectedChanged += () => ShowChild((ArtifactType)SB_TopBar.SelectedIndex);
            SB_TopBar.ValidateAction += ValidateType;


            AttrEquipItem[] items = new AttrEquipItem[]
                               {
                                   helmet,
                                   clothe,
                                   pant,
                                   shoe,
                                   belt,
                                   necklace,
                                   ring1,
                                   ring2,
                                   jade,
                                   weapon
                               };

            // The same click handler serves all slots; EquipClick tells them apart by GameObject
            // name.
            foreach (var item in items)
            {
                EventTriggerListener.Get(item.gameObject).onClick = EquipClick;
            }

            _ui3dCamera = FindObjectOfType<UI3DCamera>();
            EventTriggerListener.Get(AdditionQualityBtn.gameObject).onClick = go =>
            {
                // Mode 1 passes the purple and gold quality counts, and mode 2 below passes the
                // forge counts. The values are read when the button is clicked, so they reflect
                // the last CheckAddition.
                DialogSystem.Instance.ShowAttrAdditionDialog(1, _qualityPurple, _qualityGold);
            };
            EventTriggerListener.Get(AdditionForgeBtn.gameObject).onClick = go =>
            {
                DialogSystem.Instance.ShowAttrAdditionDialog(2, _forgeAdd7, _forgeAdd10);
            };

            // Shows the base power without a change badge and seeds _typeNum[0] with power plus 10
            // per reforge. For example, 5000 power and 3 reforges store 5030.
            Isv_power.SetValue(_data.user.MilitaryPower, true);
            _typeNum[0] = _data.user.MilitaryPower + _data.equip.reforgeNum * 10;
            // An id of 0 means the line is not owned. Its slot then stays 0 instead of looking up
            // an artifact.
            if (_data.user.likewise != 0)
            {
                _typeNum[1] = Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.likewise).MilitaryPower;
            }
            if (_data.user.eternal != 0)
            {
                _typeNum[2] = Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.eternal).MilitaryPower;
            }
            if (_data.user.mount != 0)
            {
                _typeNum[3] = Singleton<StaticHttpData>.Instance.GetArtifact(_data.user.mount).MilitaryPower;
            }

            // Listeners are added here and never removed, so OnStart must run only once per view
            // instance.
            TitleButton.onClick.AddListener(TitleClick);
			BestAttributeBtn.onClick.AddListener(SetEquipBestAttri);

            #region 所有ui文字
            (this.transform.FindChild("Center/GodHead/UnlockGO/UnlockInfo/Text").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("GodHeadView", "unlockInfo");
            (this.transform.FindChild("Bottom/Fighting/Intro/Text").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("attribute", "fightingIntro");
            (this.transform.FindChild("Bottom/Defense/Intro/Text").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("attribute", "defenseIntro");
            (this.transform.FindChild("Bottom/Life/Intro/Text").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("attribute", "lifeIntro");
            (this.transform.FindChild("UserDetailInfo/Left/Uncrit").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "uncrit");
            (this.transform.FindChild("UserDetailInfo/Left/Crit").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "crit");
            (this.transform.FindChild("UserDetailInfo/Left/Dodge").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "dodge");
            (this.transform.FindChild("UserDetailInfo/Left/Hit").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "hit");
            (this.transform.FindChild("UserDetailInfo/Left/Def").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "armor");
            (this.transform.FindChild("UserDetailInfo/Left/Atk").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "attack");
            (this.transform.FindChild("UserDetailInfo/Left/Mp").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "mp");
            (this.transform.FindChild("UserDetailInfo/Left/Hp").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "hp");
            (this.transform.FindChild("UserDetailInfo/Left/Exp").GetComponent<Text>()).text = Singleton<LanguageSystem>.Instance.getText("common", "exp");
            #endregion
        }

        /// <summary>
        /// 设置顶部按钮显示
        /// </summary>
        private void SetTopBtn()
		{
			// Greys the artifact, eternal and mount tab buttons when the user is below each
			// module's unlock level, and restores them otherwise. This mirrors the checks in
			// ValidateType.
			int userLevel = _data.user.lv;
            if (userLevel < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
            {
                var trans = SB_TopBar.transform.FindChild("ArtifactBtn");
                Material material = Resources.Load<Material>("Materials/Grey Material");
                // The grey material is applied to the background, icon and label images, so the
                // whole button looks disabled. The button still raises clicks, which ValidateType
                // then rejects.
                trans.FindChild("Bg").GetComponent<Image>().material = material;
                trans.FindChild("Image").GetComponent<Image>().material = material;
                trans.FindChild("Text").GetComponent<Image>().material = material;
            }
            else
            {
                var trans = SB_TopBar.transform.FindChild("ArtifactBtn");
                // A null material puts the Image back on its default material, undoing an earlier
                // grey state when the view is reused for a higher-level user.
                trans.FindChild("Bg").GetComponent<Image>().material = null;
                trans.FindChild("Image").GetComponent<Image>().material = null;
                trans.FindChild("Text").GetComponent<Image>().material = null;
            }
            if (userLevel < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
            {
                var trans = SB_TopBar.transform.FindChild("EternalBtn");
                Material material = Resources.Load<Material>("Materials/Grey Material");
                trans.FindChild("Bg").GetComponent<Image>().material = material;
                trans.FindChild("Image").GetComponent<Image>().material = material;
                trans.FindChild("Text").GetComponent<Image>().material = material;
            }
            else
            {
                var trans = SB_TopBar.transform.FindChild("EternalBtn");
                trans.FindChild("Bg").GetComponent<Image>().material = null;
                trans.FindChild("Image").GetComponent<Image>().material = null;
                trans.FindChild("Text").GetComponent<Image>().material = null;
            }
            if (userLevel < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
            {
                var trans = SB_TopBar.transform.FindChild("MountBtn");
                Material material = Resources.Load<Material>("Materials/Grey Material");
                trans.FindChild("Bg").GetComponent<Image>().material = material;
                trans.FindChild("Image").GetComponent<Image>().material = material;
                trans.FindChild("Text").GetComponent<Image>().material = material;
            }
            else
            {
                var trans = SB_TopBar.transform.FindChild("MountBtn");
                trans.FindChild("Bg").GetComponent<Image>().material = null;
                trans.FindChild("Image").GetComponent<Image>().material = null;
                trans.FindChild("Text").GetComponent<Image>().material = null;
            }
        }

        /// <summary>
        /// Another user's titles cannot be changed. For the local user, choosing a title reloads
        /// _data from UserModel and redraws the attribute panel.
        /// </summary>
        private void TitleClick()
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return;
            }
            DialogSystem.Instance.ShowTitleDialog(i => { _data = Singleton<UserModel>.Instance.AttrUserInfoVO; UpdateAttribte(); });
        }

        /// <summary>
        /// Entry point for clicks on an equipment slot. It is ignored for another user's view.
        /// During the tutorial it forwards the part to the newbie flow. An empty slot opens the
        /// equip picker, and a filled slot opens the item tips dialog.
        /// </summary>
        private void EquipClick(GameObject go)
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return;
            }
            
            _currentClickGo = go;

            // The slot's GameObject name is the dictionary key, so an unknown name throws
            // KeyNotFoundException.
            var part = EquipmentPartEntity.Entitys[go.name].Part;
            AttrEquipItem equipView = go.GetComponent<AttrEquipItem>();
            PackageInfoVO itemInPack = equipView.GetData();
            // Tutorial states 1 to 11 hand the click to NewHandsController.Step12 and stop normal
            // handling. State 0 or 12 and above continue.
            if (Singleton<UserModel>.Instance.NewHand < 12 && Singleton<UserModel>.Instance.NewHand > 0)
            {
				NewHandsController.Instance.Step12(part);
                return;
            }
            if (itemInPack == null)
            {
                OnClickEquip(_currentClickGo);
                return;
            }

            AudioManager.Instance.PlayClick();
            int classify = 0;
            // classify 2 is passed when a recommended item exists for the part and differs from
            // the worn one. Otherwise it stays 0.
            if (Singleton<EquipmentModel>.Instance.CommendEquipmentsByPart(part) != null &&
                Singleton<EquipmentModel>.Instance.CommendEquipmentsByPart(part).ItemId != itemInPack.itemId)
            {
                classify = 2;
            }
			PropsController.PropsButton propsButton = (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser) ? PropsController.PropsButton.NullBtn : PropsController.PropsButton.EquipBtnInAttr;
            DialogSystem.Instance.ShowItemTipsDialog(itemInPack, OnEquipTipsClick, propsButton, null, classify);
        }

        /// <summary>
        /// 穿装备的点击
        /// </summary>
        /// <param name="go"></param>
        public void OnEquipTipsClick(GameObject go)
        {
            // Routes tips-dialog buttons by name to change, unload or forge, all acting on the
            // slot recorded in _currentClickGo. Unknown names are ignored.
            switch (go.name)
            {
                case "change_Btn":
                    OnClickEquip(_currentClickGo);
                    break;
                case "disboard_Btn":
                    UnloadEquip(_currentClickGo);
                    break;
                case "forge_Btn":
                    OnForgeEquip(_currentClickGo);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the equip picker for the clicked part, unless the part has neither a worn item nor
        /// a recommended one. After the chosen item is equipped, _data is reloaded from UserModel
        /// and the panel redraws.
        /// </summary>
        private void OnClickEquip(GameObject go)
        {
            var part = EquipmentPartEntity.Entitys[go.name].Part;
            
            if (_equipmentModel.EquipmentByPart(part) == null &&
                _equipmentModel.CommendEquipmentsByPart(part) == null)
            {
                return;
            }
            EquipmentVO equip = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
            // The click sound plays here only for an empty slot; for a filled slot, EquipClick has
            // already played it.
            if (equip == null)
            {
                AudioManager.Instance.PlayClick();
            }
            DialogSystem.Instance.Show(EquipmentDialog.CreateEquip(part, vo => _equipmentModel.EquipFixup(part, vo.ItemId, vo.UserItemId, () => { _data = Singleton<UserModel>.Instance.AttrUserInfoVO; UpdateAttribte(); })));
        }

        /// <summary>
        /// Builds a single-count package entry from the worn item's ids and level and opens the
        /// forge choice view for it. The part must have a worn item, since equip is dereferenced
        /// without a check.
        /// </summary>
        private void OnForgeEquip(GameObject go)
        {
            var part = EquipmentPartEntity.Entitys[go.name].Part;
            EquipmentVO equip = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
            PackageInfoVO chooseEquip = new PackageInfoVO();
            chooseEquip.userItemId = equip.UserItemId;
            chooseEquip.itemId = equip.ItemId;
            chooseEquip.level = equip.Level;
            chooseEquip.num = 1;
            ForgeController.Instance.StrengChooseEndView(part, chooseEquip);
        }

        /// <summary>
        /// Asks the model to unequip the part, then reloads _data and redraws once the model's
        /// callback fires.
        /// </summary>
        private void UnloadEquip(GameObject go)
        {
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            Singleton<EquipmentModel>.Instance.UnloadEquip(part, () => { _data = Singleton<UserModel>.Instance.AttrUserInfoVO; UpdateAttribte(); });
        }

        /// <summary>
        /// 一键装备最佳属性装备
        /// </summary>
        private void SetEquipBestAttri()
        {
            // Runs the one-click equip as a chain. Each call either handles the next part or,
            // after the last part, reloads _data, redraws and resets the counter. For example, the
            // first call moves the counter to 1 and handles AllPartName[0], the helmet; after the
            // weapon the counter is 10, so the next call finishes.
            if (currentPartNum >= AllPartName.Length)
            {
                _data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                UpdateAttribte();
                currentPartNum = 0;
            }
            else
            {
                currentPartNum++;
                EquipBestAttri(AllPartName[currentPartNum - 1]);
            }
        }
        /// <summary>
        /// Equips the model's recommended item for the part when one exists and differs from the
        /// worn item, or when nothing is worn, continuing the chain from the equip callback.
        /// Otherwise it moves straight to the next part.
        /// </summary>
        private void EquipBestAttri(EquipmentPart part)
        {
            EquipmentVO willEquip = Singleton<EquipmentModel>.Instance.CommendEquipmentsByPart(part);
            EquipmentVO equip = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
            if (willEquip != null)
            {
                // Items are compared by UserItemId, so a second copy of the same item id still
                // counts as a change.
                if (equip == null || willEquip.UserItemId != equip.UserItemId)
                {
                    _equipmentModel.EquipFixup(part, willEquip.ItemId, willEquip.UserItemId, () => SetEquipBestAttri());
                    return;
                }
            }
            // Also reached when no recommendation exists, so parts without candidates are skipped
            // and the chain keeps going.
            SetEquipBestAttri();
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Points the top bar at the stored tab before drawing, so the highlighted button
            // matches the panel being shown.
            SB_TopBar.SelectedIndex = (int)_type;
            if (_type == ArtifactType.Attribute)
            {
                showAttribte(true);
            }
            else if (_type == ArtifactType.godhead)
            {
                // This path draws from the godhead cached in GodHeadController, while ShowChild
                // uses _data.godHoodInfo.
                AttributeController.Instance.RequestAllGodHeadInfo(list =>
                   {
                       ShowGodHead(GodHeadController.Instance.GodHead,list);
                   });
            }
            else
            {
                ShowArtifact();
            }
            HideUserInfo();
        }

        /// <summary>
        /// Removes the 3D role, godhead and artifact models so they do not stay in the shared
        /// camera after the view closes.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
            HideRoleCamera();

            DestoryArtifact();
        }

        /// <summary>
        /// Showing redraws all stats and equipment before the panel becomes active; hiding only
        /// removes the role model.
        /// </summary>
        public void showAttribte(bool show)
        {
            if (show)
            {
                UpdateAttribte();
                ShowRoleCamera();
            }
            else
            {
                HideRoleCamera();
            }
            Tran_Attribute.SetActive(show);
        }

        /// <summary>
        /// 点击角色图片显示用户详细信息
        /// </summary>
        public void ShowUserInfo()
        {
            // Toggles the detail popup. _showUserInfo true means the next call opens it, and false
            // means the next call closes it through HideUserInfo. Opening is skipped while any
            // dialog sits under the DialogLayer object.
            if (!_showUserInfo)
            {
                HideUserInfo();
                return;
            }
            GameObject dialogObj = GameObject.FindGameObjectWithTag("DialogLayer");
            if (dialogObj.transform.childCount > 0)
            {
                return;
            }
            {
                _showUserInfo = false;
                // The popup starts at 0.1 scale and tweens to full size in 0.1 seconds with
                // DOTween.
                transform.FindChild("UserDetailInfo").localScale = new Vector3(0.1f, 0.1f);
                transform.FindChild("UserDetailInfo").gameObject.SetActive(true);
                transform.FindChild("UserDetailInfo").DOScale(Vector3.one, 0.1f);
                var trans = transform.FindChild("UserDetailInfo/Right");
                // Experience is shown as current over the level's required amount from
                // StaticHttpData, for example 350/1200.
                trans.FindChild("Exp").GetComponent<Text>().text = _data.user.exp + "/" + Singleton<StaticHttpData>.Instance.GetRoleExp(_data.user.lv);
                trans.FindChild("Hp").GetComponent<Text>().text = _data.user.hp.ToString();
                trans.FindChild("Mp").GetComponent<Text>().text = _data.user.mp.ToString();
                trans.FindChild("Atk").GetComponent<Text>().text = _data.user.attack.ToString();
                trans.FindChild("Def").GetComponent<Text>().text = _data.user.armor.ToString();
                trans.FindChild("Hit").GetComponent<Text>().text = _data.user.hit.ToString();
                trans.FindChild("Dodge").GetComponent<Text>().text = _data.user.dodge.ToString();
                trans.FindChild("Crit").GetComponent<Text>().text = _data.user.crit.ToString();
                trans.FindChild("Uncrit").GetComponent<Text>().text = _data.user.uncrit.ToString();
            }
        }

        /// <summary>
        /// 在玩家身上的装备上检测进阶加成个数
        /// </summary>
        private void CheckAddition()
        {
            // Resets and recounts the tier counters over all ten worn slots, then refreshes the
            // bonus buttons, the role light and the one-click button. The counters must be current
            // before ShowRoleCamera passes them on.
            _qualityPurple = 0;
            _qualityGold = 0;
            _forgeAdd10 = 0;
            _forgeAdd7 = 0;

            GetEquipAdd(_data.equip.belt);
            GetEquipAdd(_data.equip.clothe);
            GetEquipAdd(_data.equip.helmet);
            GetEquipAdd(_data.equip.jade);
            GetEquipAdd(_data.equip.necklace);
            GetEquipAdd(_data.equip.pant);
            GetEquipAdd(_data.equip.ring1);
            GetEquipAdd(_data.equip.ring2);
            GetEquipAdd(_data.equip.shoe);
            GetEquipAdd(_data.equip.weapon);

            SetAdditonIcon();
            SetEquipLight();

            SetBestAtrriButton();

        }

        //显示一键装备最佳属性装备
        private void SetBestAtrriButton()
        {
            // Shows the one-click equip button only when the controller's flag is set and the view
            // is not showing another user.
            if (AttributeController.Instance.showBestAttriBtn&&MpassportController.Instance().CurGameStatusMode!=GameStatusMode.ShowOtherUser)
            {
                BestAttributeBtn.gameObject.SetActive(true);
            }
            else
            {
                BestAttributeBtn.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 单个装备查一把，加紫色个数，卓越个数
        /// </summary>
        private void GetEquipAdd(PackageInfoVO EquipNow)
        {
            // Adds one worn item to the counters; empty slots are skipped.
            if (EquipNow == null)
            {
                return;
            }
            // Legend counts only as gold; the else makes any other quality above Good count as
            // purple.
            if (EquipNow.EquipmentVO.Quality == ItemQuality.Legend)
            {
                _qualityGold++;
            }
            else if (EquipNow.EquipmentVO.Quality > ItemQuality.Good)
            {
                _qualityPurple++;
            }

            // Level 10 counts toward forge 10, and levels 7 to 9 count toward forge 7. For
            // example, a Legend item at level 8 adds one to _qualityGold and one to _forgeAdd7.
            if (EquipNow.EquipmentVO.Level == 10)
            {
                _forgeAdd10++;
            }
            else if (EquipNow.EquipmentVO.Level > 6)
            {
                _forgeAdd7++;
            }
        }
        /// <summary>
        /// 当装备的精炼和品质都进阶时，设置背后的灯光特效
        /// </summary>
        private void SetEquipLight()
        {
            // The light starts black and gets colored only when all ten slots share one forge tier
            // and all ten share one quality tier. A mix such as 5 items at level 7 and 5 at level
            // 10 leaves it black.
            _ui3dCamera.SetLightColor(Color.black);
            if (_forgeAdd7 == 10 || _forgeAdd10 == 10)
            {
                if (_qualityPurple == 10)
                {
                    _ui3dCamera.SetLightColor(new Color(0.75f, 0.30f, 1f));
                }
                else if (_qualityGold == 10)
                {
                    _ui3dCamera.SetLightColor(new Color(1f, 0.65f, 0.44f));
                }
            }
        }

        /// <summary>
        /// 改变进阶磨具颜色
        /// </summary>
        private void SetAdditonIcon()
        {
            var grey = Resources.Load<Material>("Materials/Grey Material");
            // The quality button counts purple and gold together. For example, 6 purple and 4 gold
            // sum to 10, so the button shows in color.
            if (_qualityPurple + _qualityGold == 10)
            {
                AdditionQualityBtn.GetComponent<Image>().material = null;
            }
            else
            {
                AdditionQualityBtn.GetComponent<Image>().material = grey;
            }

            if (_forgeAdd7 + _forgeAdd10 == 10)
            {
                AdditionForgeBtn.GetComponent<Image>().material = null;
            }
            else
            {
                AdditionForgeBtn.GetComponent<Image>().material = grey;
            }
        }

        /// <summary>
        /// 隐藏其他用户的详细信息
        /// </summary>
        private void HideUserInfo()
        {
            // true here means the next ShowUserInfo call opens the popup.
            _showUserInfo = true;
            transform.FindChild("UserDetailInfo").gameObject.SetActive(false);
        }

        private void SetTitle(int titleId)
        {
            // Title id 0 loads the default title sprite without a table lookup; any other id is
            // resolved through StaticHttpData to its sprite name.
            if(titleId == 0)
            {
                string path = ResourceManager.GetPath(false, true, "Title/0");
                TitleButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
                return;
            }
            TitleVo titleVo = Singleton<StaticHttpData>.Instance.getTitleById(titleId);
            string path1 = ResourceManager.GetPath(false, true, "Title/" + titleVo.title);
            TitleButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(path1);
        }
        /// <summary>
        /// Redraws the attribute panel from _data: stats, the ten slots, power, tier counters, the
        /// role model and the title. CheckAddition runs before ShowRoleCamera because the role call
        /// reads the counters.
        /// </summary>
        private void UpdateAttribte()
        {
            Txt_Fighting.text = _data.user.attack.ToString();
            Txt_Defense.text = _data.user.armor.ToString();
            Txt_Life.text = _data.user.hp.ToString();
            helmet.SetData(_data.equip.helmet);
            clothe.SetData(_data.equip.clothe);
            belt.SetData(_data.equip.belt);
            jade.SetData(_data.equip.jade);
            necklace.SetData(_data.equip.necklace);
            pant.SetData(_data.equip.pant);
            ring1.SetData(_data.equip.ring1);
            ring2.SetData(_data.equip.ring2);
            shoe.SetData(_data.equip.shoe);
            weapon.SetData(_data.equip.weapon);
            SetPower();
            CheckAddition();
            ShowRoleCamera();
			SetTitle(_data.user.currTitle);
        }

        /// <summary>
        /// 设置战斗力
        /// </summary>
        private void SetPower()
        {
            // Nothing is updated until the power widget holds a value, which OnStart sets.
            if(string.IsNullOrEmpty(Isv_power.value))
            {
                return;
            }
            int curPower = _typeNum[0];
            // Power is base power plus 10 per reforge, compared against the last shown value. For
            // example, 5030 shown and a new 5000 power with 4 reforges gives +10.
            int addPower = _data.user.MilitaryPower + _data.equip.reforgeNum * 10 - curPower;
            // The change flag passed to SetValue is set only for a nonzero change on the local
            // user's own data.
            Isv_power.SetValue(_data.user.MilitaryPower + _data.equip.reforgeNum * 10, addPower != 0 && _data.user.uid == Singleton<UserModel>.Instance.Uid);
            if (addPower == 0 || Singleton<UserModel>.Instance.Uid != _data.user.uid)
            {
                return;
            }
            // The stored value is updated only for the local user, so switching to another user
            // never leaves their power as the baseline.
            _typeNum[0] = _data.user.MilitaryPower + _data.equip.reforgeNum * 10;
            PlusNumGO.gameObject.SetActive(true); 
            if(addPower > 0)
            {
                PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(false);
            }
            else if(addPower < 0)
            {
                PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(true);
            }
            Isv_addPower.SetValue(Math.Abs(addPower));
            // The badge hides one second later; a second change inside that second is hidden by
            // the first timer.
            M6Main.Instance.DelayExecute(1.0f, () => { PlusNumGO.gameObject.SetActive(false); });
        }

        #region 显示隐藏3D角色或神兵
        private void ShowRoleCamera()
        {
            // Shows the role with the current sex, eternal and likewise ids and weapon item id, or
            // 0 when no weapon is worn. The final flag is true only when all ten items are Legend
            // and share a forge tier. Clicking the role opens the detail popup.
            UserVO user = _data.user;
            int weaponId = _data.equip.weapon == null ? 0 : _data.equip.weapon.itemId;
            _ui3dCamera.ShowRole(user.sex, this, user.eternal, user.likewise, weaponId, true,false,(_qualityGold == 10 && (_forgeAdd7 == 10 || _forgeAdd10 == 10)))
                .SetUserClick(ShowUserInfo);
        }

        private void HideRoleCamera()
        {
            // The Unity null check guards against the camera being destroyed before this view, for
            // example during a scene unload.
            if (_ui3dCamera)
            {
                _ui3dCamera.HideRole(this);
                _ui3dCamera.HideGodHead(this);
            }
        }

        private void ShowArtifact()
        {
            UpdateArtifact();
            Tran_Artifact.SetActive(true);
            
        }

        private void HideArtifact()
        {
            Tran_Artifact.SetActive(false);
        }
        #endregion

        #region 神兵系统
        /// <summary>
        /// Draws the artifact tab for the browsed id. The type picks the model prefix, back
        /// rotation and notice check. animType is 0 when the browsed id is the owned one, 1 below
        /// it and 2 above it. moveTo is passed to the camera as the slide direction: the left
        /// button sends 2 and the right button sends 1.
        /// </summary>
        private void UpdateArtifact(int moveTo = 1)
        {
            var ctr = this.Controller as AttributeController;
            int id = 0;
            string artifactName = "";
            Quaternion back;
            Vector3 initPos;
            bool noti;
            int animType = 0;
            // Eternal and mount have their own cases; likewise and any other type fall to the
            // default, which uses the weapon model.
            switch (_type)
            {
                case ArtifactType.eternal:
                    id = currentEternal;
                    artifactName = "wing_rank";
                    back = Quaternion.AngleAxis(270f, Vector3.right);
                    noti = ctr.ValidateShowEternal(null);
                    if (id < _data.user.eternal)
                    {
                        animType = 1;
                    }
                    else if (id > _data.user.eternal)
                    {
                        animType = 2;
                    }
                    break;
                case ArtifactType.mount:
                    id = currentMount;
                    back = Quaternion.AngleAxis(230f, Vector3.up);
                    artifactName = "horse_rank";
                    noti = ctr.ValidateShowMount(null);
                    if (id < _data.user.mount)
                    {
                        animType = 1;
                    }
                    else if (id > _data.user.mount)
                    {
                        animType = 2;
                    }
                    break;
                default:
                    id = currentLikewise;
                    back = Quaternion.identity;
                    artifactName = "weapon_rank";
                    noti = ctr.ValidateShowLikewise(null);
                    if (id < _data.user.likewise)
                    {
                        animType = 1;
                    }
                    else if (id > _data.user.likewise)
                    {
                        animType = 2;
                    }
                    break;
            }
            //设置左右按钮是否可用
            CheckLRBtn();
            //设置是否置灰

            Material grey = Resources.Load<Material>("Materials/Grey Material");

            // The browsed id must exist in the static artifact table, since the name, skill and
            // stats are read from it without a check.
            var curArtifact = Singleton<StaticHttpData>.Instance.GetArtifact(id);

            string path = ResourceManager.GetPath(false, true, "Artifact/name_" + curArtifact.sid);
            Img_ArtifactName.sprite = Resources.Load<Sprite>(path);
            var skill = Singleton<StaticHttpData>.Instance.GetSkill(curArtifact.skill_id);
            SkillImg.overrideSprite = Resources.Load<Sprite>("icon/Skills/" + skill.icon);
            // Listeners are cleared before adding, so repeated redraws leave only the listener for
            // the current skill.
            SkillBtn.onClick.RemoveAllListeners();
            SkillBtn.onClick.AddListener(() => { ClickSkill(curArtifact.skill_id); });
            //view
            if (curArtifact.next_id == 0 || MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser || animType != 0)
            {
                // Advancing is offered only on the owned tier with a next tier, in the user's own
                // view; previews of other tiers hide it.
                Btn_Advance.gameObject.SetActive(false);
            }
            else
            {
                Btn_Advance.gameObject.SetActive(true);
                // The advance label sprite is chosen by the numeric tab type, giving one label per
                // artifact line.
                path = ResourceManager.GetPath(false, true, "Artifact/advance_" + (int)_type);
                Btn_Advance.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
                Btn_Advance.GetComponent<ShowTipsIconItem>().Notice(noti);
            }

            UVI_ArtifactAdvanceLevel.SetCur(curArtifact.level);
            // Tiers above the owned one show their level image greyed, marking them as not yet
            // reached.
            if (animType == 2)
            {
                UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().material = grey;
            }
            else
            {
                UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().material = null;
            }

            // Shows the tier's power, with the change badge when it differs from the last value
            // shown for this tab.
            Isv_power.SetValue(curArtifact.MilitaryPower, _typeNum[(int)_type] != curArtifact.MilitaryPower);
            if (_typeNum[(int)_type] != curArtifact.MilitaryPower)
            {
                SetArtifactPower(curArtifact);
            }
            Txt_Fighting.text = curArtifact.attack.ToString();
            Txt_Defense.text = curArtifact.armor.ToString();
            Txt_Life.text = curArtifact.hp.ToString();
            // The model key is the prefix plus the tier level, for example "horse_rank" and level
            // 4 give "horse_rank4".
            artifactName += curArtifact.level;
            // Camera offset for each model key. Any key not listed, including levels above 10,
            // falls back to the weapon_rank1 position.
            switch (artifactName)
            {
                case "weapon_rank1":
                default:
                    initPos = new Vector3(0, -0.76f, 7f);
                    break;
                case "weapon_rank2":
                    initPos = new Vector3(0f, -0.88f, 8f);
                    break;
                case "weapon_rank3":
                    initPos = new Vector3(0f, -1f, 9.6f);
                    break;
                case "weapon_rank4":
                    initPos = new Vector3(0f, -1.14f, 11.4f);
                    break;
                case "weapon_rank5":
                    initPos = new Vector3(0f, -1.3f, 12.8f);
                    break;
                case "weapon_rank6":
                    initPos = new Vector3(0f, -1.3f, 14.4f);
                    break;
                case "weapon_rank7":
                    initPos = new Vector3(0f, -1.56f, 15.6f);
                    break;
                case "weapon_rank8":
                    initPos = new Vector3(0f, -1.6f, 17.2f);
                    break;
                case "weapon_rank9":
                    initPos = new Vector3(0f, -1.8f, 19.0f);
                    break;
                case "weapon_rank10":
                    initPos = new Vector3(0f, -2f, 20f);
                    break;
                case "wing_rank1":
                    initPos = new Vector3(0f, -0.2f, 15f);
                    break;
                case "wing_rank2":
                    initPos = new Vector3(0f, 0f, 18f);
                    break;
                case "wing_rank3":
                    initPos = new Vector3(0f, -0.2f, 15f);
                    break;
                case "wing_rank4":
                    initPos = new Vector3(0f, 0f, 24f);
                    break;
                case "wing_rank5":
                    initPos = new Vector3(0f, 0f, 23f);
                    break;
                case "wing_rank6":
                    initPos = new Vector3(0f, 0f, 21f);
                    break;
                case "wing_rank7":
                    initPos = new Vector3(0f, 0f, 20f);
                    break;
                case "wing_rank8":
                    initPos = new Vector3(0f, 0f, 21f);
                    break;
                case "wing_rank9":
                    initPos = new Vector3(0f, 0f, 24f);
                    break;
                case "wing_rank10":
                    initPos = new Vector3(0f, 0f, 24f);
                    break;
                case "horse_rank1":
                    initPos = new Vector3(0f, -1.54f, 10.7f);
                    break;
                case "horse_rank2":
                    initPos = new Vector3(0f, -1.88f, 13.20f);
                    break;
                case "horse_rank3":
                    initPos = new Vector3(0f, -1.48f, 10.7f);
                    break;
                case "horse_rank4":
                    initPos = new Vector3(0f, -2.3f, 10.46f);
                    break;
                case "horse_rank5":
                    initPos = new Vector3(0f, -1.9f, 13.97f);
                    break;
                case "horse_rank6":
                    initPos = new Vector3(0f, -2.4f, 14.00f);
                    break;
                case "horse_rank7":
                    initPos = new Vector3(0f, -2.4f, 12f);
                    break;
                case "horse_rank8":
                    initPos = new Vector3(0f, -2f, 10.6f);
                    break;
                case "horse_rank9":
                    initPos = new Vector3(0f, -2.42f, 13.8f);
                    break;
                case "horse_rank10":
                    initPos = new Vector3(0f, -2.4f, 13.8f);
                    break;
            }
            //神兵
            _ui3dCamera.ShowArtifact(artifactName, initPos, back, this, moveTo);
        }

        /// <summary>
        /// Opens a tip with the skill name, level and description in rich-text color tags, plus the
        /// next level's description when GetSkill returns one for next_id.
        /// </summary>
        private void ClickSkill(int skillid)
        {
            var skill = Singleton<StaticHttpData>.Instance.GetSkill(skillid);
            var nextSkill = Singleton<StaticHttpData>.Instance.GetSkill(skill.next_id);
            string content = string.Empty;
            content += string.Format("<color=#E30BFD>{0}</color>", skill.name);
            content += "  <color=#57F10B>Lv " + skill.level + "</color>\n";
            content += "技能说明：" + skill.desc;
            if (nextSkill != null)
            {
                content += "\n下级效果：" + nextSkill.desc;
            }
            DialogSystem.Instance.ShowTipsDialog(content, 500);
        }
        //设置神兵左右按钮的显隐
        private void CheckLRBtn()
        {
            //等级
            int lv = 0;
            // Uses the id modulo 1000 as the tier. Left is hidden below tier 2 and right above
            // tier 9. For example, id 2007 gives 7 with both buttons shown, and 2010 gives 10 with
            // right hidden.
            switch (_type)
            {
                case ArtifactType.eternal:
                    lv = currentEternal;
                    break;
                case ArtifactType.mount:
                    lv = currentMount;
                    break;
                case ArtifactType.likewise:
                    lv = currentLikewise;
                    break;
            }
            lv = lv % 1000;
            if (lv < 2)
            {
                ArtifactLeftBtn.gameObject.SetActive(false);
            }
            else
            {
                ArtifactLeftBtn.gameObject.SetActive(true);
            }

            if (lv > 9)
            {
                ArtifactRightBtn.gameObject.SetActive(false);
            }
            else
            {
                ArtifactRightBtn.gameObject.SetActive(true);
            }
            // Listeners are replaced on every redraw, so each button has exactly one click
            // handler.
            ArtifactLeftBtn.onClick.RemoveAllListeners();
            ArtifactLeftBtn.onClick.AddListener(ArtifactLeftBtnClick);
            ArtifactRightBtn.onClick.RemoveAllListeners();
            ArtifactRightBtn.onClick.AddListener(ArtifactRightBtnClick);
        }

        /// <summary>
        /// Moves the current line to the previous artifact id and redraws it sliding in direction
        /// 2.
        /// </summary>
        private void ArtifactLeftBtnClick()
        {
            switch (_type)
            {
                case ArtifactType.eternal:
                    currentEternal -= 1;
                    break;
                case ArtifactType.mount:
                    currentMount -= 1;
                    break;
                case ArtifactType.likewise:
                    currentLikewise -= 1;
                    break;
            }
            UpdateArtifact(2);
        }

        /// <summary>
        /// Moves the current line to the next artifact id and redraws it sliding in direction 1.
        /// </summary>
        private void ArtifactRightBtnClick()
        {
            switch (_type)
            {
                case ArtifactType.eternal:
                    currentEternal += 1;
                    break;
                case ArtifactType.mount:
                    currentMount += 1;
                    break;
                case ArtifactType.likewise:
                    currentLikewise += 1;
                    break;
            }
            UpdateArtifact(1);
        }

        /// <summary>
        /// 设置战力动画
        /// </summary>
        private void SetArtifactPower(ArtifactVO curArtifact)
        {
            // Like SetPower, but per artifact tab and without the own-user check. The stored slot
            // becomes the shown tier's power, so browsing tiers animates each difference.
            int curPower = _typeNum[(int)_type];
            int addPower = curArtifact.MilitaryPower - curPower;
            Isv_power.SetValue(curArtifact.MilitaryPower, addPower != 0);
            if (addPower == 0)
            {
                return;
            }
            _typeNum[(int)_type] = curArtifact.MilitaryPower;
            // Each call adds a pending timer, and the badge hides only when the last one ends. For
            // example, two clicks 0.5 seconds apart keep it visible until 1.5 seconds.
            delayTime++;
            PlusNumGO.gameObject.SetActive(true);
            if (addPower > 0)
            {
                PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(false);
            }
            else if (addPower < 0)
            {
                PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(true);
            }

            Isv_addPower.SetValue(Math.Abs(addPower));
            M6Main.Instance.DelayExecute(1.0f, () => { delayTime--; if (delayTime < 1) { PlusNumGO.gameObject.SetActive(false); } });
        }

        /// <summary>
        /// Removes the artifact model from the shared camera, guarded by a null check in case the
        /// camera is already gone.
        /// </summary>
        private void DestoryArtifact()
        {
            if (_ui3dCamera)
            {
                _ui3dCamera.DestoryArtifact(this);
            }
        }
        #endregion

        #region 主神系统
        /// <summary>
        /// Shows a godhead's 3D model and panel. With a list from the server it replaces
        /// _godheadList. With null, as from the left and right buttons, it keeps the earlier list,
        /// and if no godhead was shown yet it logs and stops. moveTo is the camera slide direction.
        /// </summary>
        private void ShowGodHead(GodHeadVO godHeadInfo, GodHeadVO[] godheadList = null,int moveTo = 1)
        {
            if (godheadList == null)
            {
                if (_godHeadInfo == null)
                {
                    MLogger.LogError("godHeadList Is Null");
                    return;
                }
            }
            else
            {
                _godheadList = godheadList.ToList();
            }
            Tran_GodHead.gameObject.SetActive(true);

            var backQuaternion = Quaternion.AngleAxis(180f, Vector3.up);
            var initPos = new Vector3(0, -2f, 12.3f);
            float scale = 1.0f;
            // Per-godhead facing angle and scale for the listed ini_ids; any other id keeps the
            // 180 degree default and scale 1.
            switch(godHeadInfo.godHood.ini_id)
            {
                case (1001):
                    backQuaternion = Quaternion.AngleAxis(176f, Vector3.up);
                    scale = 0.9f;
                    break;
                case (2001):
                    backQuaternion = Quaternion.AngleAxis(185f, Vector3.up);
                    scale = 0.8f;
                    break;
                case (3001):
                    backQuaternion = Quaternion.AngleAxis(200f, Vector3.up);
                    scale = 0.6f;
                    break;
                case (4001):
                    backQuaternion = Quaternion.AngleAxis(182f, Vector3.up);
                    scale = 0.6f;
                    break;
                case (5001):
                    backQuaternion = Quaternion.AngleAxis(167f, Vector3.up);
                    scale = 0.85f;
                    break;
                case (6001):
					backQuaternion = Quaternion.AngleAxis(170f, Vector3.up);
                    scale = 0.8f;
                    break;
                case (7001):
                    backQuaternion = Quaternion.AngleAxis(180f, Vector3.up);
                    scale = 0.6f;
                    break;
                case (8001):
                    backQuaternion = Quaternion.AngleAxis(185f, Vector3.up);
                    scale = 0.8f;
                    break;
            }

            var iniStar = Singleton<StaticHttpData>.Instance.GetGodHeadStarByIniId(godHeadInfo.godHood.ini_id, 1, 1);

            // The model name comes from the entry GetGodHeadStarByIniId returns for this ini_id
            // with arguments 1 and 1.
            _ui3dCamera.ShowGodhead(iniStar.model, initPos, backQuaternion, scale, this,moveTo);
            InitGodHeadView(godHeadInfo);
        }

        /// <summary>
        /// Hiding the godhead panel also brings back the power and bottom bars that the unlock
        /// panel hides.
        /// </summary>
        private void HideGodHead()
        {
            Tran_GodHead.gameObject.SetActive(false);
            ShowPowerView();
        }

        private void HidePowerView()
        {
            transform.FindChild("Pwoer").gameObject.SetActive(false);
            transform.FindChild("Bottom").gameObject.SetActive(false);
        }

        private void ShowPowerView()
        {
            transform.FindChild("Pwoer").gameObject.SetActive(true);
            transform.FindChild("Bottom").gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the previous godhead in _godheadList, wrapping from the first to the last. For
        /// example, ini_id 3001 gives index 2 and shows entry 1; ini_id 1001 gives 0, which wraps
        /// to Count and shows the last entry.
        /// </summary>
        private void GodHeadLeftBtnClick()
        {
            int id = _godHeadInfo.godHood.ini_id / 1000 - 1;
            if (id == 0)
            {
                id = _godheadList.Count;
            }
            ShowGodHead(_godheadList[id - 1], null, 2);
        }

        private void GodHeadRightBtnClick()
        {
            // Shows the next godhead, wrapping from the last to the first. For example, with 8
            // entries, ini_id 8001 gives 7, which becomes -1, so entry 0 is shown.
            int id = _godHeadInfo.godHood.ini_id / 1000 - 1;
            if (id == _godheadList.Count - 1)
            {
                id = -1;
            }
            ShowGodHead(_godheadList[id+1], null, 1);
        }

        /// <summary>
        /// Makes the given godhead current both here and in GodHeadController, rebinds the arrows
        /// and name image, then picks a state from its ttl. Above 1 it shows the countdown and
        /// still continues into the unlocked setup. Exactly 0 shows the unlock panel and returns.
        /// Any other value goes straight to the unlocked setup.
        /// </summary>
        private void InitGodHeadView(GodHeadVO godHeadInfo)
        {
            GodHeadTipsGO.gameObject.SetActive(false);

            _godHeadInfo = godHeadInfo;
            GodHeadController.Instance.GodHead = _godHeadInfo;
            _cdTime = _godHeadInfo.godHood.ttl;

            Godhead_LeftBtn.onClick.RemoveAllListeners();
            Godhead_LeftBtn.onClick.AddListener(GodHeadLeftBtnClick);

            Godhead_RightBtn.onClick.RemoveAllListeners();
            Godhead_RightBtn.onClick.AddListener(GodHeadRightBtnClick);

            string path = ResourceManager.GetPath(false, true, "Godhead/name_" + _godHeadInfo.godHood.ini_id);
            GodheadNameImg.sprite = Resources.Load<Sprite>(path);

            //激活状态
            //激活中
            if (_cdTime > 1)
            {
                SetGodHeadCountDown();
            }//未激活
            else if(_cdTime == 0)
            {
                // Not yet unlocked: only the unlock panel, star row and stats are drawn, and the
                // power slot is left unchanged.
                SetUnlockPanel();
                SetStarAndLv();
                return;
            }
            //激活完成
            _typeNum[(int)_type] = GodHeadController.Instance.GodHead.Power;
            // Unlocked: the godhead's power is stored as this tab's baseline before ShowUseGodHead
            // runs, so SetGodHeadPower finds no change and shows no badge.
            ShowPowerView();
            ShowUseGodHead();
        }

        /// <summary>
        /// Fills the unlock panel with the item needed to unlock this godhead. The unlock entry id
        /// is (ini_id / 1000 - 1) * 10 + 1; for example, 3001 gives 21. The button and icon are
        /// active when the user holds at least one of the item, and always in another user's view,
        /// where the button itself is hidden.
        /// </summary>
        private void SetUnlockPanel()
        {
            HidePowerView();

            UnlockGO.gameObject.SetActive(true);
            UseGO.gameObject.SetActive(false);
            int id = (_godHeadInfo.godHood.ini_id / 1000 - 1) * 10 + 1;
            var unlockItem = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(id);

            var itemVO = Singleton<StaticHttpData>.Instance.GetItem(unlockItem.item_id);

            // An item whose icon field is "0" uses the fixed item_1 icon instead.
            if(itemVO.icon == "0")
            {
                UnlockItemIcon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                UnlockItemIcon.overrideSprite = Resources.Load("icon/" + itemVO.icon, typeof(Sprite)) as Sprite;
            }
            UnlockItemIcon.SetNativeSize();
            //可用
            if (Singleton<PackageModel>.Instance.GetItemNumById(unlockItem.item_id, true) > 0 || MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                // The effect frame is cleared before the quality frame is applied, so no frame or
                // effect is left over from the last godhead shown.
                UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                if(UnlockItemEffect!=null)
                {
                    UnlockItemEffect.DestoryEffect();
                }
                // The frame sprite follows item quality. Rare and Legend also get an animated
                // overlay from their own texture; any other quality gets no frame.
                switch (itemVO.quality)
                {
                    case ItemQuality.Normal:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case ItemQuality.Good:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case ItemQuality.Rare:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        UnlockItemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                        break;
                    case ItemQuality.Legend:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        UnlockItemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                        break;
                }
				if(MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
				{
					UnlockButton.gameObject.SetActive(false);
				}
				else
				{
					UnlockButton.gameObject.SetActive(true);
					UnlockButton.GetComponent<Image>().material = null;
        	        UnlockButton.transform.GetChild(0).GetComponent<Image>().material = null;
                	UnlockButton.interactable = true;
                	UnlockButton.onClick.RemoveAllListeners();
                	UnlockButton.onClick.AddListener(UnlockGodHeadBtn);
				}
                UnlockItemIcon.material = null;

                // Tapping the item opens its tips in read-only mode, and does nothing in another
                // user's view.
                UnlockItemEffect.GetComponent<Button>().onClick.RemoveAllListeners();
                UnlockItemEffect.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if(MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                    {
                        return;
                    }
                    DialogSystem.Instance.ShowItemTipsDialog(Singleton<PackageModel>.Instance.GetItemByItemId(unlockItem.item_id), null, PropsController.PropsButton.NullBtn);
                });
            }
            else
            {
				// Without the item, the unlock button is greyed and disabled, and the icon is
				// greyed with its effect and tap handler removed.
				if(MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
				{
					UnlockButton.gameObject.SetActive(false);
				}
				else
				{
                	UnlockButton.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                	UnlockButton.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                	UnlockButton.interactable = false;
				}
                UnlockItemIcon.material = Resources.Load<Material>("Materials/Grey Material");
                UnlockItemEffect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                UnlockItemEffect.DestoryEffect();
                UnlockItemEffect.GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
        
        /// <summary>
        /// Sends the unlock request for the shown godhead. The response's godhood object becomes a
        /// new GodHeadVO, its ttl starts the seal countdown, and the use panel is drawn from it.
        /// </summary>
        private void UnlockGodHeadBtn()
        {
            AttributeController.Instance.UnlockGodHead(_godHeadInfo.godHood.ini_id,
                    (data) =>
                    {
                        GodHeadVO godHeadNow = new GodHeadVO();
                        // Only godHood is filled from the response; this new object replaces the
                        // controller's godhead, which UpdateGodHead then reads.
                        godHeadNow.godHood = data["godhood"].GetType<GodHeadInfo>();
                        _cdTime = (int)data["godhood"]["ttl"];
                        GodHeadController.Instance.GodHead = godHeadNow;
                        AttributeController.Instance.View.ShowPowerView();
                        // When the user had no godhead, the unlocked one also becomes the equipped
                        // one, so the later ini_id comparison in ShowUseGodHead has data to
                        // compare.
                        if (_data.godHoodInfo == null)
                        {
                            _data.godHoodInfo = godHeadNow;
                        }
                        ShowUseGodHead();
                    });
        }

        /// <summary>
        /// Draws the unlocked state and switches from the unlock panel to the use panel. In another
        /// user's view all action buttons are hidden; otherwise the level-up and equip buttons are
        /// wired.
        /// </summary>
        private void ShowUseGodHead()
        {
            UpdateGodHead();
            
            UseGO.SetActive(true);
            UnlockGO.SetActive(false);
			if(MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
			{
				UnlockButton.gameObject.SetActive(false);
				StarLevelUpButton.gameObject.SetActive(false);
                GodheadEquipBtn.gameObject.SetActive(false);
			}
			else
			{
				StarLevelUpButton.onClick.RemoveAllListeners();
            	StarLevelUpButton.onClick.AddListener(() =>
                    AttributeController.Instance.ShowGodHeadAdvance(_godHeadInfo));
            	// The equip button is disabled and greyed when the shown godhead is already the
            	// equipped one in _data.
            	if (_data.godHoodInfo.godHood.ini_id == _godHeadInfo.godHood.ini_id)
            	{
                	GodheadEquipBtn.interactable = false;
                	GodheadEquipBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                	GodheadEquipBtn.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            	}
            	else
            	{
                	GodheadEquipBtn.interactable = true;
                	GodheadEquipBtn.GetComponent<Image>().material = null;
                	GodheadEquipBtn.transform.GetChild(0).GetComponent<Image>().material = null;
                	GodheadEquipBtn.onClick.RemoveAllListeners();
                	// After a successful switch, a confirmation shows, _data records the new
                	// equipped godhead, and the button greys out, without redrawing the rest of
                	// the panel.
                	GodheadEquipBtn.onClick.AddListener(() =>
                    	AttributeController.Instance.SwithGodHead(_godHeadInfo.godHood.ini_id, () =>
                        {
                            DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("attribute", "equipGodHead"));
                            _data.godHoodInfo = _godHeadInfo;
                            GodheadEquipBtn.interactable = false;
                            GodheadEquipBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                            GodheadEquipBtn.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                        }));
            	}
			}
        }
        //每秒取一次服务器时间，做cd计时.封印时间
        private void Update()
        {
            // Unity calls this every frame. It only ticks while _cdTime is positive, and it
            // redraws once the server clock has moved past _serverTime.
            if(_cdTime < 1)
            {
                return;
            }
            if (TimeManager.NowServer - _serverTime > 0)
            {
                // The elapsed server time is subtracted as seconds. For example, _cdTime 120 with
                // the clock 1 ahead becomes 119, and SetGodHeadCountDown then moves _serverTime
                // forward.
                _cdTime -= (int)(TimeManager.NowServer - _serverTime);
                SetGodHeadCountDown();
            }
        }

        private void SetCountDown()
        {
            // A positive ttl on a godhead above level 1 is dropped to 0 and the banner hidden. At
            // level 1 the countdown is drawn.
            if (_cdTime > 0)
            {
                if (_godHeadInfo.godHood.lv > 1)
                {
                    _cdTime = 0;
                    GodHeadTipsGO.gameObject.SetActive(false);
                }
                else
                {
                    SetGodHeadCountDown();
                }
            }
        }
        /// <summary>
        /// Shows the seal banner with hours, minutes and seconds, folding whole days into hours.
        /// For example, 90061 seconds gives 25, 01 and 01.
        /// </summary>
        private void SetGodHeadCountDown()
        {
            GodHeadTipsGO.gameObject.SetActive(true);
            TimeSpan time = new TimeSpan(0, 0, _cdTime);
            _serverTime = TimeManager.NowServer;
            GodHeadTipsText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("attribute", "godhead seal", (time.Days * 24 + time.Hours).ToString("D2"), time.Minutes.ToString("D2"), time.Seconds.ToString("D2"));

            if (_cdTime < 1)
            {
				// When the countdown reaches zero, the controller reopens the godhead tab so it
				// reloads in its new state.
				AttributeController.Instance.Show(ArtifactType.godhead);
            }
        }
        /// <summary>
        /// 更新神格状态设置
        /// </summary>
        public void UpdateGodHead()
        {
            // Redraws the use panel from the controller's current godhead: power, stars, countdown
            // state and the six equipment and skill slots.
            _godHeadInfo = GodHeadController.Instance.GodHead;
            //v4替换初始ttl为-1
            if (_godHeadInfo.godHood.lv > 1)
            {
                // Godheads above level 1 set ttl to -1, which stops the countdown in Update and
                // makes SetCountDown do nothing.
                _cdTime = -1;
            }
            SetGodHeadPower();
            SetStarAndLv();
            SetCountDown();
            SetGodHeadEquip(GodhHead_weapon, _godHeadInfo.equip.weapon);
            SetGodHeadEquip(GodHead_clothe, _godHeadInfo.equip.clothe);
            SetGodHeadEquip(GodHead_belt, _godHeadInfo.equip.belt);
            SetGodHeadEquip(Godhead_Skill1, _godHeadInfo.equip.skill1);
            SetGodHeadEquip(Godhead_Skill2, _godHeadInfo.equip.skill2);
            SetGodHeadEquip(Godhead_Skill3, _godHeadInfo.equip.skill3);
        }
        /// <summary>
        /// 设置神格装备技能
        /// </summary>
        /// <param name="itemPart">装备的那个位置</param>
        /// <param name="showItem">设置为谁</param>
        private void SetGodHeadEquip(ItemIconView itemPart,PackageInfoVO showItem)
        {
            // Binds one godhead slot by its GameObject name to the matching subtype in the
            // package. Skill slots also carry their position, 1 to 3, for the equip call. An empty
            // slot gets an add icon only when candidates exist; otherwise it is left as it was. A
            // filled slot opens the replacement list.
            int SkillPos = 0;
            List<PackageInfoVO> ItemList = new List<PackageInfoVO>(); 
            switch(itemPart.name)
            {
                case "weapon":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, (int)GodHeadSubType.Weapon);
                    break;
                case "clothe":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, (int)GodHeadSubType.Cloth);
                    break;
                case "belt":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, (int)GodHeadSubType.Belt);
                    break;
                case "skill1":
                    SkillPos = 1;
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, (int)GodHeadSubType.SkillBook);
                    break;
                case "skill2":
                    SkillPos  = 2;
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, (int)GodHeadSubType.SkillBook);
                    break;
                case "skill3":
                    SkillPos  = 3;
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, (int)GodHeadSubType.SkillBook);
                    break;
            }

            if(showItem == null)
            {
                if(ItemList.Count!=0)
                {
                    itemPart.InitAddIcon(
                        (obj) =>
                        {
							if(MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
							{
								return;
							}
                            // The candidate list is captured when the slot is bound, so items
                            // gained later appear only after the next UpdateGodHead.
                            DialogSystem.Instance.ShowAttrWeaponList(ItemList.ToArray(), 
                                (equip) =>
                                {
                                    AttributeController.Instance.EquipGodHead(equip, SkillPos, _godHeadInfo.godHood.ini_id);
                                });
                        });
                }
            }
            else
            {
                itemPart.Init(showItem, (equip,obj) =>
                              {
                                  if(MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                                  {
                                      return;
                                  }
                                  DialogSystem.Instance.ShowAttrHasWeaponList(ItemList.ToArray(),equip,
                                  (choose) =>
                                  {
                                      AttributeController.Instance.EquipGodHead(choose, SkillPos, _godHeadInfo.godHood.ini_id);
                                  });
                              });
            }
        }

        /// <summary>
        /// Shows the godhead's level image and stats, then fills the first star-count images with
        /// filled stars and the rest up to ten with empty ones. For example, 3 stars give 3 filled
        /// and 7 empty.
        /// </summary>
        private void SetStarAndLv()
        {
            UVI_GodHeadAdvanceLevel.SetCur(_godHeadInfo.godHood.lv);
            Txt_Fighting.text = _godHeadInfo.godHood.attack.ToString();
            Txt_Defense.text = _godHeadInfo.godHood.armor.ToString();
            Txt_Life.text = _godHeadInfo.godHood.hp.ToString();

            for (int i = 0; i < _godHeadInfo.godHood.star; i++)
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_star"); ;
            }
            for (int i = _godHeadInfo.godHood.star; i < 10; i++)
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_noStar"); ;
            }
        }
        
        /// <summary>
        /// 设置战斗力
        /// </summary>
        private void SetGodHeadPower()
        {
            // Same change badge as SetPower, keyed to the current tab's slot; the badge hides
            // after one second.
            int curPower = _typeNum[(int)_type];
            int addPower = _godHeadInfo.Power - curPower;
            Isv_power.SetValue(_godHeadInfo.Power, addPower != 0);
            if (addPower == 0)
            {
                return;
            }
            _typeNum[(int)_type] = _godHeadInfo.Power;
            PlusNumGO.gameObject.SetActive(true);
            if (addPower > 0)
            {
                PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(false);
            }
            else if (addPower < 0)
            {
                PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(true);
            }
            Isv_addPower.SetValue(Math.Abs(addPower));
            M6Main.Instance.DelayExecute(1.0f, () => { PlusNumGO.gameObject.SetActive(false); });
        }

        #endregion

        /// <summary>
        /// Releases this view's hooks on the shared camera when the view is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _ui3dCamera.DestoryCallback();
        }
    }
}

/*
 * Drives the forge screen, where the player picks an equipped item and strengthens or advances it,
 * or opens the mosaic, reforge and compose sub-panels. Each tab handler moves the selection marker
 * to its button, clears ButtomPanel and instantiates one prefab into it. Picking an item in the
 * weapon-list dialog calls back into StrengChooseEndView or AdvanceChooseEndView, which store
 * ChooseEquip and ChooseEquipType for the later server request. OnBtnClick sends Equip.levelUp or
 * Equip.advance; on success it updates the local item, plays an effect and re-renders the panel
 * when the effect ends. While an effect plays, isShowEffect makes InitForgeWithOutWeapon,
 * InitAdvanceWithOutWeapon and OnBtnClick return early, and two validators tell
 * ShowIconTipsController when a badge should show.
 */
using System;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.View.Forge;
using LitJson;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Config;
namespace Galletor.Hunter.Controller.Forge
{
    /// <summary>
    /// Singleton controller bound to a ForgeView; all panel state lives in its fields and is kept
    /// between visits to the screen.
    /// </summary>
    public class ForgeController : BasicSceneController<ForgeView>
    {
        /// <summary>
        /// Fixed level labels written into the preview items of the choose views; they are not
        /// derived from any item data.
        /// </summary>
        private const string LV90 = "LV.90";
        private const string LV100 = "LV.100";
        /// <summary>
        /// Tab button whose "Choose" child is currently shown as selected; null until the first tab
        /// is opened, so every switch checks it before hiding the old marker.
        /// </summary>
        private Button currentBtn = null;

        /// <summary>
        /// Built when the type is first used, which also runs the constructor and so registers both
        /// badge validators.
        /// </summary>
        private static readonly ForgeController mInstance = new ForgeController();

        /// <summary>
        /// Selects which server action OnBtnClick sends; only Streng and Advance lead to a request,
        /// and the other values are only set by their tab handlers.
        /// </summary>
        public enum ForgePanelType
        {
            Streng = 0,
            Advance = 1,
            Mosaic = 2,
            Sophistication = 3,        
            Compose = 4,           
        }

        /// <summary>
        /// Item picked in the weapon-list dialog; StrengEquip and AdvanceEquip change this same
        /// object, so the re-render and UserModel.SetUserEquipment see the new level or item id.
        /// </summary>
        private PackageInfoVO ChooseEquip;
        /// <summary>
        /// Slot of the chosen item; its enum name is sent as the "type" field of both forge
        /// requests.
        /// </summary>
        private EquipmentPart ChooseEquipType;

        public ForgePanelType PanelType = ForgePanelType.Streng;

        /// <summary>
        /// Player attributes passed to the weapon-list dialog; loaded lazily because the choose
        /// callbacks can run before either Init method.
        /// </summary>
        private AttrUserInfoVO User;

        public enum ResultType
        {
            StrengSuccess = 0,
            StrengFail = 1,
            WeaponAdvance = 2,
            GoldWeaponAdvance = 3
        }

        /// <summary>
        /// Registers the two badge validators by button name, so ShowIconTipsController can
        /// evaluate them when it needs to.
        /// </summary>
        public ForgeController()
            : base()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng);
        }

        /// <summary>
        /// Strengthen tab entry point, also hooked to Streng_Btn in OnBind: shows the view, resets
        /// the tab to Streng and puts an empty choose prompt in the bottom panel.
        /// </summary>
        public void InitForgeWithOutWeapon()
        {
            if (isShowEffect) return;
            User = UserModel.Instance.AttrUserInfoVO;
            this.View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            PanelType = ForgePanelType.Streng;
            if (currentBtn != null)
            {
                currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            currentBtn = this.View.Streng_Btn;
            currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            // Clearing must come first: SetStrengChooseView reads child 0 of ButtomPanel and
            // expects it to be the prompt created on the next line.
            RemoveAllChild(this.View.ButtomPanel);
            CreateUi("GUI/Forge/ChooseEquip", this.View.ButtomPanel);
            SetStrengChooseView();
        }

        /// <summary>
        /// Advance tab entry point, the same sequence as InitForgeWithOutWeapon but with the
        /// Advance button, panel type and prompt texts.
        /// </summary>
        public void InitAdvanceWithOutWeapon()
        {
            if (isShowEffect) return;
            User = UserModel.Instance.AttrUserInfoVO;
            this.View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            PanelType = ForgePanelType.Advance;
            if (currentBtn != null)
            {
                currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            currentBtn = this.View.Advance_Btn;
            currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            RemoveAllChild(this.View.ButtomPanel);
            CreateUi("GUI/Forge/ChooseEquip", this.View.ButtomPanel);
            SetAdvanceChooseView();
        }

        /// <summary>
        /// Fills the choose prompt with strengthen texts and sample previews, and makes the top
        /// slot open the weapon list with StrengChooseEndView as the callback.
        /// </summary>
        private void SetStrengChooseView()
        {
            GameObject chooseView = this.View.ButtomPanel.transform.GetChild(0).gameObject;
            if (chooseView == null) return;
            chooseView.transform.FindChild("IntroduceTxt").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "streng tips1");
            chooseView.transform.FindChild("Browse/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "streng tips2");
            chooseView.transform.FindChild("Browse/BrowsItem1/Level").GetComponent<Text>().text = LV90;
            chooseView.transform.FindChild("Browse/BrowsItem2/Level").GetComponent<Text>().text = LV90;
            chooseView.transform.FindChild("Browse/BrowsItem1/Diamond").gameObject.SetActive(false);
            chooseView.transform.FindChild("Browse/BrowsItem1/Text").gameObject.SetActive(true);
            chooseView.transform.FindChild("Browse/BrowsItem1/Text").GetComponent<Text>().text = "+9";
            chooseView.transform.FindChild("Browse/BrowsItem2/icon").gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/equip_10");

            // Assigning onClick replaces any earlier handler on this listener, so reopening the
            // tab doesn't stack clicks.
            EventTriggerListener.Get(chooseView.transform.FindChild("TopItem").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                DialogSystem.Instance.ShowAllWeaponList(User, StrengChooseEndView);
            };
            // The tutorial pointer is placed on the top slot only while the equip level-up guide
            // is active, the Streng tab is selected and the user owns equipment; otherwise any
            // existing pointer is removed.
            if (PackageController.Instance.equip_levelup_guide
                && currentBtn == this.View.Streng_Btn
                && UserModel.Instance.HasEquipments)
            {
                NewHandsController.Instance.SetPointByGO(chooseView.transform.FindChild("TopItem").gameObject, false, this.View.transform);
            }
            else
            {
                NewHandsController.Instance.DestoryPoint();
            }
        }

        /// <summary>
        /// Advance version of the choose prompt: the second preview shows LV.100 and a diamond
        /// marker instead of a "+N" label.
        /// </summary>
        private void SetAdvanceChooseView()
        {
            GameObject chooseView = this.View.ButtomPanel.transform.GetChild(0).gameObject;
            if (chooseView == null) return;
            chooseView.transform.FindChild("IntroduceTxt").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "advance tips1");
            chooseView.transform.FindChild("Browse/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "advance tips2");
            chooseView.transform.FindChild("Browse/BrowsItem1/Level").GetComponent<Text>().text = LV90;
            chooseView.transform.FindChild("Browse/BrowsItem2/Level").GetComponent<Text>().text = LV100;
            chooseView.transform.FindChild("Browse/BrowsItem1/Diamond").gameObject.SetActive(true);
            chooseView.transform.FindChild("Browse/BrowsItem1/Text").gameObject.SetActive(false);
            chooseView.transform.FindChild("Browse/BrowsItem2/icon").gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/equip_11");

            EventTriggerListener.Get(chooseView.transform.FindChild("TopItem").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                DialogSystem.Instance.ShowAllWeaponList(User, AdvanceChooseEndView);
            };
            // Unlike the strengthen prompt, this tab never places the guide pointer; it only
            // removes it while the guide is active.
            if (PackageController.Instance.equip_levelup_guide)
            {
                NewHandsController.Instance.DestoryPoint();
            }
        }

        /// <summary>
        /// Weapon-list callback for strengthening; it can also be reached from the effect callback
        /// and from the max view, so it reopens the view and reselects the Streng tab itself when
        /// needed.
        /// </summary>
        public void StrengChooseEndView(EquipmentPart type, PackageInfoVO choose)
        {
            ChooseEquip = choose;
            ChooseEquipType = type;
            EquipmentVO equip = new EquipmentVO(choose);
            this.View.PowerNum.SetPowerNum(equip.Power);
            if (User == null) User = UserModel.Instance.AttrUserInfoVO;
            if (!this.View.IsVisible)
            {
                this.View.Show();
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            }
            PanelType = ForgePanelType.Streng;
            // The marker is only moved when another tab was selected, so repeated re-renders after
            // each success leave it alone.
            if (currentBtn != this.View.Streng_Btn)
            {
                if (currentBtn != null)
                {
                    currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
                }
                currentBtn = this.View.Streng_Btn;
                currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            }
            // Level 10 is the strengthen cap here: for example an item at +10 gets the max view,
            // whose button leads on to advancing, instead of the strengthen panel.
            if (ChooseEquip.level >= 10)
            {
                StrengMaxView();
                return;
            }
            RemoveAllChild(this.View.ButtomPanel);
            GameObject showEquip = CreateUi("GUI/Forge/ShowEquip", this.View.ButtomPanel);
            showEquip.GetComponent<ShowEquipView>().SetStrengInfo(ChooseEquip);
            
            // The top item of the detail panel reopens the weapon list, so another item can be
            // picked without leaving the tab.
            EventTriggerListener.Get(showEquip.transform.FindChild("TopView/TopItem").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                DialogSystem.Instance.ShowAllWeaponList(User, StrengChooseEndView);
            };
        }

        /// <summary>
        /// Weapon-list callback for advancing; it mirrors StrengChooseEndView but reads power from
        /// the item's own EquipmentVO and checks the advance table instead of the level.
        /// </summary>
        public void AdvanceChooseEndView(EquipmentPart type, PackageInfoVO choose)
        {
            ChooseEquip = choose;
            ChooseEquipType = type;
            this.View.PowerNum.SetPowerNum(ChooseEquip.EquipmentVO.Power);
            if (User == null) User = UserModel.Instance.AttrUserInfoVO;
            if (!this.View.IsVisible)
            {
                this.View.Show();
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            }
            PanelType = ForgePanelType.Advance;
            if (currentBtn != this.View.Advance_Btn)
            {
                if (currentBtn != null)
                {
                    currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
                }
                currentBtn = this.View.Advance_Btn;
                currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            }

            // A next_id of 0 in the advance table means the item has no further stage, so the
            // no-max view is shown instead of the advance panel.
            AdvanceVO advance = StaticHttpData.Instance.GetAdvance(ChooseEquip.itemId);
            if (advance.next_id == 0)
            {
                AdvanceNoMaxView();
                return;
            }

            RemoveAllChild(this.View.ButtomPanel);
            GameObject showEquip = CreateUi("GUI/Forge/ShowEquip", this.View.ButtomPanel);
            showEquip.GetComponent<ShowEquipView>().SetAdvanceInfo(ChooseEquip);
            // In the advance layout the clickable item sits under AdvanceItem/TopItemBefore, not
            // directly under TopView.
            EventTriggerListener.Get(showEquip.transform.FindChild("TopView/AdvanceItem/TopItemBefore").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                DialogSystem.Instance.ShowAllWeaponList(User, AdvanceChooseEndView);
            };
        }

        /// <summary>
        /// Panel for an item at the strengthen cap: shows the item card and a message with the item
        /// level plus 10, and its button re-enters the advance flow with the same item.
        /// </summary>
        private void StrengMaxView()
        {
            RemoveAllChild(this.View.ButtomPanel);
            GameObject maxView = CreateUi("GUI/Forge/EquipMax", this.View.ButtomPanel);
            SetItemIcon(maxView.transform.FindChild("TopItem").gameObject);
            EventTriggerListener.Get(maxView.transform.FindChild("TopItem").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                DialogSystem.Instance.ShowAllWeaponList(User, StrengChooseEndView);
            };
            // For example an item of level 90 gives 100 in the message, the same player level that
            // ValidateShowBuildAdvance requires before advancing.
            maxView.transform.FindChild("Info/IntroText").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("forge", "streng max", ChooseEquip.ItemVO.level + 10);
            maxView.transform.FindChild("UseBtn/advance").gameObject.SetActive(true);

            EventTriggerListener.Get(maxView.transform.FindChild("UseBtn").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                AdvanceChooseEndView(ChooseEquipType, ChooseEquip);
            };
        }

        /// <summary>
        /// Panel for an item with no further advance stage; its button goes back to the strengthen
        /// flow with the same item.
        /// </summary>
        private void AdvanceNoMaxView()
        {
            RemoveAllChild(this.View.ButtomPanel);
            GameObject maxView = CreateUi("GUI/Forge/EquipMax", this.View.ButtomPanel);
            SetItemIcon(maxView.transform.FindChild("TopItem").gameObject);
            EventTriggerListener.Get(maxView.transform.FindChild("TopItem").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                DialogSystem.Instance.ShowAllWeaponList(User, AdvanceChooseEndView);
            };
            // The star list is hidden here because this layout is shared with StrengMaxView.
            maxView.transform.FindChild("Info/starList").gameObject.SetActive(false);
            maxView.transform.FindChild("Info/IntroText").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "advance max");
            maxView.transform.FindChild("UseBtn/streng").gameObject.SetActive(true);

            EventTriggerListener.Get(maxView.transform.FindChild("UseBtn").gameObject).onClick = (go) =>
            {
                AudioManager.Instance.PlayClick();
                StrengChooseEndView(ChooseEquipType, ChooseEquip);
            };
        }

        /// <summary>
        /// Fills an item card from ChooseEquip: icon, item level, name, a "+N" label below
        /// strengthen level 10 or a diamond marker at 10 and above, and a frame sprite chosen by
        /// quality.
        /// </summary>
        private void SetItemIcon(GameObject o)
        {
            Image iconImage = o.transform.FindChild("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the icon/item_1 sprite instead of loading an
            // "icon/0" path.
            if (ChooseEquip.ItemVO.icon == "0")
            {
                iconImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                iconImage.overrideSprite = Resources.Load("icon/" + ChooseEquip.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            Text level = o.transform.FindChild("Level").GetComponent<Text>();
            level.text = String.Format("LV.{0}", ChooseEquip.ItemVO.level);
            o.transform.FindChild("Name").GetComponent<Text>().text = ChooseEquip.ItemVO.name;
            if (ChooseEquip.level < 10)
            {
                o.transform.FindChild("Plus").gameObject.SetActive(true);
                o.transform.FindChild("Diamond").gameObject.SetActive(false);
                o.transform.FindChild("Plus").GetComponent<Text>().text = String.Format("+{0}", ChooseEquip.level);
            }
            else
            {
                o.transform.FindChild("Plus").gameObject.SetActive(false);
                o.transform.FindChild("Diamond").gameObject.SetActive(true);
            }
            // The card object is reused between selections, so an existing UV effect is cleared
            // and reconfigured rather than adding a second component.
            UIUVEffectItem effect = o.GetComponent<UIUVEffectItem>();
            if (null != effect)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = o.AddComponent<UIUVEffectItem>();
            }
            // Only Rare and Legend items get a configured UV animation; the other qualities just
            // swap the frame sprite, and a quality outside these cases leaves the frame unchanged.
            switch (ChooseEquip.ItemVO.quality)
            {
                case 0:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Normal:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f,1.2f,1.2f), 16, 14, true);
                    break;
                case ItemQuality.Legend:
                    o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
            }
        }

        #region Events Handler
        /// <summary>
        /// Action button of the bottom panel; it is ignored while an effect plays so the same item
        /// cannot be sent twice before the result is shown.
        /// </summary>
        public void OnBtnClick()
        {
            if (isShowEffect) return;
            if (PanelType == ForgePanelType.Advance)
            {
                AdvanceEquip();
            }
            else if (PanelType == ForgePanelType.Streng)
            {
                StrengEquip();
            }
        }

        /// <summary>
        /// Sends a strengthen request for the chosen slot; flag 1 is success and flag 2 failure,
        /// and only success changes local data.
        /// </summary>
        private void StrengEquip()
        {
            WWWForm form = new WWWForm();
            form.AddField("type", ChooseEquipType.ToString());
            HTTP.JsonAct("?act=Equip.levelUp", form, ret =>
            {
                int result = ret.data["flag"].GetType<int>();
                if (result == 1)
                {
                    // The level is raised locally and not read back from the response, so
                    // ChooseEquip and the saved equipment stay in step with the server only
                    // through this increment.
                    ChooseEquip.level++;
                    AudioManager.Instance.PlayStWin();
                    // The panel is rebuilt only when the effect timer fires, so the success effect
                    // plays over the old panel first.
                    CreateEffect("VFX/u_qjc", this.View.ButtomPanel, ()=>
                    {
                        StrengChooseEndView(ChooseEquipType, ChooseEquip);
                    });

                    EquipmentVO equip = new EquipmentVO(ChooseEquip);

                    this.View.PowerNum.gameObject.SetActive(true);
                    this.View.PowerNum.SetPowerNum(equip.Power, 1.5f);

                    // Hides the power number after the same 1.5 s that SetPowerNum is given.
                    M6Main.Instance.DelayExecute(1.5f, () =>
                    {
                        this.View.PowerNum.gameObject.SetActive(false);
                    });

                    UserModel.Instance.SetUserEquipment(ChooseEquipType, ChooseEquip);
                }
                else if (result == 2)
                {
                    AudioManager.Instance.PlayStLose();
                    CreateEffect("VFX/u_qjs", this.View.ButtomPanel);
                }
                // Badges are recomputed after every reply, success or failure, since gem counts
                // and levels may have changed.
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng(null));
                // Item counts in the package are updated only if the reply has a packageChange
                // entry.
                if (ret.Data.Contains("packageChange"))
                {
                    PackageModel.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                }
                // The first strengthen during the guide tells the server the equip_levelup guide
                // step is done; the local flag and pointer are cleared only after that reply.
                if (PackageController.Instance.equip_levelup_guide == true)
                {
                    WWWForm form1 = new WWWForm();
                    form1.AddField("type", "equip_levelup");
                    HTTP.JsonAct("?act=User.updateGuide", form1, (retdate) =>
                    {
                        PackageController.Instance.equip_levelup_guide = false;
                        NewHandsController.Instance.DestoryPoint();
                        NewHandsController.Instance.DestoryTips();
                    }, true, false);
                }
            }, true, false);
        }

        /// <summary>
        /// Sends an advance request for the chosen slot, with the same flag meanings as
        /// StrengEquip.
        /// </summary>
        private void AdvanceEquip()
        {
            WWWForm form = new WWWForm();
            form.AddField("type", ChooseEquipType.ToString());
            HTTP.JsonAct("?act=Equip.advance", form, ret =>
            {
                int result = ret.data["flag"].GetType<int>();
                if (result == 1)
                {
                   // Advancing replaces the item id with the next stage from the static advance
                   // table, so the re-render and badge checks look up the new stage.
                   ChooseEquip.itemId = StaticHttpData.Instance.GetAdvance(ChooseEquip.itemId).next_id;
                    AudioManager.Instance.PlayStWin();
                    CreateEffect("VFX/u_jinjiechenggong", this.View.ButtomPanel, ()=>
                    {
                        AdvanceChooseEndView(ChooseEquipType, ChooseEquip);
                    });
                    EquipmentVO equip = new EquipmentVO(ChooseEquip);

                    this.View.PowerNum.gameObject.SetActive(true);
                    this.View.PowerNum.SetPowerNum(equip.Power, 1.5f);

                    // Hides the power number 1500 ms of server time later through an alarm instead
                    // of a delayed call.
                    registerAlarm(TimeManager.NowServerMs + 1500);

                    UserModel.Instance.SetUserEquipment(ChooseEquipType, ChooseEquip);

                }
                else if (result == 2)
                {
                    AudioManager.Instance.PlayStLose();
                    CreateEffect("VFX/u_sjs", this.View.ButtomPanel);
                }
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng(null));
                if (ret.Data.Contains("packageChange"))
                {
                    PackageModel.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                }
            }, true, false);
        }

        /// <summary>
        /// Keeps at most one pending hide alarm: a new success cancels the earlier alarm, so the
        /// number stays visible for the full time after the latest advance.
        /// </summary>
        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, () => 
            {
                this.View.PowerNum.gameObject.SetActive(false);
            });

            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
        /// <summary>
        /// Timer of the latest effect; CreateEffect overwrites it on each call.
        /// </summary>
        public Timer _Timer;
        /// <summary>
        /// True from the start of CreateEffect until its timer fires.
        /// </summary>
        public bool isShowEffect = false;

        private Alarm _lastAlarm;

        /// <summary>
        /// Reforge tab: below the unlock level of the Reforge module it only shows a message built
        /// from the system name and that level, and the current tab stays as it is.
        /// </summary>
        private void ChangeBtn()
        {
            UnlockSystemVO us1 = StaticHttpData.Instance.GetUnlockSystem(Config.ModuleEnum.Reforge);
            if (UserModel.Instance.Level < us1.unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(String.Format("{0}功能Lv{1}开启！", us1.system, us1.unlock_lv));
                return;
            }
            PanelType = ForgePanelType.Sophistication;
            if (currentBtn != null)
            {
                currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            currentBtn = this.View.Change_Btn;
            currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            RemoveAllChild(this.View.ButtomPanel);
            GameObject change = CreateUi("GUI/Forge/Sophistication", this.View.ButtomPanel);
            change.GetComponent<SophisticationView>().Init();
        }

        /// <summary>
        /// Mosaic tab, gated by the Mosaic module unlock level in the same way as the reforge tab.
        /// </summary>
        public void MosaicBtn()
        {
            UnlockSystemVO us1 = StaticHttpData.Instance.GetUnlockSystem(Config.ModuleEnum.Mosaic);
            if (UserModel.Instance.Level < us1.unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(String.Format("{0}功能Lv{1}开启！", us1.system, us1.unlock_lv));
                return;
            }
            PanelType = ForgePanelType.Mosaic;
            if (currentBtn != null)
            {
                currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            currentBtn = this.View.Mosaic_Btn;
            currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            RemoveAllChild(this.View.ButtomPanel);
            GameObject mosaic = CreateUi("GUI/Forge/MosaicView", this.View.ButtomPanel);
            mosaic.GetComponent<MosaicView>().Init();
        }

         /// <summary>
         /// Compose tab; it has no unlock check here and starts the compound view in its choose
         /// state.
         /// </summary>
         public void ComposeBtn()
        {
            PanelType = ForgePanelType.Compose;
            if (currentBtn != null)
            {
                currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            currentBtn = this.View.Compose_Btn;
            currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            RemoveAllChild(this.View.ButtomPanel);
            GameObject compose = CreateUi("GUI/Forge/CompoundView", this.View.ButtomPanel);
            compose.GetComponent<ComposeView>().InitChooseView();
        }
        #endregion

        #region View Event Callback

        /// <summary>
        /// Wires the five tab buttons once the view is bound; the strengthen and advance tabs open
        /// their empty choose prompts.
        /// </summary>
        protected override void OnBind(ForgeView view)
        {
            base.OnBind(view);
            view.Streng_Btn.onClick.AddListener(InitForgeWithOutWeapon);
            view.Advance_Btn.onClick.AddListener(InitAdvanceWithOutWeapon);
            view.Mosaic_Btn.onClick.AddListener(MosaicBtn);
            view.Change_Btn.onClick.AddListener(ChangeBtn);
            view.Compose_Btn.onClick.AddListener(ComposeBtn);
         }

        #endregion
        #region View Event Handler
        /// <summary>
        /// Instantiates a particle prefab under the given parent, sets isShowEffect, and after the
        /// particle system's duration destroys it, clears the flag and runs the callback.
        /// </summary>
        private void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {          
            isShowEffect = true;
            UnityEngine.Object t = Resources.Load(VFXPath);
            // The prefab's root must carry a ParticleSystem, because its duration sets how long
            // the effect stays.
            GameObject go = UnityEngine.Object.Instantiate(t) as GameObject;
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;

            float duration = go.GetComponent<ParticleSystem>().duration;

            // The callback stops its own timer before cleaning up, so the cleanup runs once per
            // effect.
            _Timer = new Timer(duration, T =>
            {
                T.Stop();
                UnityEngine.Object.Destroy(go);
                isShowEffect = false;
                if (CallBack != null)
                {
                    CallBack();
                }
            }, 1);

            _Timer.Start();
        }

        /// <summary>
        /// Badge check for the strengthen button: true as soon as one of slots 0 to 9 holds an item
        /// of at least Rare quality, below level 10, the player has reached the Streng unlock
        /// level, and strengthen gems exceed (level + 1) * 3.
        /// </summary>
        public bool ValidateShowBuildStreng(JsonData jd)
        {
            int i;
            for (i = 0; i < 10; ++i)
            {
                EquipmentPart part = (EquipmentPart)i;
                EquipmentVO equip = EquipmentModel.Instance.EquipmentByPart(part);
                if (equip == null) continue;
                if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(Config.ModuleEnum.Streng).unlock_lv) continue;
                if (equip.Quality < ItemQuality.Rare) continue;
                int strengNum = PackageModel.Instance.GetItemNumById(ItemIdEnum.StrengGem, true);
                // For example an item at level 4 needs more than 15 gems, so 15 gems give false
                // and 16 give true.
                if (strengNum > (equip.Level + 1) * 3 && equip.Level < 10)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Badge check for the advance button: true for the first slot whose item is at level 10 or
        /// above, has a next stage, the player level is at least the item level plus 10, and the
        /// required advance material count is held.
        /// </summary>
        public bool ValidateShowBuildAdvance(JsonData jd)
        {
            int i = 0;
            for (i = 0; i < 10; ++i)
            {
                EquipmentPart part = (EquipmentPart)i;
                EquipmentVO equip = EquipmentModel.Instance.EquipmentByPart(part);
                if (equip == null) continue;
                if (equip.Level < 10) continue;
                AdvanceVO advance = StaticHttpData.Instance.GetAdvance(equip.ItemId);
                if (advance.next_id == 0) continue;
                ItemVO item = StaticHttpData.Instance.GetItem(equip.ItemId);
                // For example an item of level 90 only counts once the player is level 100 or
                // higher.
                if (UserModel.Instance.Level < item.level + 10) continue;
                int advanceNum = PackageModel.Instance.GetItemNumById(advance.item_id, true);
                if (advanceNum >= advance.item_num)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads and instantiates a UI prefab, resets its local transform under the parent, and
        /// zeroes sizeDelta so an element with stretched anchors fills the parent; the prefab root
        /// must have a RectTransform.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object t = Resources.Load(prefabPath);
            GameObject go = UnityEngine.Object.Instantiate(t) as GameObject;
            if(parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.zero;
            return go;
        }
        /// <summary>
        /// Empties a container right away: each child is detached before Destroy, which only takes
        /// effect at the end of the frame, so childCount falls and the next GetChild(0) sees only
        /// new children.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// The shared instance, created when the type is first used.
        /// </summary>
        public static ForgeController Instance
        {
            get { return mInstance; }
        }
        #endregion
    }
}

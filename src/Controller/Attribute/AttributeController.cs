/*
 * Runs the attribute screen, which shows the profile of the local player or of another user
 * fetched from the server, and holds the checks that decide which attribute buttons carry a notice
 * icon. The constructor registers those checks with ShowIconTipsController, and Init re-runs them
 * whenever the package changes. While another user's profile is open, the artifact checks report
 * false. It also sends the god-head requests (list, unlock, equip, switch) and passes their
 * results to GodHeadController and PackageModel. ArtifactController and GodHeadController come
 * back here through Show(type), which fetches the user info again before redrawing.
 */
using System;
using Galletor.Hunter.Controller.HUD;
using UnityEngine;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using LitJson;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Controller.Attribute
{
    public class AttributeController : BasicSceneController<AttributeView>
    {
        /// <summary>
        /// _closeAction holds the callback given to ShowUser and is run at most once on close;
        /// _type is the tab passed to View.Show when user info arrives.
        /// </summary>
        private static readonly AttributeController mInstance = new AttributeController();
        private Action _closeAction;
        private ArtifactType _type;
        /// <summary>
        /// ArtifactController sets this to false once the auto-advance guide step has been
        /// reported.
        /// </summary>
        public bool artifact_advance = false;//为了再次进来时new标志消失不见
        /// <summary>
        /// Written by ValidateShowHudAttri each time it runs.
        /// </summary>
        public bool showBestAttriBtn = false;//检测是否又最佳装备显示
        public AttributeController()
        {
            // Each registered check takes a JsonData argument, which these checks ignore.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(), ValidateShowHudAttri);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_GodHead.ToString(), ValidateShowGodHead);
        }

        public static AttributeController Instance
        {
            get { return mInstance; }
        }

        public void Show(ArtifactType type)
        {
            _type = type;
            Show();
        }

        /// <summary>
        /// Always fetches the local player's info; _type keeps whatever value Show(type) last
        /// stored.
        /// </summary>
        public override void Show()
        {
            RequestUserInfo(UserModel.Instance.Uid);
        }

        /// <summary>
        /// The callback is stored only once the server replies, in RequestUserInfo.
        /// </summary>
        public void ShowUser(string uid, Action callback = null)
        {
            RequestUserInfo(uid, callback);
        }

        protected override void OnBind(AttributeView view)
        {
            base.OnBind(view);
            View.Btn_Advance.onClick.AddListener(ShowArtifactAdvance);
            View.Btn_Close.onClick.AddListener(() =>
            {
                // Closing restores the game status saved before viewing another user. It then
                // either runs the stored callback once and clears it, or reopens the attribute tab
                // for the local player.
                MpassportController.Instance().RestoreLastGameStatus();
                if (_closeAction != null)
                {
                    _closeAction();
                    _closeAction = null;
                }
                else
                {
                    Show(ArtifactType.Attribute);
                }
            });
        }

        private void ShowArtifactAdvance()
        {
            ArtifactController.Instance.Show(View.CurType);
        }

        public void ShowGodHeadAdvance(GodHeadVO info)
        {
            GodHeadController.Instance.Init(info);
        }

        /// <summary>
        /// Before drawing, a uid other than the local player's switches the game status to
        /// ShowOtherUser. That status hides the HUD here and makes ValidateShow return false while
        /// the other profile is open.
        /// </summary>
        private void RequestUserInfo(string uid, Action callback = null)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", uid);
            HTTP.JsonAct(UrlConfig.SHOW_USER_INFO, form, delegate(GameResponse ret)
            {
                _closeAction = callback;
                if (uid != UserModel.Instance.Uid)
                {
                    MpassportController.Instance().SetGameStatus(GameStatusMode.ShowOtherUser);
                }
                AttrUserInfoVO data = ret.data.GetType<AttrUserInfoVO>();
                View.Show(_type, data);
                if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                {
                    HUDController.Instance.SetHudState(HUDViewState.None);
                }
                else
                {
                    HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
                }
            });
        }

        public void RequestAllGodHeadInfo(Action<GodHeadVO[]> callback)
        {
            // Sends no form; the list field of the reply is parsed as an array and passed to the
            // callback.
            HTTP.JsonAct("?act=Godhood.getAllGodHood", null, delegate(GameResponse ret)
            {
                callback(ret.data["list"].GetType<GodHeadVO[]>());
            });
        }

        public void UnlockGodHead(int ini_id, Action<JsonData> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("ini_id", ini_id);
            HTTP.JsonAct("?act=Godhood.deblocking", form, delegate(GameResponse ret)
            {
                // The callback receives the raw reply data before the package change is applied.
                callback(ret.data);
                PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                PackageModel.Instance.ModifyPackage(packageChange);
            });
        }

        public void EquipGodHead(PackageInfoVO item, int skillPos, int ini_id)
        {
            WWWForm form = new WWWForm();
            form.AddField("userItemId", item.userItemId);
            // A skillPos of 0 leaves the field out of the form, and the same 0 later tells
            // SetGodHeadEquip to place the item by its sub type.
            if (skillPos != 0)
            {
                form.AddField("skillPos", skillPos);
            }
            form.AddField("ini_id", ini_id);
            HTTP.JsonAct("?act=Godhood.fitup", form, delegate(GameResponse ret)
            {
                PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                // The package is updated from the reply before the local god-head slot is set and
                // the view redrawn.
                PackageModel.Instance.ModifyPackage(packageChange);//先存库，再改本地
                GodHeadController.Instance.SetGodHeadEquip(item, skillPos);
                View.UpdateGodHead();
            });
        }

        public void SwithGodHead(int ini_id, Action callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("ini_id", ini_id);
            HTTP.JsonAct("?act=Godhood.switchGodHood", form, delegate(GameResponse ret)
            {
                // Calls back with no arguments and changes no local state.
                callback();
            });
        }

        /// <summary>
        /// Adds a handler on PackageModel.PackageDataChanged that re-evaluates all five notice
        /// checks with null data and pushes each result to ShowIconTipsController.
        /// </summary>
        public void Init()
        {
            //有新的装备背包里的更改时 由于与装备的显示提示有关联，需要监听一下
            PackageModel.Instance.PackageDataChanged += delegate()
            {
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(), ValidateShowHudAttri(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_GodHead.ToString(), ValidateShowGodHead(null));
            };
        }

        public bool ValidateShowHudAttri(JsonData jd)
        {
            // Reset on every call. The loop then casts 0 to 9 to EquipmentPart and sets the flag
            // at the first part where a recommended item exists and either nothing is equipped or
            // a different item is.
            showBestAttriBtn = false;
            //检测最佳装备的显示
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart part = (EquipmentPart)i;
                EquipmentVO equipped = EquipmentModel.Instance.EquipmentByPart(part);
                EquipmentVO commendEquip = EquipmentModel.Instance.CommendEquipmentsByPart(part);
                if ((equipped == null && commendEquip != null) || (commendEquip != null && commendEquip.ItemId != equipped.ItemId))
                {
                    showBestAttriBtn = true;
                    break;
                }
            }
            // The flag is computed before the OR, so it is current even when the OR
            // short-circuits; once one check is true, the later checks are not run. The god-head
            // check is not part of this result.
            return ValidateShowMount(jd) || ValidateShowLikewise(jd) || ValidateShowEternal(jd) || showBestAttriBtn;
        }

        public bool ValidateShowMount(JsonData jd)
        {
            int artifactId = UserModel.Instance.Mount;
            return ValidateShow(artifactId, ModuleEnum.Mount);
        }

        public bool ValidateShowLikewise(JsonData jd)
        {
            int artifactId = UserModel.Instance.Likewise;
            return ValidateShow(artifactId, ModuleEnum.Likewise);
        }

        public bool ValidateShowEternal(JsonData jd)
        {
            int artifactId = UserModel.Instance.Eternal;
            return ValidateShow(artifactId, ModuleEnum.Eternal);
        }

        public bool ValidateShow(int artifactId, ModuleEnum eEnum)
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return false;
            }
            // An artifact id of 0, a level below the module's unlock_lv, or an item_id of 0 all
            // give false. Example: item_num 5, holding 3 of item_id and 2 of item2_id gives 5 >=
            // 5, so true.
            if (artifactId != 0 && UserModel.Instance.Level >= StaticHttpData.Instance.GetUnlockSystem(eEnum).unlock_lv)
            {
                ArtifactVO artifactVO = StaticHttpData.Instance.GetArtifact(artifactId);
                if (artifactVO.item_id != 0 && PackageModel.Instance.GetItemNumById(artifactVO.item_id, true) + PackageModel.Instance.GetItemNumById(artifactVO.item2_id, true) >= artifactVO.item_num)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 神力升级
        /// </summary>
        public bool ValidateShowGodHead(JsonData jd)
        {
            // The GodHead getter returns an empty VO instead of null when nothing is stored; a
            // level below 1 also gives false.
            GodHeadVO godheadvalue = GodHeadController.Instance.GodHead;
            if (godheadvalue == null || godheadvalue.godHood.lv < 1)
            {
                //如果未找到神力数据
                return false;
            }
            // Star rows are addressed in blocks of ten per level: lv 3, star 4 gives (3 - 1) * 10
            // + 4 = 24. Only the level-up item's count is compared with that row's num.
            GodHeadStar Star = StaticHttpData.Instance.GetGodHeadStarById((godheadvalue.godHood.lv - 1) * 10 + godheadvalue.godHood.star);
            ItemVO advanceItem = StaticHttpData.Instance.GetItem(ItemIdEnum.GodHeadLvUP);
            if (PackageModel.Instance.GetItemNumById(advanceItem.itemId, true) >= Star.num)
            {
                return true;
            }
            return false;
        }
    }
}

/*
 * Drives the god-head screen. The god-head can be raised one star at a time, either once or in an
 * automatic loop, and can advance to the next tier. Init, called by AttributeController with data
 * from the server, stores the god-head and draws it; both request paths replace that stored data
 * from the reply and redraw. AttributeController also calls SetGodHeadEquip after an equip request
 * succeeds, and reads GodHead when deciding whether to show the upgrade notice. Returning reopens
 * the attribute screen on the god-head tab, which fetches user info again.
 */
using System;
using Galletor.Hunter.Controller.HUD;
using UnityEngine;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Package;

namespace Galletor.Hunter.Controller.Attribute
{
    public class GodHeadController : BasicSceneController<GodHeadView>
    {
        private static readonly GodHeadController mInstance = new GodHeadController();
        /// <summary>
        /// Set by Init and replaced by replies. The GodHead getter returns a new empty VO while
        /// this is null, so readers never get null, but that object is not stored.
        /// </summary>
        private GodHeadVO _godHead;

        /// <summary>
        /// 神力数据
        /// </summary>
        public GodHeadVO GodHead
        {
            get
            {
                if (_godHead == null)
                    return new GodHeadVO();
                return _godHead;
            }
            set { _godHead = value; }
        }

        public GodHeadController()
        {
            
        }

        public static GodHeadController Instance
        {
            get { return mInstance; }
        }

        public bool IsAutoAdvance { get; private set; }

        public void Init(GodHeadVO godHead)
        {
            // Init must run before any request, because both request paths read _godHead.godHood.
            HUDController.Instance.SetHudState(HUDViewState.Bottom);
            _godHead = godHead;
            View.ShowGodHead(godHead);
        }

        protected override void OnBind(GodHeadView view)
        {
            base.OnBind(view);
            View.Btn_Return.onClick.AddListener(OnReturnClick);
            View.Btn_StarUp.onClick.AddListener(OnAdvanceClick);
            View.Btn_Advance.onClick.AddListener(GodHeadAdvance);
            View.Btn_AutoAdvance.onClick.AddListener(OnAutoAdvanceClick);
            View.Btn_StopAutoAdvance.onClick.AddListener(StopAutoAdvance);
        }

        private void OnReturnClick()
        {
            AttributeController.Instance.Show(ArtifactType.godhead);
        }

        /// <summary>
        /// 升星
        /// </summary>
        private void OnAdvanceClick()
        {
            // A single star-up clears auto mode, so any running loop stops after its pending
            // reply.
            IsAutoAdvance = false;
            RequestAdvance();
        }

        private void OnAutoAdvanceClick()
        {
            // Auto mode is set before the first request so that its reply schedules the next one.
            IsAutoAdvance = true;
            RequestAdvance();
        }

        public void StopAutoAdvance()
        {
            IsAutoAdvance = false;
        }

        /// <summary>
        /// 升级
        /// </summary>
        private void RequestAdvance()
        {
            int isPadded = View.Toggle_AutoBuy.isOn ? 1 : 0;
            // The star row is looked up from the current ini_id, lv and star before the request.
            // Its item_id and num drive the local material check, and its star_exp is compared
            // after the reply.
            GodHeadStar currentstar = StaticHttpData.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, _godHead.godHood.lv, _godHead.godHood.star);
            if (isPadded == 0)
            {
                // Only one item is counted here. Example: num 8 while holding 5 opens the buy
                // dialog for 3, resets the auto buttons and stops the loop.
                int current = PackageModel.Instance.GetItemNumById(currentstar.item_id, true);
                if (current < currentstar.num)
                {
                    DialogSystem.Instance.ShowAttrBuyItemDialog(currentstar.item_id, currentstar.num - current);

                    View.Btn_AutoAdvance.gameObject.SetActive(true);
                    View.Btn_StopAutoAdvance.gameObject.SetActive(false);
                    StopAutoAdvance();
                    return;
                }
            }
            WWWForm form = new WWWForm();
            form.AddField("isPadded", isPadded);
            form.AddField("ini_id", _godHead.godHood.ini_id);
            HTTP.JsonAct("?act=Godhood.starLevelup", form, delegate(GameResponse ret)
            {
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }
                // Only godHood is replaced; the equip data already stored is kept.
                _godHead.godHood = ret.data["godhood"].GetType<GodHeadInfo>();
                // An exp equal to the pre-request row's star_exp, or star reaching 10, ends the
                // step: the view is fully redrawn and auto mode cleared, so the check below
                // schedules nothing. Otherwise the view gets the lighter update.
                if (_godHead.godHood.exp == currentstar.star_exp || _godHead.godHood.star == 10)
                {
                    View.ShowGodHead(_godHead);
                    StopAutoAdvance();
                }
                else
                {
                    View.UpdateGodHead(true);
                }
                // Runs after either branch and schedules the next star-up only if auto mode is
                // still on.
                if (IsAutoAdvance)
                {
                    M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                }
            }, true, true);
        }

        public void GodHeadAdvance()
        {
            int isPadded = View.Toggle_AutoBuy.isOn ? 1 : 0;
            // Integer division of ini_id by 1000 picks a block of ten rows, and the first row of
            // that block is used. Example: ini_id 3005 gives 3, then (3 - 1) * 10 + 1 = 21.
            int curPos = (_godHead.godHood.ini_id / 1000 - 1) * 10 + 1;
            GodHeadUP cur = StaticHttpData.Instance.GetGodHeadLvById(curPos);
            ItemVO curItemVO = StaticHttpData.Instance.GetItem(cur.item_id);
            if (isPadded == 0)
            {
                int current = PackageModel.Instance.GetItemNumById(curItemVO.itemId, true);
                // A shortfall opens the buy dialog and returns without touching auto mode or the
                // auto buttons.
                if (current < cur.num)
                {
                    DialogSystem.Instance.ShowAttrBuyItemDialog(curItemVO.itemId, cur.num - current);
                    return;
                }
            }
            WWWForm form = new WWWForm();
            form.AddField("isPadded", isPadded);
            form.AddField("ini_id", _godHead.godHood.ini_id);
            HTTP.JsonAct("?act=Godhood.advance", form, delegate(GameResponse ret)
            {
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }
                // The whole VO is replaced from the reply, equip data included.
                _godHead = ret.data.GetType<GodHeadVO>();
                // A true flag stores the new data and returns to the attribute screen; a false
                // flag only redraws.
                if (ret.data["flag"].GetType<bool>())
                {
                    GodHead = _godHead;
                    OnReturnClick();
                }
                else
                {
                    View.ShowGodHead(_godHead);
                }

                // If auto mode is still on, this schedules the star-up RequestAdvance, not this
                // method.
                if (IsAutoAdvance)
                {
                    M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                }
            });
        }

        /// <summary>
        /// SkillPos 1 to 3 fills the matching skill slot, and any other nonzero value is ignored.
        /// SkillPos 0 places the item by its sub type into weapon, cloth or belt, and other sub
        /// types are ignored. All writes go through the GodHead getter.
        /// </summary>
        public void SetGodHeadEquip(PackageInfoVO item, int SkillPos)
        {

            if (SkillPos != 0)
            {
                switch (SkillPos)
                {
                    case 1://技能1
                        GodHead.equip.skill1 = item;
                        break;
                    case 2://技能2
                        GodHead.equip.skill2 = item;
                        break;
                    case 3://技能3
                        GodHead.equip.skill3 = item;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (item.ItemVO.sub_type)
                {
                    case (int)GodHeadSubType.Weapon://武器
                        GodHead.equip.weapon = item;
                        break;
                    case (int)GodHeadSubType.Cloth://衣服
                        GodHead.equip.clothe = item;
                        break;
                    case (int)GodHeadSubType.Belt://饰品
                        GodHead.equip.belt = item;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}

/*
 * Drives the artifact advance screen for one artifact type. The player can advance once, advance
 * repeatedly on a 0.3 second timer, or pay diamonds after a confirmation dialog. One shared
 * instance binds the view's buttons in OnBind, and Show must run first so the view holds a type.
 * Each successful advance applies the reply to PackageModel and UserModel. When the reply marks a
 * stage as finished, control goes back to AttributeController and a dialog opens for the next
 * artifact id.
 */
using System;
using Galletor.Hunter.Controller.HUD;
using UnityEngine;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.Controller.Attribute
{
    public class ArtifactController : BasicSceneController<ArtifactView>
    {
        /// <summary>
        /// One instance is shared by all callers; _type keeps the type last passed to Show and is
        /// what the return button hands back to AttributeController.
        /// </summary>
        private static readonly ArtifactController mInstance = new ArtifactController();
        private ArtifactType _type;

        public ArtifactController()
        {
        }

        public static ArtifactController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Stays true while the repeat loop runs; the reply callback of RequestAdvance reads it to
        /// decide whether to schedule the next request.
        /// </summary>
        public bool IsAutoAdvance { get; private set; }

        public void Show(ArtifactType type)
        {
            _type = type;
            View.Show(_type);
            HUDController.Instance.SetHudState(HUDViewState.Bottom);
        }

        protected override void OnBind(ArtifactView view)
        {
            base.OnBind(view);
            View.Btn_Return.onClick.AddListener(OnReturnClick);
            View.Btn_Advance.onClick.AddListener(OnAdvanceClick);
            View.Btn_AutoAdvance.onClick.AddListener(OnAutoAdvanceClick);
            View.Btn_StopAutoAdvance.onClick.AddListener(StopAutoAdvance);
            View.Btn_DiamondAdvance.onClick.AddListener(DiamondAdvance);
        }

        private void OnReturnClick()
        {
            AttributeController.Instance.Show(_type);
        }

        private void OnAdvanceClick()
        {
            // A manual advance clears auto mode, so a loop already running stops after its pending
            // reply instead of scheduling another request.
            IsAutoAdvance = false;
            RequestAdvance();
        }

        private void OnAutoAdvanceClick()
        {
            // Auto mode is set before the first request so that its reply keeps the loop going.
            IsAutoAdvance = true;
            RequestAdvance();
            // Separately reports the artifact_advance guide step to the server; on reply it clears
            // AttributeController.artifact_advance and removes the guide pointer.
            WWWForm form = new WWWForm();
            form.AddField("type", "artifact_advance");
            HTTP.JsonAct("?act=User.updateGuide", form, delegate(GameResponse ret)
            {
                AttributeController.Instance.artifact_advance = false;
                NewHand.NewHandsController.Instance.DestoryPoint();
            }, false, false);
        }

        public void StopAutoAdvance()
        {
            IsAutoAdvance = false;
        }

        /// <summary>
        /// Sends one advance request. In auto mode each successful reply that does not finish the
        /// stage calls this again after 0.3 seconds, so the loop ends only when auto mode is
        /// cleared, the reply flags the stage done, or materials run short with auto-buy off.
        /// </summary>
        private void RequestAdvance()
        {
            // With the auto-buy toggle on, the local material check is skipped and the flag goes
            // to the server as isPadded.
            int isPadded = View.Toggle_AutoBuy.isOn ? 1 : 0;
            int artifactId;
            // The artifact id comes from the user model for the view's current type; any type
            // other than eternal or mount falls back to Likewise.
            switch (View.Type)
            {
                case ArtifactType.eternal:
                    artifactId = UserModel.Instance.Eternal;
                    break;
                case ArtifactType.mount:
                    artifactId = UserModel.Instance.Mount;
                    break;
                default:
                    artifactId = UserModel.Instance.Likewise;
                    break;
            }

            if (isPadded == 0)
            {
                ArtifactVO artifactVO = StaticHttpData.Instance.GetArtifact(artifactId);
                // Both item ids count toward item_num. Example: item_num 10, holding 6 of item_id
                // and 2 of item2_id gives current 8, so the dialog offers 2 more of item_id.
                int current = PackageModel.Instance.GetItemNumById(artifactVO.item_id, true) + PackageModel.Instance.GetItemNumById(artifactVO.item2_id, true);
                if (current < artifactVO.item_num)
                {
                    DialogSystem.Instance.ShowAttrBuyItemDialog(artifactVO.item_id, artifactVO.item_num - current);

                    // Puts the auto buttons back in their idle state and clears auto mode, so no
                    // further request is scheduled.
                    View.Btn_AutoAdvance.gameObject.SetActive(true);
                    View.Btn_StopAutoAdvance.gameObject.SetActive(false);
                    StopAutoAdvance();
                    return;
                }
            }

            WWWForm form = new WWWForm();
            form.AddField("type", View.Type.ToString());
            form.AddField("isPadded", isPadded);
            HTTP.JsonAct(UrlConfig.AdvanceInBag, form, delegate(GameResponse ret)
            {
                // packageChange is optional here; it is applied before the artifact values and
                // before the view redraws.
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }

                UserModel.Instance.SetArtifactValues(ret.Data["advance"]);
                // A flag of 1 ends the stage: the screen returns to attributes and shows the
                // dialog for artifactId + 1, using the id read before the request; no further
                // request is scheduled from this branch.
                if ((int)ret.Data["flag"] == 1)
                {
                    OnReturnClick();
                    DialogSystem.Instance.ShowArtifactAdvanceDialog(artifactId + 1);
                }
                else
                {
                    View.UpdateArtifact(true);
                    if (IsAutoAdvance)
                    {
                        M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                    }
                }
            }, true, true);
        }

        private void DiamondAdvance()
        {
            int artifactId;
            switch (View.Type)
            {
                case ArtifactType.eternal:
                    artifactId = UserModel.Instance.Eternal;
                    break;
                case ArtifactType.mount:
                    artifactId = UserModel.Instance.Mount;
                    break;
                default:
                    artifactId = UserModel.Instance.Likewise;
                    break;
            }

            ArtifactVO artifactVO = StaticHttpData.Instance.GetArtifact(artifactId);
            DialogSystem.Instance.ShowAffirmDialog(
            LanguageSystem.Instance.getReplaceTxt("artifact", "advance tips", artifactVO.diamond),
            LanguageSystem.Instance.getText("artifact", "diamond advance title"),
            () => RequestDiamondAdvance(artifactId));
        }

        /// <summary>
        /// Makes no material check and sends no auto-buy flag; every reply returns to the attribute
        /// screen and shows the next-artifact dialog for the id captured when the confirmation
        /// opened.
        /// </summary>
        private void RequestDiamondAdvance(int artifactId)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", View.Type.ToString());
            HTTP.JsonAct(UrlConfig.ARTIFACT_DIAMOND, form, delegate(GameResponse ret)
            {
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }
                OnReturnClick();
                DialogSystem.Instance.ShowArtifactAdvanceDialog(artifactId + 1);
            });
        }
    }
}

/*
 * Shows one artifact-level reward row. Init looks up the artifact's static data by sid, fills the
 * 'advance to' caption, the name sprite and the level image, then sets the claim button from a
 * status code. Awake runs first and puts the level texture on LevelImg's RawImage before Init sets
 * its level. Clicking a claimable button sends the artifact type to the server. The reply shows
 * the awards and applies any package change, and closing the award dialog redraws the button as
 * claimed.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.GameTime;
using System;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Activity
{
    public class ArtifactReturnDetail : MonoBehaviour
    {
        public Button AwardBtn;
        public Image NameImg;
        public UVImage LevelImg;
        /// <summary>
        /// Static artifact record for the sid passed to Init; every later method reads it, so Init
        /// must run before SetArtifactName, SetButton or a click.
        /// </summary>
        private ArtifactVO _rewardInfo;

        public ArtifactReturnDetail()
        { }

        public void Init(int sid,int status)
        {
            _rewardInfo= Singleton<StaticHttpData>.Instance.GetArtifact(sid);
            // Caption is the localized artifact name, looked up by type, then a space, then the
            // localized 'advance to' phrase.
            transform.FindChild("AdvanceText").GetComponent<Text>().text= Singleton<LanguageSystem>.Instance.getText("artifact", "artifact name" + _rewardInfo.type)+" "+Singleton<LanguageSystem>.Instance.getText("activity", "advance to");
            SetArtifactName();
            SetButton(status);
        }
        
        private void SetArtifactName()
        {
            // The name sprite is chosen by sid rather than type, so each level of an artifact can
            // use its own image.
            string path = ResourceManager.GetPath(false, true, "Artifact/name_" + _rewardInfo.sid);
            LevelImg.SetCur(_rewardInfo.level);
            NameImg.sprite = Resources.Load<Sprite>(path);
        }
        /// <summary>
        /// Status 0 makes the button claimable, and 1 and 2 disable it and swap in their own
        /// sprite. Any other value disables it and leaves the current sprite in place.
        /// </summary>
        private void SetButton(int status)
        {
            if(status==0)
            {
                AwardBtn.interactable = true;
                string path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                AwardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                AwardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                // Only this branch attaches RewardItem, so rows in a disabled state never send the
                // claim request.
                AwardBtn.onClick.AddListener(RewardItem);
            }
            else
            {
                AwardBtn.interactable = false;
                if (status == 2)
                {
                    string path = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                }
                else if (status == 1)
                {
                    string path = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                }
            }
        }
        private void RewardItem()
        {
            WWWForm form = new WWWForm();
            // The request carries the artifact type, not the sid; the level is not sent.
            form.AddField("type", _rewardInfo.type);
            HTTP.JsonAct("?act=User.getArtifactLvAward", form, (ret) =>
            {
                DialogSystem.Instance.ShowGetItemDialog(ret.data["awards"]
                    , Singleton<LanguageSystem>.Instance.getText("activity", "artifact reward name")
                    , Singleton<LanguageSystem>.Instance.getText("common", "get item")
                    , delegate
                    {
                        // Runs when the award dialog closes, switching the row to the claimed look
                        // (status 1) with the button disabled.
                        SetButton(1);
                    }
                );

                // The reply may lack packageChange; local inventory is only updated when it is
                // present.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                }

            });
        }

        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            LevelImg.GetComponent<RawImage>().texture = Resources.Load<Texture>(path);
        }
    }
}

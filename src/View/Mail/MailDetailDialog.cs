/*
 * Shows one mail in a dialog. Init stores the mail and, when the award JSON is not an array,
 * builds award icons in ItemGridGO. It then sizes the panel from the content text height and the
 * number of icon rows, and hooks the claim button. Claiming calls MailController.GetMail and
 * closes the dialog. QualityColor is a static palette of five quality colours: white, green, blue,
 * magenta and a colour halfway between red and yellow.
 */
using UnityEngine;
using System.Linq;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Mail;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Log;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Mail;

namespace Galletor.Hunter.View.Mail
{
    [RequirePrefab("GUI/Mail/MailDetailDialog")]
    public class MailDetailDialog : DialogBase
    {
        public Text TitleText;

        public Text InfoText;

        public GameObject   ItemGridGO;

        public Button       AwardBtn;

        MailVo      _mailInfo;

        /// <summary>
        /// Indices run from 0 to 4; the last colour is the midpoint of Color.red and Color.yellow.
        /// </summary>
        public static Color[] QualityColor = new Color[5] { Color.white,Color.green,Color.blue,Color.magenta,Color.Lerp(Color.red,Color.yellow,0.5f) };

        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            this.CachedTransform.Find("MailInfo/Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init(MailVo info)
        {
            _mailInfo = info;
            // An array-valued award builds no icons. ShowItem runs before SetMailInfo so that the
            // height calculation counts the new icons.
            if(!info.award.IsArray)
            {
                ShowItem(info.award);
            }
            SetMailInfo();
            AwardBtn.onClick.AddListener(AwardMail);
        }

        private  void  SetMailInfo()
        {
            TitleText.text = _mailInfo.title;
            InfoText.text = _mailInfo.content;
            var lastheight = InfoText.preferredHeight;
            // Rows are childCount / 4 + 1 when the grid has any children. So 3 icons give 1 row, 4
            // give 2 and 8 give 3. With 5 icons and text 60 high, the height is 250 + 60 + 2 × 103
            // = 516.
            int gridLineCount = ItemGridGO.transform.childCount > 0 ? ItemGridGO.transform.childCount / 4 + 1 : 0;
            float gridHeight = gridLineCount * 103;

            float width = CachedTransform.FindChild("MailInfo").GetComponent<RectTransform>().sizeDelta.x;
            CachedTransform.FindChild("MailInfo").GetComponent<RectTransform>().sizeDelta = new Vector2(width, 250 + lastheight + gridHeight);
            CachedTransform.FindChild("MailInfo").transform.localPosition = new Vector3(0, 50);
        }
        private void ShowItem(LitJson.JsonData Award)
        {
            // The grid is cleared first, so reopening the dialog does not duplicate icons.
            DisplayUtils.DestoryAllChildren(ItemGridGO.transform);
            // Each currency key that is present adds one icon with its amount shown as "×n", in
            // the order gold, diamond, exp, credit.
            if (Award["gold"] != null)
            {
                int gold = (int)Award["gold"];
                GameObject itemicon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemicon.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                itemicon.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                itemicon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", gold);
            }
            if (Award["diamond"] != null)
            {
                int diamond = (int)Award["diamond"];
                GameObject itemicon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemicon.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_diamond_88x88", typeof(Sprite)) as Sprite;
                itemicon.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                itemicon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", diamond);
            }
            if (Award["exp"] != null)
            {
                int exp = (int)Award["exp"];
                GameObject itemicon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemicon.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                itemicon.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                itemicon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", exp);
            }
            if (Award["credit"] != null)
            {
                int credit = (int)Award["credit"];
                GameObject itemicon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemicon.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_credit_88x88", typeof(Sprite)) as Sprite;
                itemicon.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                itemicon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", credit);
            }
            if(Award["items"] != null)
            {
                // The items array is converted to PackageInfoVO entries. The grid is capped at 8
                // children in total, currency icons included: with 3 currency icons, at most 5
                // items appear.
                List<PackageInfoVO> list = Award["items"].GetType<PackageInfoVO[]>().ToList<PackageInfoVO>();
                for(int i = 0;i<list.Count;i++)
                {
                    if(ItemGridGO.transform.childCount>= 8)
                    {
                        break;
                    }
                    GameObject itemicon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                    itemicon.GetComponent<ItemIconView>().Init(list[i],(itemvo,extra) => 
                        {
                            // Tapping an item opens its tips dialog with PropsButton.NullBtn.
                            DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn);
                        });
                }
            }
        }

        private void AwardMail()
        {
            // The claim request goes to MailController before the dialog closes.
            MailController.Instance.GetMail(_mailInfo);
            close();
        }
    }
}

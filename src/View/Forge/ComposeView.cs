/*
 * Drives the gem compose panel through three panels in ComposeGO: index 0 is an empty picker, 1
 * shows the compose recipe for the chosen gem, and 2 is for a gem that no recipe starts from.
 * Picking a gem from the gem list dialog leads to SetChooseEndView. It looks up the recipe by the
 * gem's item id, fills in the before and after icons, the chance, the material count and the gold
 * price, and rebinds the compose button. ComposeClick posts the recipe's sid, plays a win or lose
 * sound and effect, and applies any package change from the reply. When the effect ends it redraws
 * the same gem so the counts are current.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.View.Forge
{
    public class ComposeView : MonoBehaviour
    {
        /// <summary>
        /// Panels indexed 0, 1 and 2 by SetGOActive. The array needs at least three entries.
        /// </summary>
        public GameObject[] ComposeGO;
        public ItemIconView ChooseItemIV;
        public ItemIconView AdvanceBeforeIV;
        public ItemIconView AdvanceAfterIV;
        public Text ProbabilityText;
        public Text MaterialText;
        public Text PriceText;
        public Button ComposeBtn;
        /// <summary>
        /// The recipe and the gem currently on display. ComposeClick and its delayed callbacks read
        /// them.
        /// </summary>
        private ComposeVO chooseGemInfo;
        private PackageInfoVO chooseGem;
        /// <summary>
        /// True from the moment a result effect is created until it is destroyed.
        /// </summary>
        private bool isShowEffect;
        public ItemIconView ItemMaxIV;

        void Awake()
        {
            Transform transform = base.transform;
            transform.FindChild("ChooseCompoundGemView/IntroduceTxt").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "compose choose tips");
            transform.FindChild("CompoundGemMaxView/IntroText").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "compose max tips");
            transform.FindChild("CompoundGemView/Info/UseInfo/probability").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "compose probability");
            transform.FindChild("CompoundGemView/Info/UseInfo/material").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "material");
            transform.FindChild("CompoundGemView/Info/UseInfo/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "price");

            string path = ResourceManager.GetPath(false, true, "Forge/hecheng");
            transform.Find("CompoundGemView/UseBtn/streng").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void InitChooseView()
        {
            // Shows the picker panel. Its add icon opens the gem list in compose mode and hands
            // the chosen gem to ChooseItemEnd.
            SetGOActive(0);
            ChooseItemIV.InitAddIcon(obj =>
            {
                DialogSystem.Instance.ShowGemListDialog(null, true, ChooseItemEnd, true);
            });
        }

        private void ChooseItemEnd(PackageInfoVO item)
        {
            SetChooseEndView(item);
        }

        public void SetChooseEndView(PackageInfoVO item)
        {
            // Panel 1 is shown first, and SetMaxView switches to panel 2 if no recipe exists.
            SetGOActive(1);

            // The recipe is looked up by the item id as a string. Null means no recipe starts from
            // this gem. In that case the max view is shown and chooseGemInfo and chooseGem keep
            // their earlier values.
            var gemInfo = StaticHttpData.Instance.GetComposeByFirstItem(item.itemId.ToString());

            if (gemInfo == null)
            {
                SetMaxView(item);
                return;
            }


            chooseGemInfo = gemInfo;
            chooseGem = item;
            AdvanceBeforeIV.Init(item, (info, obj) =>
            {
                DialogSystem.Instance.ShowGemListDialog(null, true, ChooseItemEnd, true);
            });

            // A placeholder entry with count 1 and level 1, built only so the result item from
            // com_item_id can be shown with its icon and name.
            var tempItem = new PackageInfoVO();
            tempItem.itemId = int.Parse(gemInfo.com_item_id);
            tempItem.num = 1;
            tempItem.level = 1;
            AdvanceAfterIV.Init(tempItem, (info, obj) =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(info, null, PropsController.PropsButton.NullBtn);
            });

            AdvanceBeforeIV.transform.FindChild("NameText").GetComponent<Text>().text = item.ItemVO.name;
            AdvanceAfterIV.transform.FindChild("NameText").GetComponent<Text>().text = tempItem.ItemVO.name;

            ProbabilityText.text = gemInfo.chance + "%";
            // item1_id is split on underscores and its second part is the required count. For
            // example, "30001_3" needs 3. int.Parse throws if that part is missing or not a
            // number.
            var needCount = int.Parse(gemInfo.item1_id.Split(new char[] { '_' })[1]);
            var haveCount = PackageModel.Instance.GetItemNumById(item.itemId, true);

            // One color is used when the player has enough and another when short. For example,
            // having 2 of 3 shows "（2/3）" in the shortage color. The gold price uses the same
            // comparison.
            var color = haveCount >= needCount ? "#57F10B" : "#E41401";
            MaterialText.text = item.ItemVO.name + string.Format("<color={0}>（{1}/{2}）</color>", color, haveCount,
                needCount);
            color = UserModel.Instance.Gold >= gemInfo.gold ? "#57F10B" : "#E41401";
            PriceText.text = string.Format("<color={0}>{1}</color>", color, gemInfo.gold);

            // Listeners are cleared before ComposeClick is added, so the handler does not stack
            // each time this view is redrawn, such as after every compose result.
            ComposeBtn.onClick.RemoveAllListeners();
            ComposeBtn.onClick.AddListener(ComposeClick);
        }

        private void ComposeClick()
        {
            var form = new WWWForm();
            // Only the recipe's sid is sent. The server decides the outcome and reports it in
            // "flag".
            form.AddField("sid", chooseGemInfo.sid);

            HTTP.JsonAct("?act=Equip.compose", form, ret =>
            {
                // Success and failure differ only in sound and effect path. Both redraw the same
                // gem once the effect finishes.
                var flag = ret.data["flag"].GetType<bool>();
                if (flag)
                {
                    AudioManager.Instance.PlayStWin();
                    CreateEffect("VFX/u_hcc", transform.parent.gameObject, () =>
                    {
                        SetChooseEndView(chooseGem);
                    });
                }
                else
                {
                    AudioManager.Instance.PlayStLose();
                    CreateEffect("VFX/u_hcs", transform.parent.gameObject, () =>
                    {
                        SetChooseEndView(chooseGem);
                    });
                }

                // The package change is applied right away, while the effect is still playing, so
                // PackageModel already holds the new counts when the delayed SetChooseEndView
                // runs.
                if (ret.Data.Contains("packageChange"))
                {
                    Singleton<PackageModel>.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                }

            }, true, false);
        }

        private void SetMaxView(PackageInfoVO item)
        {
            SetGOActive(2);
            // In the max view, clicking the icon reopens the gem list so another gem can be
            // picked.
            ItemMaxIV.Init(item, (info, obj) =>
            {
                DialogSystem.Instance.ShowGemListDialog(null, true, ChooseItemEnd, true);
            });
            ItemMaxIV.transform.FindChild("NameText").GetComponent<Text>().text = item.ItemVO.name;
        }

        private void SetGOActive(int num)
        {
            // Every panel is hidden first, then the one at num is shown. An index outside the
            // array throws after all panels are already hidden.
            foreach (var go in ComposeGO)
            {
                go.SetActive(false);
            }
            ComposeGO[num].SetActive(true);
        }

        /// <summary>
        /// Instantiates the effect prefab under parent, then destroys it and runs CallBack after
        /// the duration of its root ParticleSystem. The prefab must have a ParticleSystem on its
        /// root.
        /// </summary>
        private void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            isShowEffect = true;
            UnityEngine.Object o = Resources.Load(VFXPath);
            GameObject vfx = UnityEngine.Object.Instantiate(o) as GameObject;
            if (parent != null)
            {
                vfx.transform.SetParent(parent.transform);
            }
            // The transform is reset after parenting, so the effect sits at the parent's origin at
            // unit scale with no rotation.
            vfx.transform.localScale = Vector3.one;
            vfx.transform.localPosition = Vector3.zero;
            vfx.transform.localEulerAngles = Vector3.zero;
            float duration = vfx.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(duration, delegate
            {
                UnityEngine.Object.Destroy(vfx);
                isShowEffect = false;
                if (CallBack != null) { CallBack(); }
            });
        }
    }
}

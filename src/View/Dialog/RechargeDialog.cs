/*
 * Presents the first-recharge gift dialog and lets the player claim it. Awake swaps in localized
 * sprites. Init checks HUDController's FirstGiftStatue and either greys out the claim button or
 * hooks it to GetPackage, then asks the server for the gift contents and builds the reward icons
 * from the reply. GetPackage asks the server to grant the gift, sets the status to 1, plays an
 * icon through GetItem, applies any package change and closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/RechargePackageDialog")]
    public class RechargeDialog : DialogBase
    {
        /// <summary>
        /// Parent transform for the non-weapon reward icons and the gold icon that Init creates.
        /// </summary>
        public GameObject ItemGrid;

        public ItemIconView WeaponItem;
        public Text WeaponItemName;

        public Button GetPackageBtn;

        protected override void Awake()
        {
            // Each sprite path is resolved by ResourceManager.GetPath and loaded from Resources,
            // then it replaces the prefab's image on the named child.
            string path = ResourceManager.GetPath(false, true, "Dialog/wenzi");
            transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Dialog/zi_ljlq");
            transform.Find("GetItemBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Dialog/zi_scdlb");
            transform.Find("Title/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        public void Init()
        {
            // Only status 2 makes the button clickable. Any other value gives the button and its
            // first child the grey material and adds no listener, so the button stays visible but
            // does nothing.
            if (HUDController.Instance.FirstGiftStatue != 2)
            {
                GetPackageBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                GetPackageBtn.transform.GetChild(0).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                GetPackageBtn.onClick.AddListener(GetPackage);
            }

            HTTP.JsonAct("?act=User.showFristRechargeGift", null, ret =>
            {
                // The list is read by position and needs at least one entry. Entry 0 fills the
                // dedicated weapon slot along with its level, and the remaining entries go into
                // ItemGrid.
                List<LitJson.JsonData> itemList = ret.data["itemList"].asList();

                PackageInfoVO weapon = new PackageInfoVO();
                weapon.itemId = (int)itemList[0]["itemId"];
                weapon.num = (int)itemList[0]["num"];
                weapon.level = (int)itemList[0]["level"];
                WeaponItem.Init(weapon, (info, extra) =>
                 {
                     DialogSystem.Instance.ShowItemTipsDialog(info, null);
                 });
                // For level 3 and an item named X, the label reads "+3 X".
                WeaponItemName.text = string.Format("+{0} {1}",weapon.level , weapon.ItemVO.name);

                // Removing entry 0 after it has been displayed keeps the weapon from appearing a
                // second time in the grid loop below.
                itemList.RemoveAt(0);
                foreach (var item in itemList)
                {
                    GameObject itemGrid = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                    // Grid entries set only the id and count; the level is not set here.
                    PackageInfoVO itemVO = new PackageInfoVO();
                    itemVO.itemId = (int)item["itemId"];
                    itemVO.num = (int)item["num"];
                    itemGrid.GetComponent<ItemIconView>().Init(itemVO, (info, extra) =>
                        {
                            DialogSystem.Instance.ShowItemTipsDialog(info, null);
                        });
                }

                // Gold is not part of itemList. It gets its own icon, appended after the items,
                // which shows the gold sprite at native size and a count such as "×500".
                int gold = (int)ret.data["gold"];
                GameObject goldIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                goldIcon.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                goldIcon.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                goldIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}",gold);
            });
        }

        void GetPackage()
        {
            // The reply callback sets the local status to 1 and refreshes the HUD's first-recharge
            // button, so the dialog is not offered as claimable again.
            HTTP.JsonAct("?act=User.getFristRechargeGift", null, ret =>
                {
                    HUDController.Instance.FirstGiftStatue = 1;
                    HUDController.Instance.CheckToFirstRechargeBtn(false);
                    
                    GetItem();
                    // packageChange is optional in the reply. When it is present, it is converted
                    // and handed to PackageModel so the local inventory follows the server.
                    if (ret.data["packageChange"] != null)
                    {
                        PackageChangeVO info = ret.data["packageChange"].GetType<PackageChangeVO>();
                        Singleton<PackageModel>.Instance.ModifyPackage(info);
                    }

                    close();
                });
        }
        /// <summary>
        /// Builds an icon for the first-recharge package under the top-message container and passes
        /// it to TopMsgController.ShowItemMove with target (60, -400) and two 0.5 values.
        /// </summary>
        void GetItem()
        {
            GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Singleton<TopMsgController>.Instance.container);
            var packageVO = new PackageInfoVO();
            packageVO.itemId = ItemIdEnum.FirstPackage;
            packageVO.num = 1;
            go.GetComponent<ItemIconView>().Init(packageVO);
            // The local scale is forced to one after the icon is created under the container.
            go.transform.localScale = Vector3.one;
            Singleton<TopMsgController>.Instance.ShowItemMove(go, new Vector3(60, -400), 0.5f, 0.5f);
        }
    }
}

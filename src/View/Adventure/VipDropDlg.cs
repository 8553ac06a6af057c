/*
 * Dialog that lists the possible drops of a VIP scene as item icons. Init builds one icon per item
 * id in a ';'-separated string, each with a count of 1. Tapping an icon opens that item's tips
 * dialog with no action buttons.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Activity;


namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/VipSenceDropDlg")]
    public class VipDropDlg : DialogBase
    {

        public GameObject ItemGrid;


        public void Init(string ItemString)
        {
            string[] itemList = ItemString.Split(';');
            for(int i = 0; i < itemList.Length; ++i)
            {
                // Empty entries are skipped rather than ending the loop, so "101;;102;" yields two
                // icons.
                if (string.IsNullOrEmpty(itemList[i])) continue;
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                PackageInfoVO info = new PackageInfoVO();
                info.itemId = int.Parse(itemList[i]);
                info.num = 1;
                obj.GetComponent<ItemIconView>().Init(info, (PackageInfoVO info1, object obj1) =>
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(info1, null, PropsController.PropsButton.NullBtn);
                    });
            }
        }
    }
}

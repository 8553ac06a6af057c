using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.WeaponList;

namespace Galletor.Hunter.Framework.Dialog
{
    // WeaponListView (GameClient/WeaponList/WeaponListView.cs)
    public partial class DialogSystem
    {
        public void ShowAllWeaponList(AttrUserInfoVO user, Action<EquipmentPart, PackageInfoVO> onChoose)
        {
            var dialog = Open<WeaponListView>();
            dialog.InitAllWeaponList(user, onChoose);
        }

        public void ShowAttrWeaponList(PackageInfoVO[] items, Action<PackageInfoVO> onChoose)
        {
            var dialog = Open<WeaponListView>();
            dialog.InitWeaponList(items, onChoose);
        }

        public void ShowAttrHasWeaponList(PackageInfoVO[] items, PackageInfoVO equipNow, Action<PackageInfoVO> onChoose)
        {
            var dialog = Open<WeaponListView>();
            dialog.InitHasWeaponList(items, equipNow, onChoose);
        }

        public void ShowBagWeaponList(List<PackageInfoVO> infos, Action<PackageInfoVO> onChoose)
        {
            var dialog = Open<WeaponListView>();
            dialog.InitEquipInBagList(infos, onChoose);
        }
    }
}

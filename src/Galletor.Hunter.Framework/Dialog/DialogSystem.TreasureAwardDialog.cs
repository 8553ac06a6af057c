using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.Framework.Dialog
{
    // TreasureAwardDialog (_1.Game/Script/Shop/TreasureAwardDialog.cs)
    public partial class DialogSystem
    {
        public void ShowChestAward(PackageInfoVO[] awards)
        {
            var dialog = Open<TreasureAwardDialog>();
            dialog.Init(awards);
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Package;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using DG.Tweening;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Forge;

namespace Galletor.Hunter.Framework.Dialog
{
    // GemListView (Assets/Scripts/PackagenetScript/PackageScript/ActivityManager/Forge/GemListView.cs)
    public partial class DialogSystem
    {
        public void ShowGemListDialog(ItemVO current, bool hasSkillGem, Action<PackageInfoVO> callback, bool compose = false)
        {
            var dialog = Open<GemListView>();
            dialog.Init(current, hasSkillGem, callback, compose);
        }
    }
}

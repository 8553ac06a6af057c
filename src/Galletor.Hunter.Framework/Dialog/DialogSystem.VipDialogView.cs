using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // VipDialogView (Assets/Scripts/View/Dialog/VipDialogView.cs)
    public partial class DialogSystem
    {
        public void ShowVipDialog()
        {
            var dialog = Open<VipDialogView>();
            dialog.Init();
        }
    }
}

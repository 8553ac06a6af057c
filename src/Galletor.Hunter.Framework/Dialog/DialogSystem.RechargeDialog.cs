using System;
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
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Config;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // RechargeDialog (Assets/Game/Scripts/View/Recharge/RechargeDialog.cs)
    public partial class DialogSystem
    {
        public void ShowFirstRechargeDialog()
        {
            var dialog = Open<RechargeDialog>();
            dialog.Init();
        }
    }
}

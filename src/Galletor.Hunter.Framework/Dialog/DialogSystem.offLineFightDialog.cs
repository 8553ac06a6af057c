using System;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // offLineFightDialog (Assets/Scripts/View/Game/CombatUI/offLineFightDialog.cs)
    public partial class DialogSystem
    {
        public void ShowOffLineFight()
        {
            var dialog = Open<offLineFightDialog>();
            dialog.Init();
        }
    }
}

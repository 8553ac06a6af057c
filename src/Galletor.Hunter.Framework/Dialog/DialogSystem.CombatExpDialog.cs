using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // CombatExpDialog (Assets/Scripts/Views/CombatUI/CombatUI/CombatExpDialog.cs)
    public partial class DialogSystem
    {
        public void ShowCombatExpDialog()
        {
            var dialog = Open<CombatExpDialog>();
            dialog.Init();
        }
    }
}

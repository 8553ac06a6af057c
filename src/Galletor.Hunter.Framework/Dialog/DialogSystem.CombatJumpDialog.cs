using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // CombatJumpDialog (Assets/Scripts/Views/CombatUI/CombatUI/CombatJumpDialog.cs)
    public partial class DialogSystem
    {
        public void CombatJumpDialog(string name, Action callback)
        {
            var dialog = Open<CombatJumpDialog>();
            dialog.Init(name, callback);
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // BossListDialog (Assets/Scripts/Views/CombatUI/BossList/BossListDialog.cs)
    public partial class DialogSystem
    {
        public void ShowBossList()
        {
            var dialog = Open<BossListDialog>();
            dialog.Init();
        }
    }
}

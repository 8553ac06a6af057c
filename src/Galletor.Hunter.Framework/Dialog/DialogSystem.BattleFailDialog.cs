using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // BattleFailDialog (Assets/Scripts/View/CombatUI/BattleFailDialog.cs)
    public partial class DialogSystem
    {
        public void ShowBattleFailDialog()
        {
            var dialog = Open<BattleFailDialog>();
            dialog.Init();
        }
    }
}

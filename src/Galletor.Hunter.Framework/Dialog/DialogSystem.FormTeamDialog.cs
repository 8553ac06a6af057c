using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // FormTeamDialog (Assets/Scripts/Views/CombatUI/FormTeam/FormTeamDialog.cs)
    public partial class DialogSystem
    {
        public void ShowTeamList(JsonData teamInfo, string expInfo)
        {
            var dialog = Open<FormTeamDialog>();
            dialog.Init(teamInfo, expInfo);
        }
    }
}

using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.User;
using LitJson;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // QuickFightDlg (Assets/Scripts/View/Game/CombatUI/QuickFightDlg.cs)
    public partial class DialogSystem
    {
        public void ShowQuickFightDlg(Action callback)
        {
            var dialog = Open<QuickFightDlg>();
            dialog.Init(callback);
        }
    }
}

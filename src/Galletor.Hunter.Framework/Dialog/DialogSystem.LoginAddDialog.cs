using System;
using System.Collections.Generic;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using UnityEngine;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // LoginAddDialog (Assets/HunterProj/View/Dialog/LoginAddDialog.cs)
    public partial class DialogSystem
    {
        public void ShowLoginAddDialog(LoginAwardVO loginInfo, Action callback)
        {
            var dialog = Open<LoginAddDialog>();
            dialog.Init(loginInfo, callback);
        }
    }
}

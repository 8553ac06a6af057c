using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using UnityEngine.UI;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // GameSettingDialog (Assets/Scripts/View/Dialog/SettingDialog.cs)
    public partial class DialogSystem
    {
        public void ShowSettingDialog()
        {
            var dialog = Open<GameSettingDialog>();
            dialog.Init();
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // LogScrollDialog (View/Dialog/LogScrollDialog.cs)
    public partial class DialogSystem
    {
        public void ShowLogScrollDialog(string showInfo, string topName, Action callback = null)
        {
            var dialog = Open<LogScrollDialog>();
            dialog.Init(showInfo, topName, callback);
        }
    }
}

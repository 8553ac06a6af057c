using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // InputDialog (View/Dialog/InputDialog.cs)
    public partial class DialogSystem
    {
        public void ShowInputDialog(string content, string topname, int limitNum, Action<string> okFunc, Action cancelFunc = null)
        {
            var dialog = Open<InputDialog>();
            dialog.init(content, topname, limitNum, okFunc, cancelFunc);
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // ConfirmDialog (View/Dialog/ConfirmDialog.cs)
    public partial class DialogSystem
    {
        public void ShowConfirmDialog(string content, Action okFunc = null, Action cancelFunc = null)
        {
            var dialog = Open<ConfirmDialog>();
            dialog.init(content, okFunc, cancelFunc);
        }
    }
}

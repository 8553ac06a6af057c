using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // AffirmDialog (View/Dialog/AffirmDialog.cs)
    public partial class DialogSystem
    {
        public void ShowAffirmDialog(string content, string topname, Action okFunc, Action cancelFunc = null, bool CancelToUse = false)
        {
            var dialog = Open<AffirmDialog>();
            dialog.init(content, topname, okFunc, cancelFunc, CancelToUse);
        }
    }
}

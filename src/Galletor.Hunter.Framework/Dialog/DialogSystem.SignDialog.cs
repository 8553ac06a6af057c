using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // SignDialog (View/Dialog/SignDialog.cs)
    public partial class DialogSystem
    {
        public void ShowSocietySignDlg(Action callback)
        {
            var dialog = Open<SignDialog>();
            dialog.Init(callback);
        }
    }
}

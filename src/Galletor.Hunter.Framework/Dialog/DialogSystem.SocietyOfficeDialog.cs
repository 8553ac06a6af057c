using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // SocietyOfficeDialog (Assets/Scripts/View/Dialog/SocietyOfficeDialog/SocietyOfficeDialog.cs)
    public partial class DialogSystem
    {
        public void ShowSocietyOffice(string name, string before, string after, Action callback)
        {
            var dialog = Open<SocietyOfficeDialog>();
            dialog.SetSocietyOfficeDlg(name, before, after, callback);
        }
    }
}

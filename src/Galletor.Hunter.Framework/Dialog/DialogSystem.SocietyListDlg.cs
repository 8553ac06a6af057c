using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // SocietyListDlg (Assets/Scripts/Scripts/View/Dialogs/Society/SocietyListDlg.cs)
    public partial class DialogSystem
    {
        public void ShowSocietyListDlg()
        {
            var dialog = Open<SocietyListDlg>();
            dialog.Init();
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Common = Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using UI = UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Framework.Dialog
{
    // AbattoirMatchDialog (_Dialogs/Adventure/AbattoirMatchDialog.cs)
    public partial class DialogSystem
    {
        public void ShowAbattoirMatchDlg(AbattoirMatchDialog.MathDlgType type)
        {
            var dialog = Open<AbattoirMatchDialog>();
            dialog.Init(type);
        }
    }
}

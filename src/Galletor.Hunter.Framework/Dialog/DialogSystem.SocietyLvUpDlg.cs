using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // SocietyLvUpDlg (Assets/Scripts/Scripts/View/Dialogs/Society/SocietyLvUpDlg.cs)
    public partial class DialogSystem
    {
        public void SocietyLvUpDialog(SocietyVO societyInfo)
        {
            var dialog = Open<SocietyLvUpDlg>();
            dialog.Init(societyInfo);
        }
    }
}

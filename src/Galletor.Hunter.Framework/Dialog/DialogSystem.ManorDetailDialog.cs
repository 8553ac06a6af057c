using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // ManorDetailDialog (PROJECT/Assets/Resources/Logic/Scripts/View/Society/ManorDetailDialog.cs)
    public partial class DialogSystem
    {
        public void ShowManorDetailDlg(JsonData manorInfo, SocietyManorVO SMInfo, List<JsonData> RankList)
        {
            var dialog = Open<ManorDetailDialog>();
            dialog.Init(manorInfo, SMInfo, RankList);
        }
    }
}

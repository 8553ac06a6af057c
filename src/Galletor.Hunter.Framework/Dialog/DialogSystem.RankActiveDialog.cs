using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using LitJson;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // RankActiveDialog (Scripts/GUI/Dialog/RankActiveDialog.cs)
    public partial class DialogSystem
    {
        public void ShowRankActiviDlg()
        {
            var dialog = Open<RankActiveDialog>();
            dialog.Init();
        }
    }
}

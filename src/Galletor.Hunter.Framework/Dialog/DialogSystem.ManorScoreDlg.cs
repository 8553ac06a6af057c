using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Society;

namespace Galletor.Hunter.Framework.Dialog
{
    // ManorScoreDlg (PROJECT/Assets/Scripts/View/Society/ManorScoreDlg.cs)
    public partial class DialogSystem
    {
        public void ShowManorScoreDetail(int sid, int sociatyId, string societyName, int maxteam)
        {
            var dialog = Open<ManorScoreDlg>();
            dialog.Init(sid, sociatyId, societyName, maxteam);
        }
    }
}

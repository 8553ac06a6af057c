using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.Framework.Dialog
{
    // SenceCopyEndDlg (Source/Galletor.Project/View/Adventure/SenceCopyEndDlg.cs)
    public partial class DialogSystem
    {
        public void ShowSenceCopyEndDlg(string mapName, int exp, int gold)
        {
            var dialog = Open<SenceCopyEndDlg>();
            dialog.Init(mapName, exp, gold);
        }
    }
}

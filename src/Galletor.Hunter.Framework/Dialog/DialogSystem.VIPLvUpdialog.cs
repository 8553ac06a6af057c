using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // VIPLvUpdialog (Assets/HunterProj/View/Dialog/VIPLvUpdialog.cs)
    public partial class DialogSystem
    {
        public void ShowVIPLvUpdialog(int lv)
        {
            var dialog = Open<VIPLvUpdialog>();
            dialog.Init(lv);
        }
    }
}

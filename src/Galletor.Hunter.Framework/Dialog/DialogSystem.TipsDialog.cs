using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using UnityEngine;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // TipsDialog (Assets/HunterProj/View/Dialog/TipsDialog.cs)
    public partial class DialogSystem
    {
        public void ShowTipsDialog(string showText, int width = 500, Action callback = null)
        {
            var dialog = Open<TipsDialog>();
            dialog.Init(showText, width, callback);
        }
    }
}

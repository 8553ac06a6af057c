using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // MonthCardDialog (Assets/Game/Scripts/View/Dialog/MonthCardDialog.cs)
    public partial class DialogSystem
    {
        public void ShowBuyMonthCardDialog(Action callback)
        {
            var dialog = Open<MonthCardDialog>();
            dialog.Init(callback);
        }
    }
}

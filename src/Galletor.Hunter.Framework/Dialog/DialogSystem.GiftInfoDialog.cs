using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using System.Collections;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using LitJson;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.HUD;

namespace Galletor.Hunter.Framework.Dialog
{
    // GiftInfoDialog (PROJECT/Assets/Scripts/HUGAME/View/HUD/GiftInfoDialog.cs)
    public partial class DialogSystem
    {
        public void QuickGiftDialog(Action callback)
        {
            var dialog = Open<GiftInfoDialog>();
            dialog.Init(callback);
        }
    }
}

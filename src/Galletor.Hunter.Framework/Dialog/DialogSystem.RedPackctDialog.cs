using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // RedPackctDialog (Assets/Scripts/View/Dialog/RedPackctDialog.cs)
    public partial class DialogSystem
    {
        public void ShowRedBagDialog()
        {
            var dialog = Open<RedPackctDialog>();
            dialog.Init();
        }
    }
}

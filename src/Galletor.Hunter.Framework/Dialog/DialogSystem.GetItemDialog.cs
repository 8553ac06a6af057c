using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // GetItemDialog (View/Dialog/GetItemDialog.cs)
    public partial class DialogSystem
    {
        public void ShowGetItemDialog(JsonData award, string topText, string showText, Action callback = null, bool isGetItem = false)
        {
            var dialog = Open<GetItemDialog>();
            if (isGetItem) dialog.InitGetItem(award, topText, showText, callback);
            else dialog.Init(award, topText, showText, callback);
        }
    }
}

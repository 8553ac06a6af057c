using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Framework.Log;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller;
using Galletor.Hunter.View.Props;

namespace Galletor.Hunter.Framework.Dialog
{
    // PropsView (Assets/Scripts/View/Props/PropsView.cs)
    public partial class DialogSystem
    {
        public void ShowItemTipsDialog(PackageInfoVO item, Action<GameObject> onclick = null, PropsController.PropsButton button = PropsController.PropsButton.NullBtn, bool[] BtnCanUse = null, int extraNum = 0, string icon = null)
        {
            var dialog = Open<PropsView>();
            dialog.Init(item); dialog.SetButton(onclick, button, BtnCanUse, extraNum, icon);
        }
    }
}

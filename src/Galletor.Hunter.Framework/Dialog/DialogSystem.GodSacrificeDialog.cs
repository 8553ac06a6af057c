using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using Galletor.Framework;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Slider = UnityEngine.UI.Slider;
using Galletor.Hunter.View.Activity;
using DG.Tweening;
using Galletor.Hunter.View.Martial;

namespace Galletor.Hunter.Framework.Dialog
{
    // GodSacrificeDialog (Assets/Script/View/Martial/GodSacrificeDialog.cs)
    public partial class DialogSystem
    {
        public void ShowGodSacrificeDialog(int sacriId, int exp, Action<GodSacrificeVO, int> callback)
        {
            var dialog = Open<GodSacrificeDialog>();
            dialog.Init(sacriId, exp, callback);
        }
    }
}

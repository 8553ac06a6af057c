using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Framework.Dialog
{
    // GetTitleDialog (Assets/Scripts/View/Attribute/GetTitleDialog.cs)
    public partial class DialogSystem
    {
        public void ShowGetTitleDialog(int[] titleId)
        {
            var dialog = Open<GetTitleDialog>();
            dialog.Init(titleId);
        }
    }
}

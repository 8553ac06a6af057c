using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Framework.Dialog
{
    // AttriAdditionDialog (TigerHunter/Assets/Scripts/View/Attribute/AttriAdditionDialog.cs)
    public partial class DialogSystem
    {
        public void ShowAttrAdditionDialog(int type, int level1, int level2)
        {
            var dialog = Open<AttriAdditionDialog>();
            dialog.Init(type, level1, level2);
        }
    }
}

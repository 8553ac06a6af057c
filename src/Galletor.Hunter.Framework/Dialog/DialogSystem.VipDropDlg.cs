using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.Framework.Dialog
{
    // VipDropDlg (3DScript/Scripts/_UI/GUI/Adventure/VipDropDlg.cs)
    public partial class DialogSystem
    {
        public void ShowVipDropDlg(string items)
        {
            var dialog = Open<VipDropDlg>();
            dialog.Init(items);
        }
    }
}

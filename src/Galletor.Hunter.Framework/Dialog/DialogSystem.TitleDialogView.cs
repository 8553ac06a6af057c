using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Framework.Dialog
{
    // TitleDialogView (Assembly-CSharp/M6/GUI/View/Attribute/TitleDialogView.cs)
    public partial class DialogSystem
    {
        public void ShowTitleDialog(Action<int> callback)
        {
            var dialog = Open<TitleDialogView>();
            dialog.Init(callback);
        }
    }
}

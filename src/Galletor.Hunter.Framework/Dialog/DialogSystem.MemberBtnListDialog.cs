using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // MemberBtnListDialog (Scripts/View/Dialog/MemberBtnListDialog.cs)
    public partial class DialogSystem
    {
        public void ShowSocietyMemberBtnList(Vector3 pos, bool[] canUse, Action<MemberBtnListDialog.ButtonName> callBack, bool[] showBtns = null)
        {
            var dialog = Open<MemberBtnListDialog>();
            dialog.Init(pos, canUse, callBack, showBtns);
        }
    }
}

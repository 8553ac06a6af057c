using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.User;
using UnityEngine;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // SearchUserDlg (Assets/Game/Script/View/Dialog/UISocialDialogView/SearchUserDialog.cs)
    public partial class DialogSystem
    {
        public void ShowSearchFriendDialog(Action closeCallBack)
        {
            var dialog = Open<SearchUserDlg>();
            dialog.Init(closeCallBack);
        }
    }
}

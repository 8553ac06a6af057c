using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Galletor.Hunter.Model.Mail;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.View.Mail;

namespace Galletor.Hunter.Framework.Dialog
{
    // MailDetailDialog (Mail/MailDetailDialog.cs)
    public partial class DialogSystem
    {
        public void ShowMailDetailDialog(MailVo info)
        {
            var dialog = Open<MailDetailDialog>();
            dialog.Init(info);
        }
    }
}

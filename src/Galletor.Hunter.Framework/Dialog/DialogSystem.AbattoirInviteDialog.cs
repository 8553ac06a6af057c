using System;
using System.Collections.Generic;
using UnityEngine;
using Common = Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using UI = UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.Framework.Dialog
{
    // AbattoirInviteDialog (_Dialogs/Adventure/AbattoirInviteDialog.cs)
    public partial class DialogSystem
    {
        public void ShowAbattoirInviteDlg(int teamId, string content)
        {
            var dialog = Open<AbattoirInviteDialog>();
            dialog.Init(teamId, content);
        }
    }
}

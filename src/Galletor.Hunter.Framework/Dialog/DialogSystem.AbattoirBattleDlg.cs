using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Common = Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using UI = UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.Framework.Dialog
{
    // AbattoirBattleDlg (_Dialogs/Adventure/AbattoirBattleDialog.cs)
    public partial class DialogSystem
    {
        public void ShowAbattoirBattleDlg(global::Galletor.Hunter.Combat.Data.UnitInfo[] unitData, AbattoirMatchDialog.MathDlgType type, Action callback)
        {
            var dialog = Open<AbattoirBattleDlg>();
            dialog.Init(unitData, type, callback);
        }
    }
}

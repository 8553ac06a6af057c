using System;
using System.Collections.Generic;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using UnityEngine;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.Util.Skill;
using Galletor.Hunter.Model.Skill;
using Galletor.Hunter.View.MySkill;
using Galletor.Hunter.View.TimeBox;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Timer;
using Galletor.Hunter.Model.Item;
using Galletor.Hunter.Common;
using Galletor.Hunter.Model.VO.Battle;
using Galletor.Hunter.Controller.Guide;
using Galletor.Hunter.Model.Petting;
using Galletor.Hunter.Model.TimeExChange;
using Galletor.Hunter.Controller.Soul;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // LoginAddDialog (Assets/HunterProj/View/Dialog/LoginAddDialog.cs)
    public partial class DialogSystem
    {
        public void ShowLoginAddDialog(LoginAwardVO loginInfo, Action callback)
        {
            var dialog = Open<LoginAddDialog>();
            dialog.Init(loginInfo, callback);
        }
    }
}

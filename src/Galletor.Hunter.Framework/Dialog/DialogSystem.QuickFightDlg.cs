using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Timer;
using Galletor.Hunter.Framework.Tween;
using Galletor.Hunter.Model.CombatUI;
using Galletor.Hunter.Model.PvEExercise;
using Galletor.Hunter.Model.Role;
using Galletor.Hunter.Model.Sys;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.PvE;
using Galletor.Hunter.Util;
using Galletor.Hunter.Util.DataStat;
using Galletor.Hunter.Util.DataStat.Common;
using Galletor.Hunter.Util.DataStat.Story;
using Galletor.Hunter.Util.Model;
using Galletor.Hunter.View.PvE;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Framework.Event.EventProtos;
using LitJson;
using Galletor.Hunter.Model.VO.Reward;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.VO.CombatUI;
using Galletor.Hunter.Model.Guide;
using Galletor.Hunter.Controller.Sys;
using Galletor.Hunter.Model.Activity;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Guide;
using Galletor.Hunter.Controller.Introduce;
using Galletor.Hunter.Model.Advertising;
using Galletor.Hunter.Model.ItemLog;
using Galletor.Hunter.Controller.User;
using Galletor.Hunter.Model.Member;
using Galletor.Hunter.Controller.StarPoint;
using Galletor.Hunter.Controller.Role.View;
using Galletor.Hunter.Controller.Activity.FundAccount;
using Galletor.Hunter.Controller.Role;
using Galletor.Hunter.Controller.Captcha;
using Galletor.Hunter.Controller.VIP;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    // QuickFightDlg (Assets/Scripts/View/Game/CombatUI/QuickFightDlg.cs)
    public partial class DialogSystem
    {
        public void ShowQuickFightDlg(Action callback)
        {
            var dialog = Open<QuickFightDlg>();
            dialog.Init(callback);
        }
    }
}

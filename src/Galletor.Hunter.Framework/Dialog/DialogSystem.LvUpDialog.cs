using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Skill;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Mission;
using Galletor.Hunter.Model.Avatar;
using Galletor.Hunter.Model;
using Galletor.Hunter.Framework.Event;
using DG.Tweening;
using Galletor.Hunter.Common;
using Galletor.Hunter.Controller.Guide;
using Galletor.Hunter.Framework.Timer;
using Galletor.Hunter.View.LvUpView;

namespace Galletor.Hunter.Framework.Dialog
{
    // LvUpDialog (Assets/HunterProj/View/LvUpView/LvUpDialog.cs)
    public partial class DialogSystem
    {
        public void ShowLVUpDilog(int level, UnlockSystemVO function, Action callback)
        {
            var dialog = Open<LvUpDialog>();
            dialog.Init(level, function, callback);
        }

        public void ShowLVSkillDilog(int level, SkillVO skill, Action callback = null)
        {
            var dialog = Open<LvUpDialog>();
            dialog.InitSkill(level, skill, callback);
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Event;
using DG.Tweening;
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

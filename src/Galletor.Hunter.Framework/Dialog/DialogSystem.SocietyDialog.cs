using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using DG.Tweening;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // SocietyDialog (Assets/Scripts/Galletor.Hunter/View/Dialog/SocietyDialog.cs)
    public partial class DialogSystem
    {
        public void ShowSocietyApplyList(UserVO[] list, bool isApplyOpen, Action recruit, Action<long, string> agree, Action<long> reject)
        {
            var dialog = Open<SocietyDialog>();
            dialog.Init(list, isApplyOpen, recruit, agree, reject);
        }
    }
}

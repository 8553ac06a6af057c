using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.Framework.Dialog
{
    // AbattoirRankDlg (GunFire_orin/Script/View/Adventure/AbattoirRankDlg.cs)
    public partial class DialogSystem
    {
        public void ShowAbattoirRankDlg(AbattoirMemberVO userInfo)
        {
            var dialog = Open<AbattoirRankDlg>();
            dialog.Init(userInfo);
        }
    }
}

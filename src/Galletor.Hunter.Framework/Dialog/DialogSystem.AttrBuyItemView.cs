using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Framework.Dialog
{
    // AttrBuyItemView (Lib/Galletor.Hunter/View/Attribute/AttrBuyItemView.cs)
    public partial class DialogSystem
    {
        public void ShowAttrBuyItemDialog(int itemId, int defaultValue, Action callback = null)
        {
            var dialog = Open<AttrBuyItemView>();
            dialog.Init(itemId, defaultValue, callback);
        }
    }
}

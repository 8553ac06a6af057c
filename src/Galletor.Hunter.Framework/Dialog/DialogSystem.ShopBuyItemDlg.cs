using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.Framework.Dialog
{
    // ShopBuyItemDlg (Scripts/GUI/Shop/ShopBuyItem.cs)
    public partial class DialogSystem
    {
        public void ShowShopBuyItemDialog(int itemId, int defaultValue, Action callback)
        {
            var dialog = Open<ShopBuyItemDlg>();
            dialog.Init(itemId, defaultValue, callback);
        }
    }
}

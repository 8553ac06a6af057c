using System;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // OpeningDialog (Assets/HunterProj/View/Dialog/OpeningDialog.cs)
    public partial class DialogSystem
    {
        public void ShowOpeningDialog(Action callback)
        {
            Open<OpeningDialog>().Init(callback);
        }
    }
}

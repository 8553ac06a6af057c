using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    // NoticeViewDialog (UI/Notice/NoticeViewDialog.cs)
    public partial class DialogSystem
    {
        public void ShowNoticeDialog()
        {
            Open<NoticeViewDialog>().Init();
        }
    }
}

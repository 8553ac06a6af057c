using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.Spp;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    public class ServerIsUnderMaintenance : IStatusHandler
    {
        public StatusCode Code { get { return StatusCode.ServerIsUnderMaintenance; } }

        public void Handle()
        {
            string msg = Singleton<LanguageSystem>.Instance.getText("system", "error_888");
            if (DialogSystem.Instance.CurDialog is ConfirmDialog) {
                ConfirmDialog diag = DialogSystem.Instance.CurDialog as ConfirmDialog;
                if (diag.txt_content.text == msg) {
                    return;
                }
            }
            DialogSystem.Instance.ShowConfirmDialog(msg, () =>
            {
                MpassportController.Instance().SetGameStatus(GameStatusMode.LogOutSuccess);
                SppController.Instance.InitStart(true,false);
            }, null);
        }
    }
}

/*
 * Base handler for session expiry. Handle shows the "system" text for MessageKey, skipping it when
 * an identical confirm dialog is current. On confirm, it sets the logged-out status and restarts
 * through SppController.InitStart. Subclasses override only Code and MessageKey.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.Spp;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    public class SessionExpired : IStatusHandler
    {
        /// <summary>
        /// Virtual so each subclass registers under its own code. Reflection creates this class and
        /// each subclass as separate handlers.
        /// </summary>
        public virtual StatusCode Code { get { return StatusCode.SessionExpired; } }

        protected virtual string MessageKey { get { return "error_999"; } }

        /// <summary>
        /// Not virtual, so subclasses share this flow and differ only by message.
        /// </summary>
        public void Handle()
        {
            string msg = Singleton<LanguageSystem>.Instance.getText("system", MessageKey);
            // Same dedupe as the other status handlers: matching text means the dialog is already
            // up.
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

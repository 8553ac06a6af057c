/*
 * Handles the same-id login status. It shows a localized confirm dialog unless one with the same
 * text is already current. On confirm, it clears new-hand guidance if the player is in it, marks
 * the game as logged out, and logs out of the platform.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.Login;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    public class SameIdLogin : IStatusHandler
    {
        public StatusCode Code { get { return StatusCode.SameIdLogin; } }

        public void Handle()
        {
            string msg = Singleton<LanguageSystem>.Instance.getText("system", "error_2");
            // Stops repeated responses with this status from stacking identical dialogs: matching
            // text on the current confirm dialog means it is already shown.
            if (DialogSystem.Instance.CurDialog is ConfirmDialog) {
                ConfirmDialog diag = DialogSystem.Instance.CurDialog as ConfirmDialog;
                if (diag.txt_content.text == msg) {
                    return;
                }
            }
            DialogSystem.Instance.ShowConfirmDialog(msg, () =>
            {
                // Non-zero NewHand means guidance state exists to clear before logging out.
                if( Singleton<UserModel>.Instance.NewHand != 0 )
                    NewHandsController.Instance.Clear();
                MpassportController.Instance().SetGameStatus(GameStatusMode.LogOutSuccess);
                LoginController.Instance.LogoutPlat();
            });
        }
    }
}

/*
 * Offers the player an invitation to join a team. Awake sets the localized button sprites and the
 * title. Init shows the invite text, wires OK to join the given team and wires Cancel to close the
 * dialog.
 */
using UnityEngine;

using Common = Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using UI = UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirInviteDialog")]
    public class AbattoirInviteDialog : DialogBase
    {
        public UI.Text ContentText;
        public UI.Button Btn_OK;
        public UI.Button Btn_Cancel;

        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_canrenjujue");
            CachedTransform.Find("btns/cancel_btn/Image").GetComponent<UI.Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_fengliqianwang");
            CachedTransform.Find("btns/ok_btn/Image").GetComponent<UI.Image>().sprite = Resources.Load<Sprite>(path);

            CachedTransform.FindChild("TopName/name").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "InviteTitle");
        }

        public void Init(int teamId, string content)
        {
            ContentText.text = content;
            // teamId is captured by the lambda, so OK joins the team passed to this Init call,
            // with an empty string as the second AddTeam argument, and then closes.
            Btn_OK.onClick.AddListener(() =>
            {
                Singleton<AbattoirModel>.Instance.AddTeam(teamId, string.Empty);
                close();
            });
            // Declining sends nothing to AbattoirModel; the dialog just closes.
            Btn_Cancel.onClick.AddListener(close);
        }
    }
}

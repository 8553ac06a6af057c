/*
 * Builds the team-creation dialog and fills its static labels. Awake loads the localized
 * create-button sprite through ResourceManager.GetPath. It also sets the three content texts and
 * both input placeholders from the SenceCopyTeamItem language table, so every instance shows
 * localized text before any caller touches it. Create instantiates the prefab named in
 * RequirePrefab through MonoView.Create and returns the resulting view.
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
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirTeamCreateDialog")]
    public class AbattoirCreateTeamDlg : DialogBase
    {
        public UI.Text[] Texts;
        public UI.InputField Input_Power;
        public UI.InputField Input_Pswd;
        public UI.Button Btn_Create;

        protected override void Awake()
        {
            var tmp = transform;
            var path = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-quedingchuangjian");

            // The button's Text child is read as an Image, so the create label is a sprite, not a
            // text string.
            tmp.Find("Content/Btn_Create/Text").GetComponent<UI.Image>().sprite = Resources.Load<Sprite>(path);
            tmp.FindChild("Content/Txt_1").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            tmp.FindChild("Content/Txt_2").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            tmp.FindChild("Content/Txt_3").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent4");

            tmp.FindChild("Content/Input_Power/Placeholder").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "powerTips");
            tmp.FindChild("Content/Input_Pswd/Placeholder").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }

        /// <summary>
        /// Returns request.View directly, so the caller gets the view without having to keep the
        /// creation request.
        /// </summary>
        public static AbattoirCreateTeamDlg Create()
        {
            CreateViewRequest<AbattoirCreateTeamDlg> request = MonoView.Create<AbattoirCreateTeamDlg>();
            AbattoirCreateTeamDlg view = request.View;
            return view;
        }
    }

}

/*
 * Builds the manor team-creation dialog. Awake sets the create button's image, three labels and
 * two input placeholders through fixed child paths, and the static Create asks MonoView for an
 * instance.
 */
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// 宅邸-创建队伍弹框
    /// </summary>
	[RequirePrefab("GUI/Society/Manor/ManorTeamCreateDialog")]
    public class ManorCreateTeamDlg : DialogBase
    {
        public Text[] Texts;
        public InputField Input_Power;
        public InputField Input_Pswd;
        public Button Btn_Create;

        protected override void Awake()
        {
            Transform trans = transform;
            string btnCreatePath = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-quedingchuangjian");
            // If Resources.Load finds no sprite, it returns null and the button image is left
            // blank. A missing child path throws instead, when GetComponent is called on the null
            // result.
            trans.Find("Content/Btn_Create/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(btnCreatePath);
            // Labels and placeholders come from the SenceCopyTeamItem language table, so they show
            // the current language rather than any text authored in the prefab.
            trans.FindChild("Content/Txt_1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            trans.FindChild("Content/Txt_2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            trans.FindChild("Content/Txt_3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent4");
            trans.FindChild("Content/Input_Power/Placeholder").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "powerTips");
            trans.FindChild("Content/Input_Pswd/Placeholder").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }

        public static ManorCreateTeamDlg Create()
        {
            MonoView.CreateViewRequest<ManorCreateTeamDlg> vr = MonoView.Create<ManorCreateTeamDlg>();
            // Only the view goes back to the caller; the request object is not kept.
            ManorCreateTeamDlg dlg = vr.View;
            return dlg;
        }
    }
}

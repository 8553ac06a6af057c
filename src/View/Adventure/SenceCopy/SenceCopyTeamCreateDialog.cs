/*
 * Dialog for creating a team in a scene copy, built from its prefab through the static Create
 * method, which stores the scene id on the new view. On start it shows that scene's configured
 * name and fills the fixed labels and input placeholders from localized texts under the
 * SenceCopyTeamItem section.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
		[RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyTeamCreateDialog")]
		public class SenceCopyTeamCreateDialog : DialogBase
		{
				public Text[] Texts;
				public InputField Input_Power;
				public InputField Input_Pswd;
				public Button Btn_Create;
				int _sid;

				protected override void Awake ()
				{
						// Replaces the create button's label sprite with the one at the path the
						// resource manager builds.
						string path=ResourceManager.GetPath(false,true,"Adventure/SenceCopy/zi-quedingchuangjian");
						transform.Find("Content/Btn_Create/Text").GetComponent<Image>().sprite=Resources.Load<Sprite>(path);
				}

				protected override void OnStart ()
				{
						base.OnStart ();
						// Reads _sid assigned by Create, so it must be set before OnStart runs;
						// Texts needs at least five entries.
						Texts [4].text = Singleton<Util.StaticHttpData>.Instance.GetSenceCopy(_sid).name;
						transform.FindChild ("Content/Txt_1").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyTeamItem", "CreatContent1");
						transform.FindChild ("Content/Txt_2").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyTeamItem", "CreatContent2");
						transform.FindChild ("Content/Txt_3").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyTeamItem", "CreatContent3");
						transform.FindChild ("Content/Txt_4").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyTeamItem", "CreatContent4");
						// Txt_6 takes the CreatContent5 key.
						transform.FindChild ("Content/Txt_6").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyTeamItem", "CreatContent5");
						transform.FindChild ("Content/Input_Power/Placeholder").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyTeamItem", "powerTips");
						transform.FindChild ("Content/Input_Pswd/Placeholder").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyTeamItem", "pwdTips");
				}

				public static SenceCopyTeamCreateDialog Create (int sid)
				{
						// Create sets _sid directly on the requested view and returns that view to
						// the caller.
						MonoView.CreateViewRequest<SenceCopyTeamCreateDialog> request= MonoView.Create<SenceCopyTeamCreateDialog> ();
						SenceCopyTeamCreateDialog view=request.View;
						view._sid=sid;
						return view;
				}
		}
}

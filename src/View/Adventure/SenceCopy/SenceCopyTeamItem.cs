/*
 * Displays one joinable team: leader name, a localized power line, member count out of a fixed
 * three, and a localized click prompt; the VO is kept for callers through the SenceCopyTeamVO
 * property.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
		public class SenceCopyTeamItem : MonoBehaviour
		{
				public Text Txt_Name;
				public Text Txt_Power;
				public Text Txt_Num;
				public Text Txt_Click;

				SenceCopyTeamVO _data;
				public SenceCopyTeamVO SenceCopyTeamVO {
						get {
								return _data;
						}
				}

				public void SetData (SenceCopyTeamVO data)
				{
						_data = data;
						Txt_Name.text = data.teamLeaderName;
						Txt_Power.text = LanguageSystem.Instance.getReplaceTxt ("SenceCopyTeamItem", "Txt_Power", new System.Object[] { data.fightVal }); 
						// e.g. memberNum 2 shows (2/3).
						Txt_Num.text = string.Format ("（{0}/3）", data.memberNum);
						// Passes an empty argument array, so no values are supplied for
						// replacement.
						Txt_Click.text = LanguageSystem.Instance.getReplaceTxt("SenceCopyTeamItem","Txt_Click",new System.Object[]{});
				}
		}
}

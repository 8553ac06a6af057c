/*
 * Shows one team member's name, combat power and role, with the role label chosen from isCaptain.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
	public class SenceCopyMemberItem : MonoBehaviour
	{
		public Text Txt_Name;
		public Text Txt_Power;
		public Text Txt_Captain;

		public void SetData (SenceMemberVO data)
		{
			Txt_Name.text = data.name;
			Txt_Power.text = string.Format ("战斗力：{0}", data.power);
			Txt_Captain.text =data.isCaptain?"队长":"队员";
		}
	}
}

/*
 * Social scene root. On Awake, it fills the worship and friend tab buttons with localized names.
 */
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Social
{
		[Galletor.Hunter.Framework.RequirePrefab ("GUI/Social/SocialView")]
		public class SocialView : SceneBase
		{
				public Button WorshipBtn;
				public Button FriendBtn;
		
				public GameObject BottomGO;
		
				protected override void Awake ()
				{
						base.Awake ();
						// Each button is expected to have a child named "Name" holding its Text.
						WorshipBtn.transform.FindChild ("Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("social", "worship");
						FriendBtn.transform.FindChild ("Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("social", "friend");
			
				}
		}
}

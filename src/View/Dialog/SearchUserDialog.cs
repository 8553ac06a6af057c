/*
 * Dialog for finding another player by name and asking to add them as a friend. Init must be
 * called after the dialog opens, because it wires every button and stores the close callback. A
 * search posts the typed name and stores the one user that comes back. ShowGrid then rebuilds the
 * result list as one entry. Clicking that entry asks for confirmation and then sends the friend
 * request through FriendModel.
 */
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.User;
using UnityEngine;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Friends;
using System;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.Dialog
{
		[Galletor.Hunter.Framework.RequirePrefab ("GUI/Social/SearchUserDialog")]
		public class SearchUserDlg : DialogBase
		{
				public Button BackMask;
				public InputField InputNameField;

				public GameObject NameGrid;
		
				public GameObject PageGO;
				public Text PageText;
				public Button LeftBtn;
				public Button RightBtn;

				public Button SearchBtn;

				private UserVO user;
				private int currentPage;
		
				/// <summary>
				/// Called before the dialog closes when the background mask is tapped.
				/// </summary>
				private Action callback ;
		
				protected override void Awake ()
				{
						base.Awake ();
						transform.FindChild ("TopName/name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("social", "search friend");
						InputNameField.transform.FindChild ("Placeholder").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("social", "search friend tips");
			
				}
				public void Init (Action closeCallBack)
				{
						// The paging controls start hidden.
						PageGO.gameObject.SetActive (false);
						callback = closeCallBack;
			
						// Listeners are cleared first, so calling Init again does not stack
						// duplicate handlers.
						SearchBtn.onClick.RemoveAllListeners ();
						SearchBtn.onClick.AddListener (SearchName);
			
			
						LeftBtn.onClick.RemoveAllListeners ();
						LeftBtn.onClick.AddListener (ClickLeftBtn);
			
						RightBtn.onClick.RemoveAllListeners ();
						RightBtn.onClick.AddListener (ClickRightBtn);

						BackMask.onClick.RemoveAllListeners ();
						BackMask.onClick.AddListener (() => {
								if (callback != null) {
										callback ();
								}
								close ();
						});
				}
		
				private void SearchName ()
				{
						// An empty name sends no request.
						if (string.IsNullOrEmpty (InputNameField.text)) {
								return;
						}
			
						WWWForm form = new WWWForm ();
						form.AddField ("name", InputNameField.text);
						HTTP.JsonAct ("?act=User.searchByName", form, ret => {
								// The response holds a single user. This replaces any earlier
								// result and restarts paging at page 1.
								user = ret.data ["user"].GetType<UserVO> ();
								currentPage = 1;
								ShowGrid ();
						}, true);
				}
		
				private void ShowGrid ()
				{
			
						// Earlier results are destroyed, so the grid only ever holds the current
						// user's entry.
						DisplayUtils.DestoryAllChildren (NameGrid.transform);
						var btnGO = DisplayUtils.CreateUiToParent ("GUI/Social/SearchResultDetail", NameGrid.transform);
						btnGO.GetComponent<Text> ().text = string.Format ("<color=#57F10B>Lv.{0} {1}</color>  <color=#E30BFD>【{2}】</color>", user.lv, user.name, user.sociatyName);
						// The entry's GameObject name carries the uid. The value is copied into a
						// local, so the click handler keeps the uid it was created with.
						btnGO.name = user.uid;
			
						var s = btnGO.name;
						btnGO.GetComponent<Button> ().onClick.AddListener (
								() => {
										ClickUser (s);
								}
						);
				}
		
				private void ClickLeftBtn ()
				{
						// The page counter changes, and the grid is then rebuilt from the stored
						// user.
						currentPage--;
						ShowGrid ();
				}
		
				private void ClickRightBtn ()
				{
						currentPage++;
						ShowGrid ();
				}
		
				private void ClickUser (string uid)
				{
						DialogSystem.Instance.ShowAffirmDialog (LanguageSystem.Instance.getReplaceTxt ("social", "apply_confirm", new object[]{user.name}), 
																LanguageSystem.Instance.getText ("social", "search friend"), 
																() => {
								// int.Parse throws if the uid is not a decimal integer.
								FriendModel.Instance.AddFriend (int.Parse (uid));
						});
				}
		}
}

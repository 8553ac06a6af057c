/*
 * Shows a monthly sign-in calendar. Init requests the type-2 gift list and builds LoginAward keyed
 * by day from static data plus the server status. It then builds the grid with SetCalender and
 * decorates days 1 to DateNow with SetSingleIcon. SetCalender has to run first, because
 * SetSingleIcon and PastIconClick find cells by their names. NormalIconClick claims the DateNow
 * reward, and PastIconClick claims a missed day using the resign count. On success both update
 * LoginAward locally instead of requesting the list again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using System;
using System.Collections.Generic;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.View.Activity
{
	public class MonthDateLoginView : MonoBehaviour
	{
		public GameObject WeekIconGrid;

		/// <summary>
		/// Sign-in rewards keyed by day of the month.
		/// </summary>
		private Dictionary<int, LoginAwardVO> LoginAward;
		/// <summary>
		/// Highest day with a nonzero status, never below 1.
		/// </summary>
		private int DateNow;
		/// <summary>
		/// Remaining make-up claims this month; it is decremented locally after each successful
		/// make-up claim.
		/// </summary>
		private int resignNum;

		public void Init(){

			// Reset before the request so a second Init starts again from day 1.
			DateNow = 1;
			WWWForm wWWForm = new WWWForm ();
			wWWForm.AddField ("type", 2);
			HTTP.json (global::Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=User.showGift", wWWForm, delegate(GameResponse ret) {
				if (ret.code == 0) {
					LoginAward = new Dictionary<int, LoginAwardVO> ();
					List<JsonData> lst = ret.data ["list"].asList ();
					foreach (JsonData data in lst) {
						LoginAwardVO info = Singleton<StaticHttpData>.Instance.GetMonthLoginAward ((int)data ["date"]);
						// The status from the server overwrites the status on the object returned
						// by the static data.
						info.status = (int)data ["status"];
						// Example: statuses 2,2,3,1,0 for days 1 to 5 give DateNow = 4.
						if( info.status!=0 && info.date>DateNow ){
							DateNow = info.date;
						}
						// Dictionary.Add throws if the server lists the same date twice.
						LoginAward.Add ((int)data ["date"], info);
					}
					resignNum = (int)ret.data ["resignNum"];
					SetCalender ();

					// Only days up to DateNow are decorated; later cells keep the prefab look and
					// the "dataLast" text.
					for (int i=0; i<DateNow; i++) {
						SetSingleIcon (i+1);
					}
				} else {
					MLogger.Log (ret.msg);
				}
			});
		}

		private void SetCalender(){
			
			// Uses the device's local date, not server time.
			DateTime now = System.DateTime.Now;
			DateTime firstDay = new DateTime (now.Year, now.Month, 1);
			DisplayUtils.DestoryAllChildren (WeekIconGrid.transform);

			// Adds one empty spacer per weekday before the 1st (DayOfWeek counts Sunday as 0), so
			// day 1 lands in the right column. A month starting on a Wednesday gets three spacers.
			for (int i=0; i<(int)firstDay.DayOfWeek; i++) {
				GameObject obj = new GameObject ().AddComponent <RectTransform> ().gameObject;
				obj.transform.SetParent (WeekIconGrid.transform);
				obj.transform.localScale = Vector3.one;
			}

			for (int i =0;i<DateTime.DaysInMonth(now.Year,now.Month); ++i) {
				GameObject obj = (DisplayUtils.CreateUiToParent ("GUI/Activity/MonthLoginIcon", WeekIconGrid.transform));
				// Each cell is named after its day number, which SetSingleIcon looks up and
				// PastIconClick parses.
				obj.name = (i + 1).ToString();
				obj.transform.FindChild ("Text").GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("activity", "dataLast");

				// Throws KeyNotFoundException if the server list is missing any day of the month.
				LoginAwardVO vo = LoginAward [i + 1];
				if (!string.IsNullOrEmpty (vo.item)) {
					// Rewards are ';'-separated entries with '_'-separated fields, and only the
					// first entry's item id picks the icon. An empty reward shows the generic gift
					// icon.
					String[] str0 = vo.item.Split (new char[1]{ ';' });
					String[] str = str0 [0].Split (new char[1]{ '_' });
					ItemVO item = Singleton<StaticHttpData>.Instance.GetItem (int.Parse (str [0]));
					obj.transform.FindChild ("Icon").GetComponent<Image> ().overrideSprite = Resources.Load ("icon/" + item.icon, typeof(Sprite)) as Sprite;
				} else {
					obj.transform.FindChild ("Icon").GetComponent<Image> ().overrideSprite = Resources.Load ("icon/common/icon_gift_88x88", typeof(Sprite)) as Sprite;
				}
			}
		}

		private void SetSingleIcon(int Date){
			GameObject obj = WeekIconGrid.transform.FindChild (Date.ToString()).gameObject;
			LoginAwardVO vo = LoginAward [Date];
			// Black and Text are hidden and the listeners cleared first, so a redraw drops the
			// previous state. Statuses other than 1 to 3 keep only that reset.
			obj.transform.FindChild ("Black").gameObject.SetActive (false);
			obj.transform.FindChild ("Text").gameObject.SetActive (false);

			obj.GetComponent<Button> ().onClick.RemoveAllListeners ();
			switch (vo.status) {
			case 1://It can get
				obj.GetComponent<Button>().interactable = true;
				obj.GetComponent<Button> ().onClick.AddListener (NormalIconClick);
				obj.transform.FindChild ("Choose").gameObject.SetActive (true); 
				break;
			case 2://Have got
				obj.GetComponent<Button>().interactable = false;
				obj.transform.FindChild ("Choose").gameObject.SetActive (false); 
				obj.transform.FindChild ("Black").gameObject.SetActive (true);
				obj.transform.FindChild ("Text").gameObject.SetActive (false);
				obj.transform.FindChild ("HasGet").gameObject.SetActive (true);
				break;
			case 3://It did noy got,can add it
				obj.GetComponent<Button>().interactable = true;
				obj.transform.FindChild ("Black").gameObject.SetActive (true);

				// A missed day opens the make-up flow only while resigns remain; otherwise it
				// shows a fixed confirm message.
				if (resignNum > 0) {
					obj.transform.FindChild ("Text").gameObject.SetActive (true);
					obj.GetComponent<Button> ().onClick.AddListener (PastIconClick);
				} else {
					obj.GetComponent<Button>().onClick.AddListener (()=>{
						DialogSystem.Instance.ShowConfirmDialog("本月补签次数已用完");
					});
				}
				break;
			default:
				break;
			}
		}

		private void NormalIconClick(){
			// The claim always targets DateNow rather than the clicked cell; the full-bag check is
			// skipped when the reward item is the empty string.
			if (LoginAward [DateNow].item!=string.Empty&&Singleton<PackageModel>.Instance.IsFull) {
				DialogSystem.Instance.ShowConfirmDialog (Singleton<LanguageSystem>.Instance.getText ("common", "bag full"));
				return;
			}

			WWWForm wWWForm = new WWWForm ();
			wWWForm.AddField ("type", 2);
			wWWForm.AddField ("date",DateNow);
			HTTP.json (global::Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", wWWForm, delegate(GameResponse ret) {
				if (ret.code == 0) {
					//award 获得的物品

					if(ret.data["award"] != null)
					{
						DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],"领取成功","恭喜你！获得了");
					}
					// The day is marked claimed and redrawn locally, and the activity controller's
					// status and entry icon are updated as well.
					LoginAward [DateNow].status = 2;
					SetSingleIcon (DateNow);
					ActivityController.Instance.login_month_status=2;
					ActivityController.Instance.Refreshicon();

				} else {
					MLogger.Log (ret.msg);
				}
			});
		}

		private void PastIconClick(){
			// The day comes from the name of the currently selected GameObject, which is the
			// clicked cell because SetCalender names cells by day.
			GameObject obj = EventSystem.current.currentSelectedGameObject;
			int  ClickDate = int.Parse(obj.name);

			DialogSystem.Instance.ShowLoginAddDialog (LoginAward [ClickDate], delegate() {
				if (LoginAward [ClickDate].item!=string.Empty&&Singleton<PackageModel>.Instance.IsFull) {
					DialogSystem.Instance.ShowConfirmDialog (Singleton<LanguageSystem>.Instance.getText ("common", "bag full"));
					return;
				}
				WWWForm wWWForm = new WWWForm ();
				wWWForm.AddField ("type", 2);
				wWWForm.AddField ("date",ClickDate);
				HTTP.json (global::Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", wWWForm, delegate(GameResponse ret) {
						//award 获得的物品

						if(ret.data["award"] != null)
						{
							DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],"领取成功","恭喜你！获得了");
						}

						LoginAward [ClickDate].status = 2;
						// When the last resign is used, the whole calendar is rebuilt so that the
						// remaining missed days switch to the "used up" message; otherwise only
						// the claimed cell is redrawn.
						resignNum--;
						if(resignNum<1)
						{
							SetCalender ();
							
							for (int i=0; i<DateNow; i++) {
								SetSingleIcon (i+1);
							}
						}
						else
						{
							SetSingleIcon (ClickDate);
						}
				});
			});
		}

		void Awake(){
			// The header row has seven cells: the first uses its own "data1" text and the other
			// six use num1 to num6.
			transform.FindChild ("TopWeekText").GetChild (0).GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("activity", "data1");
			for (int i = 1; i < 7; i++) {
				transform.FindChild ("TopWeekText").GetChild (i).GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("common", "num" + i);
			}
		}
	}
}

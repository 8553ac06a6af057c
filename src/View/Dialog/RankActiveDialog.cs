/*
 * Shows the current ranking activity. Init fetches Ranking.rankactivi, maps activitype to a
 * WorshipType through the types array and loads the matching reward config. It then fills in the
 * title, leader line, the three reward tiers and the countdown. The view button opens the social
 * worship ranking for that type and closes the dialog. Update keeps the countdown fresh, and Awake
 * localizes the fixed labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using LitJson;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Props;
using System;
using Galletor.Hunter.Controller.Social;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Activity/RankActiviDlg")]
	public class RankActiveDialog : DialogBase
	{
		public Text TitleText;
		public Text LastTimeText;
		public Text RankText;
		public Button ViewRankBtn;

		public GameObject FirstGrid;
		public Text SecondRankText;
		public GameObject SecondGrid;
		public Text ThirdRankText;
		public GameObject ThirdGrid;

		/// <summary>
		/// Treated as an absolute time in the same units as TimeManager.NowServer, since the
		/// remaining time is endTime minus NowServer.
		/// </summary>
		private int endTime;
		private WorshipType currentType;
		private RankActiveVO _rankActive;
		/// <summary>
		/// Remaining seconds as last drawn; Update compares against it.
		/// </summary>
		private int lastTime;
		/// <summary>
		/// Indexed directly by the server's activitype, so 0 is none and 6 is fight; any value
		/// outside 0 to 6 throws.
		/// </summary>
		WorshipType[] types = new WorshipType[7]{ WorshipType.none, WorshipType.lv, WorshipType.likewise, WorshipType.mount, WorshipType.eternal, WorshipType.godhood, WorshipType.fight };

		public void Init ()
		{
			HTTP.JsonAct ("?act=Ranking.rankactivi", null, (GameResponse ret) => {
				currentType = types [(int)ret.data ["activitype"]];
				_rankActive = Singleton<StaticHttpData>.Instance.GetRankActiveByType ((int)ret.data ["activitype"]);
				endTime = (int)ret.data ["countdown"];
				SetInfoView (ret.data ["firstname"].GetType<string> ());
				SetGridInfo ();
				SetCountDownTime ();
				ViewRankBtn.onClick.RemoveAllListeners ();
				ViewRankBtn.onClick.AddListener (() => {
					// Opens the ranking for the same activity type and then closes this dialog.
					SocialController.Instance.Init (SocialController.SocialType.Worship, currentType);
					this.close ();
				});
			});
		}

		private void SetInfoView (string name)
		{
			// For WorshipType.none the title is left unchanged and the ranking type stays empty.
			string RanType = string.Empty;
			switch (currentType) {
			case WorshipType.lv:
				TitleText.text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "level_activity");
				RanType = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "level");
				break;
			case WorshipType.fight:
				TitleText.text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "fight_activity");
				RanType = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "fight");
				break;
			case WorshipType.likewise:
				TitleText.text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "likewise_activity");
				RanType = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "likewise");
				break;
			case WorshipType.mount:
				TitleText.text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "mount_activity");
				RanType = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "mount");
				break;
			case WorshipType.eternal:
				TitleText.text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "eternal_activity");
				RanType = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "eternal");
				break;
			case WorshipType.godhood:
				TitleText.text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "godhood_activity");
				RanType = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "godhood");
				break;
			}
			RankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt ("RankActiveDialog", "rank1", RanType, name);
		}

		private void SetGridInfo ()
		{
			SetItemGrid (_rankActive.item_1, FirstGrid);

			// A tier range such as "2;5" splits into the two bounds used in the tier text; a
			// string without ';' throws IndexOutOfRangeException. The first tier has no range
			// text.
			string[] rankStr = (_rankActive.ranking_2.Split (new char[1]{ ';' }));
			SecondRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt ("RankActiveDialog", "rank", rankStr [0], rankStr [1]);
			SetItemGrid (_rankActive.item_2, SecondGrid);

			rankStr = (_rankActive.ranking_3.Split (new char[1]{ ';' }));
			ThirdRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt ("RankActiveDialog", "rank", rankStr [0], rankStr [1]);
			SetItemGrid (_rankActive.item_3, ThirdGrid);
		}

		private void SetItemGrid (string item, GameObject grid)
		{
			DisplayUtils.DestoryAllChildren(grid.transform);

			// Entries are ';'-separated and empty ones (such as after a trailing ';') are skipped.
			// "1001_3" gives item 1001 with count 3, while "2005_7_1" has more than two fields, so
			// it gives level 7 and count 1.
			string[] str = item.Split (new char[1]{ ';' });
			foreach (string i in str) {
				if (string.IsNullOrEmpty (i)) {
					continue;	
				}
				string[] temp = i.Split (new char[1]{ '_' });
				PackageInfoVO PIitem = new PackageInfoVO ();
				PIitem.itemId = int.Parse (temp [0]);
				PIitem.num = 1;
				if (temp.Length > 2) {
					PIitem.level = int.Parse (temp [1]);
				} else {
					PIitem.num = int.Parse (temp [1]);
				}

				GameObject iconObj = DisplayUtils.CreateUiToParent ("GUI/Activity/RebateActivity/ItemIcon", grid.transform);
				iconObj.GetComponent<ItemIconView> ().Init (PIitem, (PackageInfoVO clickInfo,object obj) => { 
					// Shows tips for the captured PIitem and ignores the arguments passed to the
					// callback.
					DialogSystem.Instance.ShowItemTipsDialog (PIitem, null, PropsController.PropsButton.NullBtn);
				});	
			}
		}

		private void SetCountDownTime ()
		{
			lastTime = endTime - TimeManager.NowServer;
			// Example: 93,780 seconds left gives 1 day, 2 hours, 3 minutes.
			TimeSpan ts = new TimeSpan (0, 0, 0, lastTime);
			LastTimeText.text = string.Format (Singleton<LanguageSystem>.Instance.getReplaceTxt ("RankActiveDialog", "LastTimeText", ts.Days, ts.Hours, ts.Minutes));
		}

		protected void Update ()
		{
			// Redraws only after the remaining time has dropped 60 seconds below the last drawn
			// value, so the text changes about once a minute instead of every frame.
			if (endTime - TimeManager.NowServer < lastTime - 60) {
				SetCountDownTime ();
			}
		}

		#region 生命周期函数

		protected override void Awake ()
		{
			CachedTransform.FindChild ("RuleText").GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "rule");
			CachedTransform.FindChild ("TipsText").GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "tips");

			CachedTransform.FindChild ("Text").GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("RankActiveDialog", "closeTips");

			// The button image comes from a path built by ResourceManager rather than a fixed
			// path.
			string path = ResourceManager.GetPath (false, true, "Activity/zi_chakanbangdan");
			transform.Find ("FirstBG/ViewRankBtn/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
		}
		#endregion
	}
}

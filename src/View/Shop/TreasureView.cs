/*
 * Shop tab for treasure-chest draws, paid with gold or diamonds. Init fetches the draw counts,
 * prices and free-draw cooldown from the server, at most once per 60 seconds of server time. It
 * then fills the labels and wires the buttons. Update counts the cooldown down against server
 * time. When the cooldown reaches zero, the single diamond draw shows as free. Every draw response
 * applies any package change to PackageModel and shows the awarded items.
 */
using UnityEngine;
using System;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.NewHand;

namespace Galletor.Hunter.View.Shop{
	public class TreasureView :SubNormalShopPanel {
		public Text LeftOneText;
		public Text LeftTenText;
		public Text LeftLastText;
		public Button LeftOneBtn;
		public Button LeftTenBtn;
		public Text RightOneText;
		public Text RightTenText;
		public Text RightLastText;
		public Button RightOneBtn;
		public Button RightTenBtn;
		public Image DiamondIcon;

		/// <summary>
		/// Gold draws left, as sent by the server and reduced locally after each successful draw.
		/// </summary>
		private int _goldRemianNum;
		/// <summary>
		/// Seconds until the free diamond draw. A value below 1 means the free draw is available.
		/// </summary>
		private int _cdTime;
		private int _goldPrice;
		private int _diamondPrice;
		private int _diamondsPrice;
		/// <summary>
		/// Server time at which _cdTime was last adjusted. Update measures elapsed time from this
		/// point.
		/// </summary>
		private long _serverTime;
		private int _dataTime = 0;
	

		public override void Init ()
		{
			// Skips the request while cached data is under 60 seconds old. A first call always
			// fetches, because _dataTime starts at 0.
			if (_dataTime != 0 && Framework.GameTime.TimeManager.NowServer - _dataTime < 60)
				return;

			HTTP.JsonAct ("?act=Chest.main", null, (Action<GameResponse>)(ret => {
				
				_dataTime = Framework.GameTime.TimeManager.NowServer;

				_goldRemianNum = (int)ret.data["remainNum"];
				_cdTime = (int)ret.data["cd_time"];
				_goldPrice = (int)ret.data["gold"];
				_diamondPrice = (int)ret.data["diamond"];
				_diamondsPrice = (int)ret.data["diamonds"];

				Setprice ();
				SetCountDownText ();
				LeftLastText.text =
						LanguageSystem.Instance.getReplaceTxt ("shop", "last time", new object[] {_goldRemianNum});


				SetBtnClick ();
		}), true);
		}	

		private void Setprice()
		{
			LeftOneText.text = _goldPrice.ToString ();
			// The ten-draw gold price is simply ten singles, for example 100 becomes 1000. The
			// ten-draw diamond price comes separately from the server.
			LeftTenText.text = (_goldPrice * 10).ToString ();
			DiamondIcon.gameObject.SetActive (true);
			RightOneText.text = _diamondPrice.ToString ();
			RightTenText.text = _diamondsPrice.ToString ();
		}

		private void SetCountDownText()
		{
			// The cooldown is shown as hours, minutes and seconds. For example, 3725 shows as
			// 01:02:05.
			TimeSpan timeSpan = new TimeSpan (0, 0, _cdTime);
			// Re-stamping here lets the next Update subtract only the time passed since this
			// redraw.
			_serverTime = Framework.GameTime.TimeManager.NowServer;
			RightLastText.text =string.Format ("{0}:{1}:{2}",timeSpan.Hours.ToString("D2"), timeSpan.Minutes.ToString("D2"), timeSpan.Seconds.ToString("D2"))
				+LanguageSystem.Instance.getText ("shop", "free");
			// The free state overrides the price that Setprice wrote.
			if (_cdTime < 1) {
				DiamondIcon.gameObject.SetActive (false);
				RightOneText.text = LanguageSystem.Instance.getText ("shop", "free draw");
			}
		}

		private void SetBtnClick()
		{
			// Init can run again after the 60-second window, so old listeners are removed before
			// new ones are added.
			LeftOneBtn.onClick.RemoveAllListeners ();
			LeftOneBtn.onClick.AddListener (()=>{ goldBtnClick (1);});

			LeftTenBtn.onClick.RemoveAllListeners ();
			LeftTenBtn.onClick.AddListener (()=>{ goldBtnClick (10);});

			RightOneBtn.onClick.RemoveAllListeners ();
			RightOneBtn.onClick.AddListener (DiamondOneClick);

			RightTenBtn.onClick.RemoveAllListeners ();
			RightTenBtn.onClick.AddListener (DiamondTenClick);

		}

		private void goldBtnClick(int time)
		{
			// The remaining count is checked locally, so a ten-draw with fewer than ten left never
			// reaches the server.
			if (_goldRemianNum < time) {
				DialogSystem.Instance.ShowConfirmDialog (LanguageSystem.Instance.getText ("shop", "time not enough"),null,null);
				return;
			}
			WWWForm form = new WWWForm ();
			form.AddField ("count", time);
			HTTP.JsonAct ("?act=Chest.goldDraw", form, (ret)=>{
				_goldRemianNum -= time;
				LeftLastText.text =
						LanguageSystem.Instance.getReplaceTxt ("shop", "last time", new object[] {_goldRemianNum});

				if (ret.data["packageChange"] != null) {
					PackageChangeVO changed = ret.data["packageChange"].GetType<PackageChangeVO> ();
					PackageModel.Instance.ModifyPackage (changed);
				}
				PackageInfoVO[] awards = ret.data ["award"] ["items"].GetType<PackageInfoVO[]> ();
				DialogSystem.Instance.ShowChestAward (awards);
			},true);
		}

		private void DiamondOneClick()
		{
			WWWForm form = new WWWForm ();
			if (_cdTime < 1) {
				// 0 asks for the free draw and 1 for a paid draw, based on the local cooldown.
				form.AddField ("isDiamond", 0);
			} else {
				form.AddField ("isDiamond", 1);
			}
			HTTP.JsonAct ("?act=Chest.diamondDrawOne",form,ret => {
				if (ret.data["packageChange"] != null) {
					PackageChangeVO changed = ret.data["packageChange"].GetType<PackageChangeVO>();
					PackageModel.Instance.ModifyPackage(changed);
				}
				PackageInfoVO[] awards = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
				DialogSystem.Instance.ShowChestAward(awards);
				// After the free draw, the server's new cooldown restarts the countdown. Setprice
				// restores the diamond icon and price, and Update redraws the timer from the next
				// second.
				if (_cdTime < 1) {
					_cdTime = (int)ret.data["cd_time"];
					_serverTime = Framework.GameTime.TimeManager.NowServer;
					Setprice ();
				}

				// During tutorial step 24, this draw advances the tutorial to step 25.
				if (UserModel.Instance.NewHand == 24) {
					NewHandsController.Instance.View.Invoke ("Step25", 0);
					NewHandsController.Instance.DestoryPoint ();
				}
			},true);
		}

		private void DiamondTenClick()
		{
			HTTP.JsonAct ("?act=Chest.diamondDrawTen", null, ret => {
				if (ret.data["packageChange"] != null) {
					PackageChangeVO changed = ret.data["packageChange"].GetType<PackageChangeVO>();
					PackageModel.Instance.ModifyPackage(changed);
				}
				PackageInfoVO[] awards = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
				DialogSystem.Instance.ShowChestAward(awards);
			},true);
		}


		void Update()
		{
			// Nothing ticks while the free draw is available.
			if (_cdTime < 1) {return;}
			// Time is subtracted only once at least one second has passed. Because
			// SetCountDownText re-stamps _serverTime, each second is counted once. For example,
			// with cd 10 stamped at 1000 and now 1002, cd becomes 8 and the stamp becomes 1002.
			if (Framework.GameTime.TimeManager.NowServer - _serverTime > 0) {
				_cdTime = _cdTime - (int)(Framework.GameTime.TimeManager.NowServer - _serverTime);
				SetCountDownText ();
			}
		}
	}
}

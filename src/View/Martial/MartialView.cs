/*
 * Scene view of the martial screen. While shown it subscribes updateUserInfo to
 * UserModel.userVOChanged, forwarding each change to MartialController.UserVoRefresh; hiding
 * unsubscribes and destroys any active effect. Update ticks MartialController's timer with
 * Time.time each frame, and Awake sets the localized points label and the tab and button sprites.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.Martial;
using UnityEngine.UI;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using DG.Tweening;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using System;
using Galletor.Hunter.Controller.Forge;

namespace Galletor.Hunter.View.Martial
{
	[RequirePrefab("GUI/Martial/MartialView")]
	public class MartialView:SceneBase
	{
		public Button martialBtn;
		public Button RegulatingBtn;
		public Button UnderstandBtn;

		float t = 0;
		private System.Action DelayCall;

		protected override void OnShow ()
		{
			base.OnShow ();
			// Added here and removed in OnHide, so the handler runs only while visible and
			// show/hide cycles don't stack duplicate handlers.
			Singleton<UserModel>.Instance.userVOChanged += updateUserInfo;
		}


		protected override void OnHide ()
		{
			base.OnHide ();
			Singleton<UserModel>.Instance.userVOChanged -= updateUserInfo;
			// Destroys the level-up effect so it doesn't remain once the screen is hidden.
			MartialController.Instance.DestoryEffect();
		}

		public void updateUserInfo ()
		{
			MartialController.Instance.UserVoRefresh();
		}

		void Update ()
		{
			// Skips frames until MartialController has created its timer.
			if (MartialController.Instance._Timer == null)
				return;
			float dt = Time.time;
			MartialController.Instance._Timer.exec (dt);
		}

		protected override void Awake ()
		{
			base.Awake ();	
			// The label text comes from LanguageSystem under the martial section, not from the
			// prefab.
			CachedTransform.FindChild ("bottom/MartialDetail/LastPointText/LastPointCH").GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("martial", "lastPoint");

			string path;
			path = ResourceManager.GetPath (false, true, "Martial/zi-xianji-2");
			CachedTransform.Find ("TopBtns/GodBodyBtn/name").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
			path = ResourceManager.GetPath (false, true, "Martial/zi-shengjijineng");
			CachedTransform.Find ("bottom/MartialDetail/martialState/martialUpBtn/name").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
			path = ResourceManager.GetPath (false, true, "Martial/zi-chongmai");
			CachedTransform.Find ("bottom/RegulatingDetail/BottomInfo/martialUpBtn/name").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
			path = ResourceManager.GetPath (false, true, "Martial/zi-wuxue");
			CachedTransform.Find ("TopBtns/martialBtn/name").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
			path = ResourceManager.GetPath (false, true, "Martial/zi-shenmai");
			CachedTransform.Find ("TopBtns/RegulatingBtn/name").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
		}		
	}
}

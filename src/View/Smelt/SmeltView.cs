/*
 * Main smelting scene. While the scene is shown, SmeltController rebuilds its bag list whenever
 * the package data changes. Awake sets the localized label in the top line.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Smelt
{
	[Galletor.Hunter.Framework.RequirePrefab ("GUI/Smelt/SmeltView")]
	public class SmeltView : SceneBase
	{
		public Text SmeltNumText;
		public Button ChangeViewButton;
		public GameObject SmeltMartialPanel;
        public Button FillButton;
		public Button SmeltButton;
		public GameObject SmeltResult;
		
		protected override void OnShow()
		{
			base.OnShow();
			// This subscription is paired with the removal in OnHide. Each showing therefore adds
			// exactly one handler, and a hidden scene stops reacting to package changes.
			PackageModel.Instance.PackageDataChanged += SmeltController.Instance.GetBagList;
		}

        protected override void OnHide()
        {
            base.OnHide();
			PackageModel.Instance.PackageDataChanged -= SmeltController.Instance.GetBagList;
        }

		protected override void Awake()
		{
			base.Awake ();
			transform.FindChild ("TopLine/SmeltNum").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("smelt", "current");
		}

	}
}

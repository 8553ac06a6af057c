/*
 * End-of-run result dialog: Awake fills the title and tips from localized text, and Init writes
 * the localized map name and adds two reward icons, experience and gold, each with its amount
 * shown as x followed by the number.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
		[RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyEndDialog")]
		public class SenceCopyEndDlg : DialogBase
		{
				public Text NameText;
				public GameObject GridGO;

				/// <summary>
				/// Each call adds two new icons under GridGO without clearing it, so calling Init
				/// twice shows four.
				/// </summary>
				public void Init (string mapName, int exp, int gold)
				{
						NameText.text = LanguageSystem.Instance.getReplaceTxt ("SenceCopyEndDlg", "NameText", new System.Object[] { mapName });

						// Both icons reuse one item prefab, swapping its Image sprite and NumText;
						// e.g. exp 150 reads x150.
						GameObject item1 = DisplayUtils.CreateUiToParent ("GUI/Activity/RebateActivity/ItemIcon", GridGO.transform);
						item1.transform.FindChild ("Image").GetComponent<Image> ().overrideSprite = UnityEngine.Resources.Load<Sprite> ("icon/common/icon_EXP_88x88");
						item1.transform.FindChild ("NumText").GetComponent<Text> ().text = string.Format ("x{0}", exp);

						GameObject item2 = DisplayUtils.CreateUiToParent ("GUI/Activity/RebateActivity/ItemIcon", GridGO.transform);
						item2.transform.FindChild ("Image").GetComponent<Image> ().overrideSprite = UnityEngine.Resources.Load<Sprite> ("icon/common/icon_gold_88x88");
						item2.transform.FindChild ("NumText").GetComponent<Text> ().text = string.Format ("x{0}", gold);
				}

				protected override void Awake ()
				{
						// base.Awake runs first, then the localized labels are set.
						base.Awake ();
						transform.FindChild ("TopName/name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyEndDlg", "Title");
						transform.FindChild ("TipsText").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("SenceCopyEndDlg", "Tips");
				}
		}
}

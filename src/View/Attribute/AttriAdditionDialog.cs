/*
 * Fills the attribute-bonus detail dialog, which shows two level rows for either the quality bonus
 * (type 1) or the forge bonus. Init stores the type first, because SetText and SetIcon branch on
 * it, and then fills the labels, the icon and the per-row progress counters. Every child lookup
 * goes by name ("Intro", "Award", "Num", "Quality", "Forge"), so the prefab's children must keep
 * those names.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;


/// <summary>
/// 属性加成详细界面
/// </summary>
using Galletor.Hunter.Framework.Util;

namespace Galletor.Hunter.View.Attribute
{
	[RequirePrefab("GUI/Attribute/AttriAdditionDialog")]
	public class AttriAdditionDialog : DialogBase
	{
		public Text		TopNameText;
		public GameObject ItemIcon;
		public GameObject Lv1GO;
		public GameObject Lv2GO;

		/// <summary>
		/// Bonus kind set by Init. 1 selects quality and 2 selects forge; SetText treats any value
		/// other than 1 as forge.
		/// </summary>
		private int _type;
		/// <summary>
		/// Call this after the prefab's serialized fields are assigned. The two levels are summed
		/// for the first row and used alone for the second.
		/// </summary>
		public void Init(int type, int level1, int level2)
		{
			_type = type;
			SetText();
			SetIcon(level1, level2);
			SetLevelText(level1, level2);
		}

		/// <summary>
		/// Picks the title and the intro texts by type from the "attribute" language table.
		/// </summary>
		private void SetText()
		{
            if(_type == 1)
            {                
                TopNameText.text = LanguageSystem.Instance.getText("attribute","attri quality");
		        Lv1GO.transform.FindChild("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute","quality1");
                Lv2GO.transform.FindChild("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute","quality2");
            }
            else
            {                
                TopNameText.text = LanguageSystem.Instance.getText("attribute","attri forge");
                Lv1GO.transform.FindChild("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute","forge1");
                Lv2GO.transform.FindChild("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute","forge2");
            }
            // The award labels use the quality keys whatever the type.
            Lv1GO.transform.FindChild("Award").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "quality award1");
            Lv2GO.transform.FindChild("Award").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "quality award2");
		}

		/// <summary>
		/// Only types 1 and 2 touch the icon; any other type leaves it unchanged.
		/// </summary>
		private void SetIcon(int lv1,int lv2)
		{
            if (_type == 1)
            {
                // If the sum is below 10, the icon gets the grey material. For example, levels 3
                // and 4 sum to 7, so it is greyed.
                if (lv1 + lv2 < 10)
                {
                    ItemIcon.transform.FindChild("Quality").gameObject.SetActive(true);
                    Material mat = Resources.Load<Material>("Materials/Grey Material");
                    ItemIcon.transform.FindChild("Quality").GetComponent<Image>().material = mat;
                }
                else
                {
                    ItemIcon.transform.FindChild("Quality").gameObject.SetActive(true);
                    // Setting the material to null restores the Image's default rendering.
                    ItemIcon.transform.FindChild("Quality").GetComponent<Image>().material = null;
                }
            }
            else if (_type == 2)
            {
                if (lv1 + lv2 < 10)
                {
                    ItemIcon.transform.FindChild("Forge").gameObject.SetActive(true);
                    Material mat = Resources.Load<Material>("Materials/Grey Material");
                    ItemIcon.transform.FindChild("Forge").GetComponent<Image>().material = mat;
                }
                else
                {
                    ItemIcon.transform.FindChild("Forge").gameObject.SetActive(true);
                    ItemIcon.transform.FindChild("Forge").GetComponent<Image>().material = null;
                }
            }
		}

		/// <summary>
		/// Each row shows a count out of 10 and turns its count and award text to the alternate
		/// colours while below 10.
		/// </summary>
		private void SetLevelText(int lv1,int lv2)
		{
            // The first row counts both levels together, so 3 and 4 display "(7/10)".
            Lv1GO.transform.FindChild("Num").GetComponent<Text>().text = string.Format("({0}/10)", lv1 + lv2);
            if (lv1 + lv2 < 10)
            {
                Lv1GO.transform.FindChild("Num").GetComponent<Text>().color = new Color(0.9f, 0.08f, 0.00f);
                Lv1GO.transform.FindChild("Award").GetComponent<Text>().color = Color.grey;     
            }
                
            // The second row counts only level2, so 3 and 4 display "(4/10)".
            Lv2GO.transform.FindChild("Num").GetComponent<Text>().text = string.Format("({0}/10)", lv2);
            if (lv2 < 10)
            {
                Lv2GO.transform.FindChild("Num").GetComponent<Text>().color = new Color(0.9f, 0.08f, 0.00f);
                Lv2GO.transform.FindChild("Award").GetComponent<Text>().color = Color.grey; 
            }            
		}

		
	}

	
}

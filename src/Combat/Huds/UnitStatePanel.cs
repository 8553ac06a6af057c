/*
 * Fills a portrait panel for the selected Unit with its name, level, legion, portrait, VIP digits
 * and HP and MP bars. Awake looks up each child by a fixed name. Update then rewrites every field
 * every frame while Unit is set, and stops updating when Unit is null.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller;

namespace Galletor.Hunter.Combat.Huds
{
	public class UnitStatePanel : MonoBehaviour
	{
		public Unit Unit;

		UnitStateBar mHpBar;
		UnitStateBar mMpBar;
		Text mNameLabel;
		Text mLevelLabel;
		Text mLegionLabel;
		Image mPortraitImage;
		Image mVipMark;
		ImgStrView mNumISV;

		protected void Awake()
		{
			mHpBar = transform.Find("UnitStateBar - Hp").GetComponent<UnitStateBar>();
			mMpBar = transform.Find("UnitStateBar - Mp").GetComponent<UnitStateBar>();

			mNameLabel = transform.Find("Text - Name").GetComponent<Text>();
			mNameLabel.text = string.Empty;
			mLevelLabel = transform.Find("Text - Level").GetComponent<Text>();
			mLevelLabel.text = string.Empty;
			mLegionLabel = transform.Find("Text - Legion").GetComponent<Text>();
			mLegionLabel.text = string.Empty;
			mPortraitImage = transform.Find("Image - Portrait").GetComponent<Image>();
			mVipMark = transform.Find("Image - Vip").GetComponent<Image>();
			mNumISV = mVipMark.GetComponentInChildren<ImgStrView>();
		}

		protected void Update()
		{
			if (Unit == null) return;
			var properties = Unit.Properties;
			mLevelLabel.text = string.Format("Lv{0}", properties.Level);
			// Monster and player styling are applied independently. The level text and both bars
			// are refreshed for any unit.
			if (properties.IsMonster)
			{	
				// The colour is indexed by type2. Index 0 means no colour, so a monster with type2
				// 2 gets a "#3F90FF" legion tag in front of its name.
				string[] strs = new string[]{ string.Empty, "#ffffff", "#3F90FF", "#ff7800"};
				mVipMark.gameObject.SetActive(false);
				mPortraitImage.overrideSprite = Resources.Load("icon/head/74X74/" + properties.Icon, typeof(Sprite)) as Sprite;
				mNameLabel.text = string.IsNullOrEmpty(properties.LegionName) ? string.Empty 
					: string.Format("<color={0}>[{1}]</color>" ,strs[properties.type2], properties.LegionName);
				mNameLabel.text += properties.Name;
			}
			if (properties.IsPlayer)
			{
				mNameLabel.text = properties.Name;
				mNumISV.SetValue(properties.VipLevel.ToString(), ImgStrView.PivotType.Left);
				string iconPath = string.Empty;
				switch(properties.Sex)
				{
				case Sex.Male: iconPath = "icon/man_74"; break;
				case Sex.Female: iconPath = "icon/woman_74"; break;
				case Sex.Barbarian: iconPath = "icon/barbarian_74"; break;
				default: iconPath = "icon/man_74"; break;
				}
				mPortraitImage.overrideSprite = Resources.Load(iconPath, typeof(Sprite)) as Sprite;
				mLegionLabel.text = string.IsNullOrEmpty(properties.LegionName) ? string.Empty 
					: string.Format("[{0}]", properties.LegionName);
			}			
			mHpBar.SetValue(properties.Hp, properties.MaxHp);
			// Mana is shown through UnitStateBar.SetValue, so it gets the HP bar's percentage text
			// and hide-at-zero behaviour rather than SetMpValue's.
			mMpBar.SetValue(properties.Mp, properties.MaxMp);			
		}
	}
}

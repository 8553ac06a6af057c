/*
 * One selectable slot in the smelt panel. An empty slot opens the bag weapon list built from
 * SmeltController's candidates, and the picked item comes back through SetItem. A filled slot is
 * emptied on click and its item is handed back to the controller. The "Image" child is a plus
 * marker that pulses on empty slots while candidates remain. DoTweenOn keeps that pulse to a
 * single running loop.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Model.Package;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Smelt
{
	public class SmeltItemDetail : MonoBehaviour
	{
		public Image ItemImage;
		public Text LevelText;
		public Text PlusText;
		public Image Diamond;

		/// <summary>
		/// The item currently in this slot, or null when the slot is empty.
		/// </summary>
		private PackageInfoVO Choose=null;
		/// <summary>
		/// True while the plus pulse loop is running. Clearing it ends the loop at its next step.
		/// </summary>
		private bool DoTweenOn = false;

		public void SetButton()
		{
			transform.GetComponent<Button>().onClick.RemoveAllListeners();
			transform.GetComponent<Button>().onClick.AddListener(CLickButton);
			ShowItem ();
		}

		private void CLickButton()
		{
			if (Choose == null) {
				DialogSystem.Instance.ShowBagWeaponList(SmeltController.Instance.getChooseList(),SetItem);
			} else {
				SmeltController.Instance.RemoveFromChooseList(Choose);
				Choose = null;
				DestoryItem ();
				ShowItem ();
			}
		}

		private void ShowItem()
		{
			// The plus pulses only when there are candidates to choose and this slot is still
			// empty.
			if (SmeltController.Instance.getChooseList().Count > 0 && Choose == null) {
				ToShowPlus(true);
			} else {
				ToShowPlus(false);
			}
		}

		public void ToShowPlus(bool toshow)
		{
			if (toshow) {
				GetComponent<Button>().interactable = true;
				// This guard stops repeated calls from starting a second fade loop on the same
				// image.
				if (DoTweenOn) {return;}
				DoTweenOn = true;
				transform.FindChild ("Image").gameObject.SetActive (true);
				HidePlus ();
			} else {
				// The slot stays clickable while candidates exist, even when it is filled, so the
				// item can be removed.
				if(SmeltController.Instance.getChooseList().Count <= 0)
				{GetComponent<Button>().interactable = false;}
				DoTweenOn =false;
				// Kills the running fade and snaps alpha back to 1. The image stays visible only
				// if the slot holds an item.
				transform.FindChild ("Image").GetComponent<Image>().DOKill ();
				transform.FindChild ("Image").GetComponent<Image>().DOFade(1.0f, 0);
				if (Choose==null)
					transform.FindChild ("Image").gameObject.SetActive (false);
			}

		}

		private void ShowPlus()
		{
			// ShowPlus and HidePlus call each other on completion, giving one-second fades from 1
			// to 0 and back. The loop ends once DoTweenOn is false.
			if(DoTweenOn)
				transform.FindChild ("Image").GetComponent<Image>().DOFade(1.0f,1.0f).OnComplete(HidePlus);
			else
				transform.FindChild ("Image").GetComponent<Image>().DOFade(1.0f,0);
		}

		private void HidePlus()
		{
			if(DoTweenOn)
				transform.FindChild ("Image").GetComponent<Image>().DOFade(0,1.0f).OnComplete(ShowPlus);
			else
				transform.FindChild ("Image").GetComponent<Image>().DOFade(1.0f,0);
		}

		public void SetItem( PackageInfoVO item )
		{
			// An icon of "0" falls back to the item_1 sprite.
			if (item.ItemVO.icon == "0") {
				ItemImage.overrideSprite = Resources.Load ("icon/item_1", typeof(Sprite)) as Sprite;
			} else {
				ItemImage.overrideSprite = Resources.Load ("icon/" + item.ItemVO.icon, typeof(Sprite)) as Sprite;
			}
			ItemImage.gameObject.SetActive (true);
			LevelText.gameObject.SetActive (true);
			LevelText.text = string.Format ("Lv.{0}", item.ItemVO.level);
			// The level shows red when it is above the player's level, and green otherwise.
			if (item.ItemVO.level > UserModel.Instance.Level) {
				LevelText.color = new Color (0.9f, 0.08f, 0.0f);
			} else {
				LevelText.color  = new Color (0.34f, 0.95f, 0.04f);
			}
			Diamond.gameObject.SetActive(false);
			PlusText.gameObject.SetActive (false);
			// An enhancement of 1 to 9 shows as "+n", 10 or more shows the diamond badge, and 0
			// shows neither.
			if (item.level < 10 && item.level>0) {
				PlusText.gameObject.SetActive (true);
				PlusText.text = string.Format ("+{0}", item.level);
			} else if(item.level >= 10){
				Diamond.gameObject.SetActive (true);
			
			}
			UIUVEffectItem effect = transform.GetComponent<UIUVEffectItem> ();
			switch (item.ItemVO.quality) {
			case 0:
				if(effect!=null)
				effect.DestoryEffect ();
				transform.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/0", typeof(Sprite)) as Sprite;
				break;
			case ItemQuality.Normal:
				if(effect!=null)
				effect.DestoryEffect ();
				transform.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Green", typeof(Sprite)) as Sprite;
				break;
			case ItemQuality.Good:
				if(effect!=null)
				effect.DestoryEffect ();
				transform.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Blue", typeof(Sprite)) as Sprite;
				break;
			// The Rare and Legend cases call the UV effect without a null check, so the slot must
			// carry a UIUVEffectItem.
			case ItemQuality.Rare:
				transform.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Purple", typeof(Sprite)) as Sprite;
				effect.SetConfig (Resources.Load<Texture2D> ("VFX/Textures/zsfix"), 4, 4, new Vector3 (1.2f, 1.2f, 1.2f),16,16,true,false);
				break;
			case ItemQuality.Legend:
				transform.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Yellow", typeof(Sprite)) as Sprite;
				effect.SetConfig (Resources.Load<Texture2D> ("VFX/Textures/csfix"), 4, 4, new Vector3 (1.2f, 1.2f, 1.2f),16,16,true,false);
				break;
			}
			// The previous occupant, or null when the slot was empty, is passed along with the new
			// item before Choose is overwritten.
			SmeltController.Instance.AddItemToList(item,Choose);
			Choose = item;
			ToShowPlus (false);
		}

		public bool hasItem()
		{
			return Choose != null;
		}

		/// <summary>
		/// Returns the slot to its empty look and shows the plus again if candidates remain. This
		/// does not touch the controller's chosen list.
		/// </summary>
		public void DestoryItem()
		{
			ItemImage.overrideSprite = Resources.Load ("icon/plus", typeof(Sprite)) as Sprite;
			transform.GetComponent<UIUVEffectItem> ().DestoryEffect ();
			transform.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/0", typeof(Sprite)) as Sprite;
			LevelText.gameObject.SetActive (false);
			PlusText.gameObject.SetActive (false);
			Diamond.gameObject.SetActive (false);
			Choose = null;
			ShowItem();
		}

	}
}

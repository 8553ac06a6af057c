/*
 * Draws one item slot: an icon sprite, a quality frame on the Effect image and count or level
 * text, or else an empty "add" state with a pulsing marker. Init stores the item, resets the slot
 * to filled mode, fills in the visuals and rebinds the button on Effect so it reports the stored
 * item and extra data. InitAddIcon switches to empty mode and starts a fade loop on _NewIcon.
 * ShowIconFunc and HideIconFunc drive that loop by calling each other for as long as isShow stays
 * true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using DG.Tweening;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;

namespace Galletor.Hunter.View.Activity
{
	public class ItemIconView : MonoBehaviour
	{
		public Image Icon;
		public Text NumText;
		public Text LvText;
		public Image DiamondImg;
		public Image _NewIcon;
		public UIUVEffectItem Effect;
		/// <summary>
		/// SetItemInfo indexes this with the item's quality, so qualities 0 to 4 map to white
		/// through orange (red and yellow mixed half and half). Any other value throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static Color[] QualityColor = new Color[5] {
			Color.white,
			Color.green,
			Color.blue,
			Color.magenta,
			Color.Lerp (Color.red, Color.yellow, 0.5f)
		};

		private PackageInfoVO _info;
		/// <summary>
		/// True while the marker's fade loop should keep running; ShowNewNIcon checks it so a
		/// second loop is never started on top of the first.
		/// </summary>
		private bool isShow = false;
		/// <summary>
		/// The click lambdas read this when the click happens, so calling SetExtraData before or
		/// after Init both change what the callback receives.
		/// </summary>
		private object _extraData;

		/// <summary>
		/// SetMode(false) runs first because it hides LvText and DiamondImg and clears the frame;
		/// SetItemInfo only turns on what the current item needs, so without the reset a reused
		/// slot would keep badges from its previous item.
		/// </summary>
		public void Init (PackageInfoVO info, Action<PackageInfoVO, object> click = null)
		{
			_info = info;
			SetMode (false);
			HideNewNIcon ();
			SetItemInfo ();

			// Clearing first stops repeated Init calls from stacking callbacks; with a null click
			// the button does nothing.
			Effect.GetComponent<Button> ().onClick.RemoveAllListeners ();
			Effect.GetComponent<Button> ().onClick.AddListener (() => {
				if (click != null) {
					click (_info, _extraData);
				}
			});
		}

		public void InitAddIcon (Action<object> click)
		{
			SetMode (true);
			// If a loop is already running, RestartNIcon kills its tweens and starts it again;
			// otherwise ShowNewNIcon starts a fresh one.
			RestartNIcon ();
			ShowNewNIcon ();
			Effect.GetComponent<Button> ().onClick.RemoveAllListeners ();
			Effect.GetComponent<Button> ().onClick.AddListener (() => click (_extraData));
		}

		/// <summary>
		/// Shows the empty layout, then hides the marker that SetMode(true) just turned on, which
		/// leaves the slot blank.
		/// </summary>
		public void SetNoneIcon ()
		{
			SetMode (true);
			if (_NewIcon != null) {
				_NewIcon.gameObject.SetActive (false);
			}
		}

		public void SetExtraData (object extaData)
		{
			_extraData = extaData;
		}

		private void SetItemInfo ()
		{
			if (Icon != null) {
				// An icon of "0" falls back to the item_1 sprite.
				if (_info.ItemVO.icon == "0") {
					Icon.overrideSprite = Resources.Load ("icon/item_1", typeof(Sprite)) as Sprite;
				} else {
					Icon.overrideSprite = Resources.Load ("icon/" + _info.ItemVO.icon, typeof(Sprite)) as Sprite;
				}
				Icon.SetNativeSize ();
			}

			if (Effect != null) {
				// The frame is reset to icon/0 and any running effect is removed before quality
				// picks a new frame. Rare and Legend also configure an animated texture effect,
				// and qualities with no case keep the icon/0 frame.
				Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
				if (Effect != null) {
					Effect.DestoryEffect();
				}
				switch (_info.ItemVO.quality) {
				case ItemQuality.Normal:
					Effect.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Green", typeof(Sprite)) as Sprite;
					break;
				case ItemQuality.Good:
					Effect.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Blue", typeof(Sprite)) as Sprite;
					break;
				case ItemQuality.Rare:
					Effect.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Purple", typeof(Sprite)) as Sprite;
					Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
					break;
				case ItemQuality.Legend:
					Effect.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/Yellow", typeof(Sprite)) as Sprite;
					Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
					break;
				default:
					break;
				}
			}

			// Without LvText, NumText shows the item level in its quality colour.
			if (NumText != null && LvText == null) {
				NumText.color = QualityColor [_info.ItemVO.quality];
				NumText.text = string.Format ("LV.{0}", _info.ItemVO.level);
			}

			if (NumText != null && LvText != null) {
				// Red when the item's level is above the player's level, green otherwise.
				NumText.color = _info.ItemVO.level > Singleton<UserModel>.Instance.Level ? new Color (0.9f, 0.08f, 0) : new Color (0.34f, 0.95f, 0.04f);

				// Stacks show a count; a single piece of equipment shows its level plus an
				// enhancement badge. For example, enhancement 3 shows "+3" on LvText, while 10 or
				// more shows DiamondImg instead. Any other single item hides NumText.
				if (_info.num > 1) {
					NumText.text = string.Format ("×{0}", _info.num);
				} else if (_info.ItemVO.type == (int)ItemType.Equipment) {
					NumText.text = string.Format ("LV.{0}", _info.ItemVO.level);
					if (_info.level>0) {
						if (_info.level < 10) {
							LvText.gameObject.SetActive (true);
							LvText.text = string.Format ("+{0}", _info.level);
						} else {
							DiamondImg.gameObject.SetActive (true);
						}
					}
				}else{
					NumText.gameObject.SetActive(false);
				}
			}
		}

		private void ShowNewNIcon ()
		{
			if (_NewIcon == null || isShow) {
				return;
			}
			isShow = true;
			_NewIcon.gameObject.SetActive (true);
			// The loop opens with a one-second fade-out.
			HideIconFunc ();
		}

		private void HideNewNIcon ()
		{
			if (_NewIcon == null) {
				return;
			}
			// The running tween is not killed here; its next step sees isShow false and snaps
			// alpha back to 1, which ends the loop.
			isShow = false;
			_NewIcon.gameObject.SetActive (false);
		}

		public void RestartNIcon ()
		{
			// Does nothing unless a loop is active.
			if (isShow && _NewIcon != null) {
				_NewIcon.DOKill ();
				isShow = false;
				ShowNewNIcon ();
			}
		}

		private void ShowIconFunc ()
		{
			// Fades in over one second and then hands off to HideIconFunc. Once isShow is false,
			// alpha is set to 1 instantly and no further step is queued.
			if (isShow) {
				_NewIcon.DOFade (1, 1).OnComplete (HideIconFunc);
			} else {
				_NewIcon.DOFade (1, 0);
			}
		}

		private void HideIconFunc ()
		{
			if (isShow) {
				_NewIcon.DOFade (0, 1).OnComplete (ShowIconFunc);
			} else {
				_NewIcon.DOFade (1, 0);
			}
		}

		/// <summary>
		/// isNone true hides the icon and number and shows the marker; false does the reverse.
		/// LvText and DiamondImg are always hidden, and the frame is always cleared.
		/// </summary>
		private void SetMode (bool isNone)
		{
			if (Icon != null) {
				Icon.gameObject.SetActive (!isNone);
			}
			if (NumText != null) {
				NumText.gameObject.SetActive (!isNone);
			}
			if (LvText != null) {
				LvText.gameObject.SetActive (false);
			}
			if (DiamondImg != null) {
				DiamondImg.gameObject.SetActive (false);
			}
			if (_NewIcon != null) {
				_NewIcon.gameObject.SetActive (isNone);
			}

			if (Effect != null) {
				Effect.GetComponent<Image> ().overrideSprite = Resources.Load ("icon/0", typeof(Sprite)) as Sprite;
				Effect.DestoryEffect ();
			}
		}
	}
}

/*
 * Drives a unit's overhead health bar and an optional mana bar from the unit's properties, and
 * styles its name label, bar sprite and title badge. Awake finds the child widgets and starts both
 * bars empty. After that, Update compares the current HP, MP and title with the last values it
 * showed and redraws only when one of them has changed. Assigning Unit restyles the bar at once.
 * Each bar has a front slider that jumps to the new ratio and an optional back slider that tweens
 * to the same ratio over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using DG.Tweening;

namespace Galletor.Hunter.Combat.Huds
{
	public class UnitStateBar : MonoBehaviour
	{
		Unit _unit;

		float mValue;
		float mMpValue;
		int mTitle;
		UnityEngine.UI.Text mNameText;
		Slider BackSlider;
		UnityEngine.UI.Text mValueText;
		Slider mSlider;
		Transform mFillArea;
		UnityEngine.UI.Image mTitleImage;

		Slider mMpSlider;
		Slider mMpBackSlider;
		Transform mMpFillArea;

		/// <summary>
		/// The front slider is set to current/max at once, and the optional back slider tweens to
		/// the same ratio over one second. For example, 30 of 120 HP sets the slider to 0.25 and
		/// the text to "25%". A max of zero empties everything and hides the fill, which avoids
		/// dividing by zero. At zero HP the fill is hidden only once the back tween finishes.
		/// </summary>
		public void SetValue(float current, float max)
		{
			if (max == 0)
			{
				mFillArea.gameObject.SetActive(false);
				mSlider.value = 0;

				if (mValueText != null)
				{
					mValueText.text = "0%";
				}
				if (BackSlider!=null)
				{
					BackSlider.value = 0;
				}
				

				return;
			}
			else
			{
				if (current == 0)
				{          
				    if (BackSlider!=null)
				    {
						BackSlider.DOValue(0,1f).OnComplete(()=>{
							if (mFillArea != null)
							{
								mFillArea.gameObject.SetActive(false);
							}
						});
				    }	
				}
				else
				{
					mFillArea.gameObject.SetActive(true);
				}

			}
			mSlider.value = current / max;

			if (BackSlider!=null)
			{
				BackSlider.DOValue(current/max,1f);
			}
			if (mValueText != null)
			{
				// The text is built from the slider value, so it shows the value after the
				// slider's 0 to 1 clamp.
				mValueText.text = string.Format("{0:f0}%", mSlider.value * 100);
			}
		}

		/// <summary>
		/// Follows the same front and back pattern as SetValue, but has no text. It does nothing
		/// when Awake found no mana bar.
		/// </summary>
		public void SetMpValue(float current, float max)
		{
			if (mMpSlider == null) return;
			if (max == 0)
			{
				mMpFillArea.gameObject.SetActive(false);
				mMpSlider.value = 0;
				if (mMpBackSlider != null)
				{
					mMpBackSlider.value = 0;
				}

				return;
			}
			else
			{
				// A negative MP is clamped to zero before the ratio is computed, so the bar never
				// gets a negative value.
				if (current <= 0)
				{
					current = 0;
					if(mMpBackSlider != null)
					{
						mMpBackSlider.DOValue(0,1f).OnComplete(()=>{
							if (mMpFillArea != null)
							{
								mMpFillArea.gameObject.SetActive(false);
							}
						});
				    }	
				}
				else
				{
					mMpFillArea.gameObject.SetActive(true);
				}

				mMpSlider.value = current / max;
				
				if (mMpBackSlider != null)
				{
					mMpBackSlider.DOValue(current/max,1f);
				}
			}
		}
			
		/// <summary>
		/// Restyles the bar by unit kind. Monsters, players and god heads are each checked
		/// separately, so a unit that matches more than one kind ends with the styling of the last
		/// branch it matches. The title badge is hidden first, and only SetTitle can show it again.
		/// </summary>
		void SetBarInfo(){
			if (mTitleImage != null)
			{
				mTitleImage.gameObject.SetActive(false);
			}

			if (Unit.Properties.IsMonster)
			{      
				var sprite = Resources.Load<Sprite>("Sprites/Combat/EnergyHPBar");
				BackSlider.GetComponent<UnityEngine.UI.Image>().overrideSprite = sprite;
				mFillArea.FindChild("Fill").GetComponent<UnityEngine.UI.Image>().overrideSprite = sprite;

				mNameText.gameObject.SetActive(true);
				// For a type2 of 3, the percentage text moves to the HpText child and the name is
				// drawn with a boss suffix. Other monsters get white text for type2 1 and blue
				// text otherwise.
				if (Unit.Properties.type2 == 3)
				{
					mValueText = transform.FindChild("HpText").GetComponent<UnityEngine.UI.Text>();
					mNameText.text = string.Format("<color=#E41401>LV{0} {1}【BOSS】</color>",Unit.Properties.Level, Unit.Properties.Name);
				}
				else if (mNameText != null)
				{
					string str = (Unit.Properties.type2 == 1) ? "#ffffff" : "#3F90FF";
					mNameText.text = string.Format("<color={1}>Lv{0} {2}</color>", Unit.Properties.Level, str, Unit.Properties.Name);
				}	
			}
			if (Unit.Properties.IsPlayer)
			{
				mNameText.gameObject.SetActive(true);
				Sprite sprite;
				// Camp 1 gets the PlayerHPBar sprite and a purple legion name. Every other camp
				// gets the EnergyHPBar sprite and an all-red label.
				if (Unit.Properties.Camp == 1)
				{
					mNameText.text = string.Format("<color=#E30BFD>{0}</color>\nLv{1} {2}",Unit.Properties.LegionName , Unit.Properties.Level, Unit.Properties.Name);
					sprite = Resources.Load<Sprite>("Sprites/Combat/PlayerHPBar");//绿
				}
				else
				{
					mNameText.text = string.Format("<color=#E41401>{0}\nLv{1} {2}</color>",Unit.Properties.LegionName , Unit.Properties.Level, Unit.Properties.Name);
					sprite = Resources.Load<Sprite>("Sprites/Combat/EnergyHPBar");//红
				}
				SetTitle ();
				BackSlider.GetComponent<UnityEngine.UI.Image>().overrideSprite = sprite;
				mFillArea.FindChild("Fill").GetComponent<UnityEngine.UI.Image>().overrideSprite = sprite; 
			}

			if (Unit.Properties.IsGodHead)
			{
				mNameText.gameObject.SetActive(true);
				Sprite sprite;
				if (Unit.Properties.Camp == 1)
				{
					mNameText.text = string.Format("<color=#E30BFD>{0}</color>" ,Unit.Properties.Name);
					sprite = Resources.Load<Sprite>("Sprites/Combat/PlayerHPBar");//绿
				}
				else
				{
					mNameText.text = string.Format("<color=#E41401>{0}</color>" ,Unit.Properties.Name);
					sprite = Resources.Load<Sprite>("Sprites/Combat/EnergyHPBar");//红
				}
				BackSlider.GetComponent<UnityEngine.UI.Image>().overrideSprite = sprite;
				mFillArea.FindChild("Fill").GetComponent<UnityEngine.UI.Image>().overrideSprite = sprite; 
			}
		}

		/// <summary>
		/// Empty and "0" both mean no title. The parsed id is stored in mTitle so that Update's
		/// comparison with the title string settles once the title has been shown.
		/// </summary>
		void SetTitle(){
			if (!string.IsNullOrEmpty(Unit.Properties.title)&&Unit.Properties.title!="0")
			{
				int title = int.Parse(Unit.Properties.title);
				this.mTitle = title;
				TitleVo titleById = Singleton<StaticHttpData>.Instance.getTitleById(title);
				mTitleImage.gameObject.SetActive(true);
				string titlePath = ResourceManager.GetPath(false,true,"Title/"+titleById.title);
				mTitleImage.sprite = Resources.Load<Sprite>(titlePath);
			}
		}


		/// <summary>
		/// Every child other than the root Slider and "Fill Area" is optional and is looked up by a
		/// fixed path. Both bars use a 0 to 1 range, so the setters can pass plain ratios. The
		/// closing calls start both bars empty with their fills hidden.
		/// </summary>
		protected void Awake()
		{ 
			mSlider = GetComponent<UnityEngine.UI.Slider>();
			mSlider.wholeNumbers = false;
			mSlider.maxValue = 1;
			mSlider.minValue = 0;

			mFillArea = transform.Find("Fill Area");

			if (transform.FindChild("BackArea/Back")!=null)
			{
					BackSlider = transform.FindChild("BackArea/Back").GetComponent<UnityEngine.UI.Slider>();
			}

			if (transform.FindChild("NameText") != null)
			{
				mNameText = transform.FindChild("NameText").GetComponent<UnityEngine.UI.Text>();
			}

			if (transform.FindChild("Title") != null)
			{
				mTitleImage = transform.FindChild("Title").GetComponent<UnityEngine.UI.Image>();
			}
				
			if (transform.FindChild("UnitStateBar") != null )
			{
				mMpSlider = transform.FindChild("UnitStateBar").GetComponent<UnityEngine.UI.Slider>();
				mMpSlider.wholeNumbers = false;
				mMpSlider.maxValue = 1;
				mMpSlider.minValue = 0;
				if (transform.FindChild("UnitStateBar/BackArea/Back") != null)
				{
					mMpBackSlider = transform.FindChild("UnitStateBar/BackArea/Back").GetComponent<UnityEngine.UI.Slider>();
				}
				mMpFillArea = transform.Find("UnitStateBar/Fill Area");
			}

			SetValue(0, 0);
			SetMpValue(0, 0);
		}
 
		protected void Update()
		{
			// The cached HP and MP start at zero. A unit whose HP is already zero therefore causes
			// no SetValue call until its HP changes.
			if(Unit == null) return;
			if (_unit.Properties.Hp != mValue || _unit.Properties.Mp != mMpValue || mTitle.ToString() != _unit.Properties.title) {
				if(_unit.Properties.Hp != mValue)
				{
					SetValue(_unit.Properties.Hp,_unit.Properties.MaxHp);
					mValue = _unit.Properties.Hp;
				}

				if (_unit.Properties.Mp != mMpValue)
				{
					SetMpValue(_unit.Properties.Mp,_unit.Properties.MaxMp);
					mMpValue = _unit.Properties.Mp;
				}
				// Any change to HP, MP or title also re-runs SetBarInfo, so the name and colour
				// follow changes in level or camp.
				SetBarInfo();
			}
		}

		#region API

		public Unit Unit
		{
			get { return _unit; }
			// The setter calls SetBarInfo straight away, so the unit's Properties must already be
			// filled in when it is assigned.
			set { _unit = value; 
				//修改名字血条颜色
				SetBarInfo();
			}
		}

		/// <summary>
		/// Boss units (type2 3) are left untouched here. For all other units, the back slider's
		/// tweens are killed, the object is destroyed at the end of the frame, and the links
		/// between the unit and the bar are cleared in both directions.
		/// </summary>
		public void destoryUnit ()
		{
			if (Unit.Properties.type2 != 3) {
				BackSlider.DOKill (false); 
				Destroy (gameObject);

				Unit.HPbar = null;
				_unit = null;
			}
		}
		#endregion
	}

}

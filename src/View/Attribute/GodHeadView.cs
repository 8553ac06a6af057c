/*
 * Scene for one god-head record, showing its stars, level, power, stats and 3D model, plus either
 * star-up progress or advance information. ShowGodHead stores the record and picks the advance
 * layout at ten stars or the star-up layout otherwise. Both layouts call SetGodHeadInfo, which
 * fills the texts and asks the UI3DCamera to show the model. UpdateGodHead refreshes the cost
 * text, progress bar and stars after a change, and when isChange is set it also plays a floating
 * number and a bar animation. The controller's auto-advance flag decides whether the start or the
 * stop button is visible.
 */
using DG.Tweening;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute {
	[RequirePrefab("GUI/Attribute/GodHeadView")]
	public class GodHeadView : SceneBase {
		public Button Btn_Return;
		public Text Txt_Fighting;
		public Text Txt_Defense;
		public Text Txt_Life;
		public ImgStrView Isv_power;
		public ImgStrView Isv_Add;
		public UVImage UVI_GodHeadAdvanceLevel;
		public GameObject GO_StarList;
		public Slider Slider_Progress;
		public Text Txt_Progress;
		public Text Txt_Consume;
		public Text Txt_AdvanceText;
		public Toggle Toggle_AutoBuy;
		public Button Btn_StarUp;
		public Button Btn_Advance;
		public Button Btn_AutoAdvance;
		public Button Btn_StopAutoAdvance;

		Vector3 _isvAddInitPosition;

		GodHeadVO _godHead;
		UI3DCamera _ui3dCamera;
		/// <summary>
		/// Finds the UI3DCamera in the scene on first use and caches it in _ui3dCamera for later
		/// reads.
		/// </summary>
		UI3DCamera ui3dCamera { get { return _ui3dCamera == null ? _ui3dCamera = FindObjectOfType<UI3DCamera>() : _ui3dCamera; } }
		Tweener _addTweener;
		GameObject UIEffect;
		System.Action EffectCallBack;

        protected override void Awake()
        {
            base.Awake();
            Toggle_AutoBuy.transform.FindChild("Label").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("artifact", "AdvanceAutoLabel");

            string path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            UVI_GodHeadAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(path);

            //ReturnBtn image
            path = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("ReturnBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            //Pwoer label image
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Martial/zi_shengxing");
            CachedTransform.Find("Bottom2/StarUpBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            CachedTransform.Find("Bottom2/AdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Martial/zi_zidongshengxing");
            CachedTransform.Find("Bottom2/AutoAdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Martial/zi_tingzhishengxing");
            Btn_StopAutoAdvance.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

        }

        protected override void OnHide()
        {
            base.OnHide();
            (Controller as GodHeadController).StopAutoAdvance();
            // This reads the backing field rather than the property, so hiding does not start a
            // scene search. If the camera was never looked up, this view never showed a model
            // through it.
            if (_ui3dCamera)
            {
                _ui3dCamera.HideGodHead(this);
            }
        }

		#region 显示
		public void ShowGodHead(GodHeadVO godHead) {
			Isv_Add.gameObject.SetActive(false);
			// The rest position of the floating number is captured on every show, and
			// UpdateGodHead resets the label to it before each tween.
			_isvAddInitPosition = Isv_Add.transform.localPosition;
			_godHead = godHead;

			// Ten is the highest star count SetStar draws. At ten stars the view shows level
			// advancing instead of star progress.
			if (_godHead.godHood.star == 10) {
				ShowAdvance();
			} else {
				ShowLvUp();
			}
			Show();
		}

		public void ShowLvUp() {
			Txt_AdvanceText.gameObject.SetActive(false);
			Slider_Progress.gameObject.SetActive(true);
			Btn_StarUp.gameObject.SetActive(true);
			// The auto-advance flag lives in the controller, and these two buttons always show
			// opposite states of it.
			bool isAuatAdvance = (Controller as GodHeadController).IsAutoAdvance;
			Btn_AutoAdvance.gameObject.SetActive(!isAuatAdvance);
            Btn_StopAutoAdvance.gameObject.SetActive(isAuatAdvance);
			Btn_Advance.gameObject.SetActive(false);

			Slider_Progress.transform.FindChild("ProgressTips").GetComponent<Button>().onClick.RemoveAllListeners();

			UpdateGodHead(false);
			SetGodHeadInfo();
		}

		void SetGodHeadInfo() {
			SetStar();
			UVI_GodHeadAdvanceLevel.SetCur(_godHead.godHood.lv);
			Isv_power.SetValue(_godHead.Power, false, ImgStrView.PivotType.Left);
			Txt_Fighting.text = _godHead.godHood.attack.ToString();
			Txt_Defense.text = _godHead.godHood.armor.ToString();
			Txt_Life.text = _godHead.godHood.hp.ToString();
			// These are the default placement, yaw and scale. Each ini_id in the switch overrides
			// yaw and scale, and any other id keeps 180 degrees and scale 1. For example, 3001
			// gives 200 degrees and 0.6.
			Vector3 position = new Vector3(0f, -0.4f, 12.5f);
			Quaternion rotation = Quaternion.AngleAxis(180f, Vector3.up);
			float num = 1f;
			switch (_godHead.godHood.ini_id)
			{
				case 1001:
					rotation = Quaternion.AngleAxis(176f, Vector3.up);
					num = 0.9f;
					break;
				case 2001:
					rotation = Quaternion.AngleAxis(185f, Vector3.up);
					num = 0.8f;
					break;
				case 3001:
					rotation = Quaternion.AngleAxis(200f, Vector3.up);
					num = 0.6f;
					break;
				case 4001:
					rotation = Quaternion.AngleAxis(182f, Vector3.up);
					num = 0.6f;
					break;
				case 5001:
					rotation = Quaternion.AngleAxis(167f, Vector3.up);
					num = 0.85f;
					break;
				case 6001:
					rotation = Quaternion.AngleAxis(170f, Vector3.up);
					num = 0.8f;
					break;
				case 7001:
					rotation = Quaternion.AngleAxis(180f, Vector3.up);
					num = 0.6f;
					break;
				case 8001:
					rotation = Quaternion.AngleAxis(185f, Vector3.up);
					num = 0.8f;
					break;
			}
			// The model name comes from a lookup with the fixed arguments 1 and 1, so it does not
			// change with the current lv or star.
			GodHeadStar godHeadStar = Singleton<StaticHttpData>.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, 1, 1);
			ui3dCamera.ShowGodhead(godHeadStar.model, position, rotation, num, this, 1);
		}

		void SetStar() {
			// Slots 0 to star-1 get the filled icon and the rest up to index 9 get the empty one.
			// GO_StarList therefore needs at least ten children, and star must lie in 0..10, or
			// GetChild fails.
			for (int i = 0; i < _godHead.godHood.star; i++) {
				GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_star");
			}

			for (int i = _godHead.godHood.star; i < 10; i++) {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_noStar");
			}
		}

		void SetStarLvUPEffect() {
            // The effect targets the most recently filled slot, index star-1, so it needs star of
            // at least 1.
            MartialController.Instance.CreateEffect("VFX/u_shengestar", GO_StarList.transform.GetChild(_godHead.godHood.star-1).gameObject);
		}
		#endregion

		#region 刷新
		public void UpdateGodHead(bool isChange) {
            // The star table id combines level and star as (lv - 1) * 10 + star. For example, lv 2
            // with star 3 gives 13.
            GodHeadStar godheadstar = Singleton<StaticHttpData>.Instance.GetGodHeadStarById((_godHead.godHood.lv - 1) * 10 + _godHead.godHood.star);
			ItemVO itemVO = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.GodHeadLvUP);
            // The consume text shows the item name, the owned count from PackageModel and the
            // amount this star step needs.
            Txt_Consume.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "consume", itemVO.name, Singleton<PackageModel>.Instance.GetItemNumById(itemVO.itemId, true), godheadstar.num);
			SetProgress(_godHead.godHood.exp, godheadstar.star_exp, isChange);

			if (isChange) {
				if (_addTweener != null && _addTweener.IsPlaying()) {
					_addTweener.Kill();
				}
				// Any running rise is killed and the label reset to its rest position, so repeated
				// changes restart the animation instead of stacking offsets.
				Isv_Add.transform.localPosition = _isvAddInitPosition;
				Isv_Add.gameObject.SetActive(true);
				// The floating number is the fixed value 10. It rises 60 units over 0.6 and then
				// hides itself in OnComplete.
				Isv_Add.SetValue(10, false, ImgStrView.PivotType.Left);
				_addTweener = Isv_Add.GetComponent<Transform>().DOLocalMoveY(_isvAddInitPosition.y + 60, 0.6f).SetEase(Ease.Linear).OnComplete(() => {
					Isv_Add.gameObject.SetActive(false);
				});
			}
			SetStar();
			bool isAuatAdvance = (Controller as GodHeadController).IsAutoAdvance;
			Btn_AutoAdvance.gameObject.SetActive(!isAuatAdvance);
			Btn_StopAutoAdvance.gameObject.SetActive(isAuatAdvance);
		}

		public void SetProgress(double current, double max, bool isChange) {
			// A zero maximum leaves the bar empty and shows the plain Txt_Progress text instead of
			// a value pair, which also avoids the division.
			if (max == 0) {
				Slider_Progress.value = 0;
                Txt_Progress.text = Singleton<LanguageSystem>.Instance.getText("GodHeadView", "Txt_Progress");
			} else {
				float tempValue = (float)(current / max);
				if (isChange) {
					// After a change, a near-zero ratio is read as a star gained, meaning progress
					// wrapped. The bar fills to 1, snaps to the new ratio, the star effect plays
					// and power is redrawn with animation. For example, 0 of 100 takes this path,
					// while 40 of 100 with the bar at 0.2 animates to 0.4.
					if (tempValue < 1e-06f) {
                        SetStarLvUPEffect();
                        Slider_Progress.DOValue(1, 0.6f).OnComplete(() => {
                            Slider_Progress.value = tempValue;
                        });
                        Isv_power.SetValue(_godHead.Power, true, ImgStrView.PivotType.Left);
					} else if (tempValue > Slider_Progress.value) {
						Slider_Progress.DOValue(tempValue, 0.6f);
					}
				} else {
					Slider_Progress.value = tempValue;
				}

                GodHeadStar godheadstar = Singleton<StaticHttpData>.Instance.GetGodHeadStarById((_godHead.godHood.lv - 1) * 10 + _godHead.godHood.star);
                // Only current is printed against star_exp from this fresh lookup. It matches max
                // when the call comes from UpdateGodHead, since both use the same id formula.
                Txt_Progress.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "Txt_Progress_value", current, godheadstar.star_exp);
            }
		}

		public void ShowAdvance() {
			Txt_AdvanceText.gameObject.SetActive(true);
			Slider_Progress.gameObject.SetActive(false);
			Btn_StarUp.gameObject.SetActive(false);
			Btn_AutoAdvance.gameObject.SetActive(false);
            Btn_StopAutoAdvance.gameObject.SetActive(false);
			Btn_Advance.gameObject.SetActive(true);

			SetGodHeadInfo();
			SetAdvanceInfo();
		}

		void SetAdvanceInfo() {
			// Advance cost and chance come from the next level's record (lv + 1), paid with the
			// GodHeadUnlock item instead of the star-up item.
			GodHeadUP godHeadUP = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(_godHead.godHood.lv + 1);
			ItemVO itemVO = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.GodHeadUnlock);
            Txt_Consume.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "consume", itemVO.name, Singleton<PackageModel>.Instance.GetItemNumById(itemVO.itemId, true), godHeadUP.num);
            Txt_AdvanceText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "advance_probability", godHeadUP.chance);
		}

		#endregion

        #region 升星特效
        public void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
        {
            UnityEngine.Object Go = Resources.Load(VFXPath);
            // The instance is kept in UIEffect so DestoryEffect can remove it. Scale, position and
            // rotation are then reset relative to the new parent.
            UIEffect = UnityEngine.Object.Instantiate(Go) as GameObject;

            EffectCallBack = CallBack;
            if (parent != null)
                UIEffect.transform.SetParent(parent.transform);

            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;

            // The effect's lifetime is the duration of the ParticleSystem on its root, so the
            // loaded prefab must have one there.
            float tem = UIEffect.GetComponent<ParticleSystem>().duration;

            M6Main.Instance.DelayExecute(tem, () =>
            {
                // If DestoryEffect already ran, UIEffect is null and the timed call does nothing.
                if (UIEffect == null)
                    return;
                DestoryEffect(); 
            }); 
        }
        public void DestoryEffect()
        {
            // The effect is destroyed before the callback runs. The callback is then cleared so it
            // fires at most once per effect.
            UnityEngine.Object.Destroy(UIEffect);
            UIEffect = null;
            if (EffectCallBack != null)
                EffectCallBack();
            EffectCallBack = null;
            return;
        }
    
        #endregion
    }
}

/*
 * Shows a power total and briefly shows the change since the last call. SetPowerNum compares
 * against the stored value and updates the main number, animated only when it changed and
 * showEffect is set. Unless showPlus is false, it then shows the plus or minus sign with the
 * absolute difference and hides it again through DelayExecute after plusNumShowTime.
 */
using System;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute {
	public class PowerNumView : MonoBehaviour {
		public ImgStrView Isv_power;
		public GameObject PlusNumGO;
		public ImgStrView Isv_addPower;
		int _power = 0;

		void Awake() {
			string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
			transform.Find("Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

		public void SetPowerNum(int power, float plusNumShowTime = 1, bool showEffect = true, bool showPlus = true) {
			// _power starts at 0, so the first call shows the whole value as a gain. For example,
			// 0 to 1200 shows +1200, then 1200 to 1150 shows the reduce sign and 50.
			int tempNum = power - _power;
            
			Isv_power.SetValue(power, tempNum != 0 && showEffect, ImgStrView.PivotType.Left);
			// The stored value is updated even when showPlus is false, so the next difference is
			// taken from this call.
			_power = power;
			if (!showPlus) return;
			PlusNumGO.gameObject.SetActive(true);
			// With no change neither sign is toggled, so the sign from the last change stays
			// visible next to a 0.
			if(tempNum > 0) {
				PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(true);
				PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(false);
			}else if(tempNum < 0) {
				PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(false);
				PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(true);
			}
			Isv_addPower.SetValue(Math.Abs(tempNum), false, ImgStrView.PivotType.Left);
			M6Main.Instance.DelayExecute(plusNumShowTime, () => {
				PlusNumGO.gameObject.SetActive(false);
			});
		}
	}

}

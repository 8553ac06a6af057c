/*
 * Sets up one floating-number prefab instance. Awake assigns the crit and dodge sprites, then
 * CombatHud calls one Show method to switch on the matching icon children and feed the absolute
 * value to the ImgStrView under "Scale/Num". The methods only activate children; anything already
 * active in the prefab stays active.
 */
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.Combat.Huds {
    public class FloatTextImg : MonoBehaviour {
        /// <summary>
        /// Digit prefab picked per call. It is assigned to unitPrefab before SetValue, so the
        /// digits are built from it.
        /// </summary>
        private GameObject NumPrefab;
        private int value;

        private void Awake() {
            string baojiPath = ResourceManager.GetPath(false, true, "CombatUI/baoji");
            transform.Find("Scale/Crit").GetComponent<Image>().sprite = Resources.Load<Sprite>(baojiPath);

            string dodgeiPath = ResourceManager.GetPath(false, true, "CombatUI/shanbi");
            transform.Find("Scale/Dodge").GetComponent<Image>().sprite = Resources.Load<Sprite>(dodgeiPath);
        }

        /// <summary>
        /// For non-critical numbers the sign picks the style: positive uses the plus icon with Num9
        /// digits, zero or negative uses hurt with Num5. A critical hit ignores the sign and uses
        /// Num6 with both crit icons. The displayed value is always absolute: -35 shows as 35 with
        /// the hurt icon.
        /// </summary>
        public void ShowNum(int num, bool isCrit) {
            value = System.Math.Abs(num);

            if (!isCrit) {
                if (num > 0) {
                    NumPrefab = Resources.Load("GUI/Common/Num/Num9") as GameObject;
                    transform.FindChild("Scale/Reduce/plus").gameObject.SetActive(true);
                } else {
                    NumPrefab = Resources.Load("GUI/Common/Num/Num5") as GameObject;
                    transform.FindChild("Scale/Reduce/hurt").gameObject.SetActive(true);
                }
            }else {
                NumPrefab = Resources.Load("GUI/Common/Num/Num6") as GameObject;              
                transform.FindChild("Scale/Crit").gameObject.SetActive(true);
                transform.FindChild("Scale/Reduce/crit").gameObject.SetActive(true);
            }         
            transform.FindChild("Scale/Num").GetComponent<ImgStrView>().unitPrefab = NumPrefab;
            transform.FindChild("Scale/Num").GetComponent<ImgStrView>().SetValue(value, false, ImgStrView.PivotType.Left);

        } 

        /// <summary>
        /// Always uses Num10 digits and the mana icon, whatever the sign; the value is shown as its
        /// absolute.
        /// </summary>
        public void ShowMpFloatNum(int num) {
            value = System.Math.Abs(num);
            NumPrefab = Resources.Load("GUI/Common/Num/Num10") as GameObject;
            transform.FindChild("Scale/Reduce/mana").gameObject.SetActive(true);
            transform.FindChild("Scale/Num").GetComponent<ImgStrView>().unitPrefab = NumPrefab;
            transform.FindChild("Scale/Num").GetComponent<ImgStrView>().SetValue(value, false, ImgStrView.PivotType.Left);
        }

        /// <summary>
        /// Enables only the dodge image; the number child is left untouched.
        /// </summary>
        public void ShowDodge() {
            transform.FindChild("Scale/Dodge").gameObject.SetActive(true);
        }

    }
}

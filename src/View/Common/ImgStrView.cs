/*
 * Displays a number or string as an image strip built from unitPrefab, placed at this object's
 * origin with a left, middle or right pivot. Integer updates with the same digit count count up or
 * down in place over one second with DOTween; any other change destroys the strip and builds a new
 * one.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using DG.Tweening;

namespace Galletor.Hunter.View.Common{
    public class ImgStrView : MonoBehaviour {
        public enum PivotType {
            Left,
            Middle,
            Right,
        }

        public GameObject unitPrefab;
        public Vector3 localScale = Vector3.one;
        private RectTransform _numTran;
        int _intValue;
        int _effectValue;
        PivotType _type;

        public string value { get { return _intValue.ToString(); } }

        public void SetValue(int ivalue, bool effect = true, PivotType type = PivotType.Left) {
            _type = type;
            // Tweens are tagged with this as id, so killing here stops a still-running count
            // before a new value starts.
            DOTween.Kill(this);
            // Length compares the string forms, so 120 to 450 animates while 99 to 100 or 5 to -5
            // rebuilds.
            if (effect && _numTran != null && ivalue.ToString().Length == _intValue.ToString().Length) {
                _effectValue = _intValue;
                DOTween.To(() => _effectValue, x => { _effectValue = x; SetEqualLengthIntValue(_effectValue.ToString()); }, ivalue, 1f).SetId(this);
            }
            else {
                SetValue(ivalue.ToString(), _type);
            }
            // _intValue is updated only after the tween is set up, since the tween starts from the
            // old value copied into _effectValue.
            _intValue = ivalue;
        }

        private void SetEqualLengthIntValue(string valueStr) {
            if (_numTran == null) return;
            char[] strArray = valueStr.ToCharArray();
            for (int i = 0; i < strArray.Length; i++) {
                // Each position is a child named by its index, holding one child per character
                // named by that character; all are hidden and the matching one shown.
                Transform childTran = _numTran.FindChild(i.ToString());
                DisplayUtils.ActiveAllChild(childTran, false);
                childTran.FindChild(strArray[i].ToString()).gameObject.SetActive(true);
            }
        }

        public void SetValue(string strValue, PivotType type = PivotType.Left) {
            if(_numTran != null)
                Destroy(_numTran.gameObject);
            _type = type;
            createImg(strValue);
        }

        public void SetLocalScale(Vector3 value) {
            localScale = value;
            if (_numTran != null) {
                _numTran.localScale = localScale;
            }
        }

        private void createImg(string value) {
            if (unitPrefab == null||string.IsNullOrEmpty(value)) return;
            GameObject go = DisplayUtils.CreateStrGameObj(unitPrefab, value);
            _numTran = go.transform as RectTransform;
            _numTran.SetParent(this.transform);
            if (_type == PivotType.Left) {
                _numTran.pivot = new Vector2(0, 0.5f);
            }
            else if (_type == PivotType.Middle) {
                _numTran.pivot = new Vector2(0.5f, 0.5f);
            }
            else if (_type == PivotType.Right) {
                _numTran.pivot = new Vector2(1, 0.5f);
            }
            _numTran.localPosition = Vector3.zero;
            _numTran.localScale = localScale;
        }

        void Start() {
        }
    }
}

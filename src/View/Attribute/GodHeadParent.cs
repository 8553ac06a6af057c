/*
 * Swaps the model shown under this transform with a sideways slide. ShowGodhead keeps the current
 * model when the requested name matches, only moving it. Otherwise it slides the old model 16
 * units out along local X, destroys it, and builds the new one, which slides in from the opposite
 * side. CreateGodhead builds a unit with fixed stats, a capsule collider, a rotate behaviour and
 * layer 9, and records it as the current model.
 */
using DG.Tweening;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Effects;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute {
	public class GodHeadParent : MonoBehaviour {
		GameObject _curGodhead;

		public void ShowGodhead(string aname, Vector3 position, Quaternion rotation, float scale, int moveTo) {
			if (_curGodhead != null) {
				// The match is on GameObject name, which CreateGodhead sets to aname, so showing
				// the same model again only updates its position; rotation and scale stay as they
				// were.
				if (aname == _curGodhead.name) {
					if (!_curGodhead.transform.localPosition.Equals(position)) {
						_curGodhead.transform.localPosition = position;
					}
					return;
				}
				// With moveTo 1 the old model leaves toward -16 and the new one enters from +16
				// through showTween; any other non-zero value reverses both sides.
				_curGodhead.transform.DOLocalMoveX(moveTo == 1 ? -16 : 16,
				                                   0.25f).OnComplete(() => {
					Object.Destroy(_curGodhead);
					CreateGodhead(aname, position, rotation, scale, moveTo);
				});
			} else {
				// The first model appears in place with no slide, because showTween defaults to 0.
				CreateGodhead(aname, position, rotation, scale);
			}
		}

		GameObject CreateGodhead(string aname, Vector3 position, Quaternion rotation, float scaleNum, int showTween = 0) {
			GameObject go = new GameObject(aname);
			Unit unit = go.AddComponent<Unit>();
			unit.Transform.SetParent(transform);
			//生成士兵
			UnitInfo unitInfo = new UnitInfo();
			unitInfo.sex = 0;
			unitInfo.camp = 1;
			unitInfo.lv = 10;
			unitInfo.type = aname;
			unitInfo.hp = 100;
			unit.Initialize(unitInfo, true);

			unit.GetComponent<UnitAnimation>().PlayStand();

			go.transform.localPosition = position;
			go.transform.localRotation = rotation;
			go.transform.localScale = new Vector3(scaleNum, scaleNum, scaleNum);

			//inset info
			CapsuleCollider collider = go.AddComponent<CapsuleCollider>();
			collider.center = new Vector3(0, 1.9f, 0);
			collider.radius = 1.38f;
			collider.height = 4.44f;

			go.AddComponent<RoleRotate>();

			go.SetGameObjectLayer(9);
			// _curGodhead points at the new model before its slide-in starts, so a ShowGodhead
			// call during the tween compares against this model.
			_curGodhead = go;

			if (showTween != 0) {
				// Only X is overridden here; Y and Z keep the requested position. The tween ends
				// at local X 0, not at position.x.
				_curGodhead.transform.localPosition = new Vector3(showTween == 1 ? 16 : -16, _curGodhead.transform.localPosition.y, _curGodhead.transform.localPosition.z);
				_curGodhead.transform.DOLocalMoveX(0, 0.25f);
			}

			return go;
		}
	}
}

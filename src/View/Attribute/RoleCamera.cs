/*
 * Shows a male or female character model under the "RoleParent" child and reports clicks on it.
 * ShowMan and ShowWoman create their model on first use, keep it, and hide the other one, so later
 * switches only toggle activity. Every created model gets a capsule collider, a rotate behaviour
 * and layer 9. Update casts a ray from this object's camera on each left-button release. When the
 * hit object's name matches a created model, it invokes the callback set through SetUserClick.
 */
using Galletor.Hunter.Util;
using System;
using UnityEngine;

namespace Galletor.Hunter.View.Attribute {
    public class RoleCamera : MonoBehaviour {
        const string _manPath = "Models/Units/man/man";
        string _womanPath = "Models/Units/man/woman";

        GameObject _man;
        GameObject _woman;

        Transform _roleParentTf;

        Action callback;

        public void ShowMan() {
            if (_woman != null) {
                _woman.SetActive(false);
			}

            if (_man == null) {
                _man = InitRole(_manPath);
			}
            _man.SetActive(true);
        }

        public void ShowWoman() {
            if (_man != null) {
                _man.SetActive(false);
            }

            if (_woman == null) {
                _woman = InitRole(_womanPath);
            }
            _woman.SetActive(true);
        }

        public void SetUserClick(Action ShowUserInfo) {
            callback = ShowUserInfo;
        }

        void Update() {
            if (Input.GetMouseButtonUp(0)) {
                // camera is the Camera component on this GameObject, so the script must sit on the
                // camera that renders the models.
                Ray rayTo = camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (Physics.Raycast(rayTo, out hitInfo)) {
                    Debug.LogError("hit.transform.gameObject.name: " + hitInfo.transform.gameObject.name);
                    // The match is by name, so any hit object carrying a model's name triggers the
                    // callback. A hidden model is inactive and takes no part in raycasts.
                    if ((_man != null && hitInfo.transform.gameObject.name == _man.name) || (_woman != null && hitInfo.transform.gameObject.name == _woman.name)) {
                        if (callback != null) {
                            callback();
                        }
                    }

                }
            }
        }

        GameObject InitRole(string path) {
            GameObject role = DisplayUtils.CreateUiToParent(path, _roleParentTf);
            // These collider dimensions match the ones GodHeadParent gives its models.
            CapsuleCollider collider = role.AddComponent<CapsuleCollider>();
            collider.center = new Vector3(0, 1.9f, 0);
            collider.radius = 1.38f;
            collider.height = 4.44f;

            role.AddComponent<RoleRotate>();
            role.SetGameObjectLayer(9);

            return role;
        }

        void Awake() {
            // InitRole parents new models under this transform, so ShowMan and ShowWoman should
            // run after Awake has set it.
            _roleParentTf = transform.Find("RoleParent");
        }
    }
}

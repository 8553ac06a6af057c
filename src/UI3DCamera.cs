/*
 * Hosts 3D previews under this transform: a role model, an artifact and a godhead, each in a
 * prefab child created lazily on first use. Showing the artifact or godhead hides every other
 * child, and showing the role hides all but the role. Each preview remembers the owner that showed
 * it, so only that owner can hide or destroy it. The artifact and godhead previews skip reloading
 * when the same name, position and rotation are already on screen.
 */
using Galletor.Hunter.View.Attribute;
using UnityEngine;
using Galletor.Hunter.Util;

namespace Galletor.Hunter
{
    public class UI3DCamera : MonoBehaviour
    {
        private RoleParent _roleParent;
        private RoleParent RoleParent
        {
            // Created from a prefab under this transform on first access; later accesses reuse it.
            get { return _roleParent ?? (_roleParent = DisplayUtils.CreateUiToParent("GUI/Attribute/RoleParent", transform).GetComponent<RoleParent>()); }
        }

        private Object _RoleOwner;
		public RoleParent ShowRole(int sex, Object owner, int eternal = -1, int likewise = -1, int weaponId = 0, bool inactiveOther = true, bool tween = false, bool showEffect = false)
        {
            // Hides every child except the existing role parent, which is reused below.
            if (_roleParent)
                DisplayUtils.ActiveAllChild(transform, false, _roleParent.transform);
            else
                DisplayUtils.ActiveAllChild(transform, false, null);

            _RoleOwner = owner;
            RoleParent.ShowRole(sex, eternal, likewise,weaponId ,inactiveOther, tween, showEffect);
            // _roleParent is already set by the RoleParent access just above, even on the first
            // call.
            _roleParent.gameObject.SetActive(true);
            return _roleParent;
        }

        public void SetLightColor(Color color)
        {
            if (_roleParent)
            {
                RoleParent.ChangeLightColor(color);
            }
        }

        public void DestoryCallback()
        {
            if (_roleParent)
            {
                _roleParent.DestoryCallback();
            }
        }

        public void HideRole(Object owner)
        {
            // A different owner cannot hide this role. The role is only deactivated, not
            // destroyed.
            if (_roleParent && owner == _RoleOwner)
            {
                _roleParent.gameObject.SetActive(false);
                _RoleOwner = null;
            }
        }

        private Object _artifactOwner;
        private string _lastArtifactShow;
        private ArtifactParent _artifactParent;
        private ArtifactParent ArtifactParent
        {
            get { return _artifactParent ?? (_artifactParent = DisplayUtils.CreateUiToParent("GUI/Attribute/ArtifactParent", transform).GetComponent<ArtifactParent>()); }
        }

        public ArtifactParent ShowArtifact(string wname, Vector3 position, Quaternion rotation,  Object owner, int moveTo)
        {
            // The cache key is built from the name, position and rotation text; moveTo is not part
            // of it, so a call that differs only in moveTo returns the current preview unchanged.
            var lookUpName = wname + position + rotation;
            if (_artifactParent && _artifactParent.gameObject.activeInHierarchy && _lastArtifactShow == lookUpName)
            {
                return _artifactParent;
            }
            _artifactOwner = owner;
            // Hides all children, including the role preview.
            DisplayUtils.ActiveAllChild(transform, false, null);
            ArtifactParent.ShowArtifact(wname, position, rotation, moveTo);
            _artifactParent.gameObject.SetActive(true);
            _lastArtifactShow = lookUpName;
            return _artifactParent;
        }

        public void DestoryArtifact(Object owner)
        {
            if (_artifactParent != null && owner == _artifactOwner)
            {
                Destroy(_artifactParent.gameObject);
                // Cleared after Destroy so the ArtifactParent property builds a fresh instance
                // next time; a destroyed Unity object is not null to ??, so it would otherwise be
                // returned.
                _artifactParent = null;
                _artifactOwner = null;
            }
        }

        private Object _GodheadOwner;
        private string _lastGodheadShow;
        private GodHeadParent _godheadParent;
        private GodHeadParent GodheadParent
        {
            get { return _godheadParent ?? (_godheadParent = DisplayUtils.CreateUiToParent("GUI/Attribute/GodHeadParent", transform).GetComponent<GodHeadParent>()); }
        }

        public GodHeadParent ShowGodhead(string wname, Vector3 position, Quaternion rotation, float scale, Object owner, int moveTo)
        {
            // Uses the same caching as ShowArtifact; scale and moveTo are not part of the key.
            var lookUpName = wname + position + rotation;
            if (_godheadParent && _godheadParent.gameObject.activeInHierarchy && _lastGodheadShow == lookUpName)
            {
                return _godheadParent;
            }
            _GodheadOwner = owner;
            DisplayUtils.ActiveAllChild(transform, false, null);
            GodheadParent.ShowGodhead(wname, position, rotation, scale, moveTo);
            _godheadParent.gameObject.SetActive(true);
            _lastGodheadShow = lookUpName;
            return _godheadParent;
        }

        public void HideGodHead(Object owner)
        {
            if (_godheadParent != null && owner == _GodheadOwner)
            {
                // Destroyed and cleared like the artifact, so the next ShowGodhead rebuilds it.
                Destroy(_godheadParent.gameObject);
                _GodheadOwner = null;
                _godheadParent = null;
            }
        }
    }
}

/*
 * Keeps one 3D artifact model at a time under this transform. ShowArtifact moves the current model
 * when the name is unchanged. Otherwise it slides the old model out along local X, destroys it,
 * and calls CreateArtifact, which loads "VFX/" plus the name from Resources. CreateArtifact then
 * adds rotation and a clickable collider chosen by the name prefix, sets layer 9, and can slide
 * the new model in from the opposite side.
 */
using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    public class ArtifactParent : MonoBehaviour
    {
        /// <summary>
        /// CreateArtifact names this object after the artifact, so ShowArtifact can compare names
        /// to tell whether a swap is needed.
        /// </summary>
        private GameObject _curArtifact;

        public void ShowArtifact(string aname,Vector3 position,Quaternion rotation,int moveTo )
        {
            if (_curArtifact != null)
            {
                if (aname == _curArtifact.name)
                {
                    if (!_curArtifact.transform.localPosition.Equals(position))
                    {
                        _curArtifact.transform.localPosition = position;
                    }
                }
                else
                {
                    //先滑出
                    _curArtifact.transform.DOLocalMoveX(moveTo == 1 ?-16:16, 0.25f).OnComplete(() =>
                    {
                        // The new model is created only after the slide-out finishes, so the two
                        // never overlap.
                        Destroy(_curArtifact);
                        CreateArtifact(aname, position, rotation, moveTo);
                    });
                }

            }
            else
            {
                // The first model shows up in place, with no slide-in.
                CreateArtifact(aname,position,rotation);
            }
        }

        private void CreateArtifact(string aname, Vector3 position, Quaternion rotation, int showTween = 0 )
        {
            var path = "VFX/" + aname;
            var res = Resources.Load(path);

            GameObject art = Instantiate(res) as GameObject;

            art.transform.SetParent(transform);
            art.transform.localPosition = position;
            // Rotation is set in world space, while position is local to this parent.
            art.transform.rotation = rotation;
            art.name = aname;

            art.AddComponent<RoleRotate>();
            // 武器设置碰撞体 方便玩家点击
            if (aname.StartsWith("weapon_"))
            {
                var col = art.AddComponent<CapsuleCollider>();
                col.center = new Vector3(0, 0.82f, 0);
                col.radius = 0.44f;
                col.height = 2.76f;
            }
            else if (aname.StartsWith("horse"))
            {
                var col = art.AddComponent<BoxCollider>();
                col.center = new Vector3(0, 1.2f, 0);
                col.size = new Vector3(1.04f, 2.34f, 2.86f);
            }

            _curArtifact = art;

            DisplayUtils.SetGameObjectLayer(art, 9);

            if (showTween != 0)
            {
                // Only X is moved off to the side; Y and Z keep the requested position, and the
                // tween returns X to 0.
                _curArtifact.transform.localPosition = new Vector3(showTween == 1 ? 16:-16, _curArtifact.transform.localPosition.y, _curArtifact.transform.localPosition.z);
                _curArtifact.transform.DOLocalMoveX(0, 0.25f);
            }
       
        }

        private void Awake()
        {
            
        }
    }
}

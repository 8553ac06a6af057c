/*
 * Loads the mount prefab for a mount id asynchronously, parents it under this object, prepares its
 * Animation and sends OnMountModelLoaded. UnitAnimation checks Animation for null before playing
 * mount clips.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
    public class MountModel : MonoBehaviour
    {

        public int ResId { get; private set; }
        public GameObject Root { get; private set; }
        public Animation Animation { get; private set; }

        public IEnumerator Load(int id)
        {
            ResId = id;
            // Only the remainder modulo 3000 selects the prefab: id 3002 loads VFX/horse_rank2.
            int mid = id% 3000;
            var path = string.Format("VFX/horse_rank{0}",mid);
            var request = Resources.LoadAsync<GameObject>(path);
            while (!request.isDone)
            {
                yield return null;
            }

            var prefab = request.asset as GameObject;
            if (prefab == null)
            {
                Debug.LogWarning("Load mount model failed -> " + path);
                yield break;
            }

            var modelObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
            modelObj.transform.SetParent(transform, false);
            modelObj.name = "Mount";
            Root = modelObj;
            // Searches this object and its children, which include the new mount. Auto play is
            // then turned off, so the mount moves only when a clip is played on it.
            Animation = GetComponentInChildren<Animation>();
            Animation.playAutomatically = false;
            SendMessage("OnMountModelLoaded", SendMessageOptions.DontRequireReceiver);
        }
    }
}

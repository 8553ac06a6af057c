/*
 * Loads a unit's model prefab from Resources by id and instantiates it at the world origin. It
 * then sends an OnUnitModelLoaded message, which UnitAnimation and UnitEffect on the same object
 * handle. Load is a coroutine that waits for an async request and then tints the warrior mesh;
 * LoadSync does a blocking load without the tint. ResId is set before loading starts, so Unit
 * compares against it even while a load is pending.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class UnitModel : MonoBehaviour
    {

        public string ResId { get;private set; }
        public GameObject Root { get; private set; }

        public IEnumerator Load(string id, bool needHalfAlf, Color color)
        {
            ResId = id;
            var path = string.Format("Models/Units/{0}/{0}", id);
            var request = Resources.LoadAsync<GameObject>(path);
            // Yields one frame at a time until the async request finishes.
            while (!request.isDone)
            {
                yield return null;
            }

            var prefab = request.asset as GameObject;
            if (prefab == null)
            {
                Debug.LogWarning("Load unit model failed -> " + path);
                yield break;
            }

            // The instance is not parented to this object; it stays a separate root at the origin.
            var modelObj = (GameObject) Instantiate(prefab, Vector3.zero, Quaternion.identity);
            modelObj.name = "Model";
            Root = modelObj;
            // Root is assigned first because the receivers read Model.Root during this synchronous
            // message.
            SendMessage("OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver);

            // Only models with a child named warrior get the _FluidColor tint, applied after the
            // receivers have run.
            if (Root.transform.FindChild("warrior") != null)
                SetColor(color);
        }

        private void SetColor(Color color)
        {
            Material[] mts = Root.transform.FindChild("warrior").GetComponent<SkinnedMeshRenderer>().materials;
            foreach(Material mt in mts)
            {
                mt.SetColor("_FluidColor", color);
            }
        }

        public void LoadSync(string id)
        {
            ResId = id;
            var path = string.Format("Models/Units/{0}/{0}", id);
            var prefab = Resources.Load<GameObject>(path);

            var modelObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
            modelObj.name = "Model";
            Root = modelObj;
            SendMessage("OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver);
        }
    }
}

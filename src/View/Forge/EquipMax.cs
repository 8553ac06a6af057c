/*
 * Sets the sprites of the two UseBtn labels, streng and advance, when the object wakes, loading
 * each one from a path that ResourceManager.GetPath builds.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Forge
{
    public class EquipMax : MonoBehaviour
    {

        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Forge/zi-qianghua-red");
            transform.Find("UseBtn/streng").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-jinjie-red");
            transform.Find("UseBtn/advance").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

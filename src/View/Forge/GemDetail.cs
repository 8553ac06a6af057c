/*
 * Assigns the sprites of the ChooseIcon and Compose children under GemDetail/chooseBtn when the
 * object wakes, loading each one from a path that ResourceManager.GetPath builds.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Forge
{
    public class GemDetail : MonoBehaviour
    {
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Forge/zi-xiangqian");
            transform.Find("GemDetail/chooseBtn/ChooseIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/hecheng-blue");
            transform.Find("GemDetail/chooseBtn/Compose").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

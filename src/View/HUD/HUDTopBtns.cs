/*
 * Sets the label sprite of each of six top HUD buttons when the object wakes. Every path comes
 * from ResourceManager.GetPath with the same flags, and each sprite is loaded through Resources
 * and put on the button's child "Image".
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.HUD
{
    class HUDTopBtns : MonoBehaviour
    {
        /// <summary>
        /// Each Find expects the named button and its "Image" child to exist under this transform.
        /// </summary>
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "HUD/zi-chongzhi");
            transform.Find("RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-bangpai");
            transform.Find("FactionBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-zhandou");
            transform.Find("CombatBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-huanjing");
            transform.Find("DreamlandBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-huodong");
            transform.Find("ActivityBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-youjian");
            transform.Find("EmailBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

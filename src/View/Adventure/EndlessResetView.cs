/*
 * When the object awakes, sets the Image on its Text child to a sprite from the Adventure/Endless
 * folder, loading it through ResourceManager.GetPath. The class has no other state or behavior.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using UnityEngine.UI;
using Galletor.Hunter.Model.User;
using LitJson;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Vip;

namespace Galletor.Hunter.View.Adventure
{
    public class EndlessResetSuccesView : MonoBehaviour
    {
        void Awake()
        {
            transform.Find("Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Adventure/Endless/zi-chongzhichenggong"));
        }
    }
}

/*
 * One selectable title icon in the title dialog. Init loads the title's sprite, or the "Title/0"
 * sprite when info is null (the unequip entry), greys it out if not owned, and sends the stored
 * title to the dialog's handler on click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Attribute
{
    public class TitleDetail : MonoBehaviour
    {
        private TitleVo _info;//空则为卸下称号
        
        public void Init(TitleVo info, bool hasget, Action<TitleVo> callback)
        {
            _info = info;

            if (info != null)
            {
                string path = ResourceManager.GetPath(false, true, "Title/" + _info.title);
                GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            }
            else
            {
                string path = ResourceManager.GetPath(false, true, "Title/0");
                GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            }

            if (!hasget)
            {
                var mat = Resources.Load<Material>("Materials/Grey Material");
                GetComponent<Image>().material = mat;
            }

            // A click passes the stored title, which is null for the unequip entry, to the handler
            // given in Init.
            GetComponent<Button>().onClick.AddListener(() =>
            {
                callback(_info);
            });
        }
    }

}

/*
 * Scrollable information dialog with a title. Init sets both texts and adds CloseDialog to
 * CloseBtn, and Awake loads the close button's label sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/LogScrollDialog")]
    public class LogScrollDialog:DialogBase
    {
        public Text InfoText;
        public Button CloseBtn;
        public Text TopText;
        private System.Action _callback = null;
        protected override void Awake()
        {
            string path;
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-red");
            transform.Find("Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        /// <summary>
        /// callback may be null; CloseDialog checks for that before calling it.
        /// </summary>
        public void Init(string showInfo,string topName,System.Action callback)
        {
            InfoText.text = showInfo;
            TopText.text = topName;
            _callback = callback;
            CloseBtn.onClick.AddListener(CloseDialog);
        }

        /// <summary>
        /// Unlike the other dialogs here, the callback runs before close().
        /// </summary>
        private void CloseDialog()
        {
            if (_callback != null)
                _callback();
            close();
        }
    }
}

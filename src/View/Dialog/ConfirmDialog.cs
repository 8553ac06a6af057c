/*
 * Message dialog with one labelled button. init sets the text and stores the callbacks, and
 * handleOK or handleCancel close the dialog, then run the stored callback if there is one. Awake
 * loads the button label sprite through ResourceManager.GetPath.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/ConfirmDialog")]
    class ConfirmDialog : DialogBase
    {
        private string _content = null;
        private System.Action _okFunc = null;
        private System.Action _cancelFunc = null;

		public Text txt_content;

		protected override void Awake()
		{
            string path;
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

        /// <summary>
        /// Unlike AffirmDialog, there is no title text here. cancelFunc only runs if handleCancel
        /// is called.
        /// </summary>
        public void init(string content, Action okFunc, Action cancelFunc)
        {
            this._content = content;
            this._okFunc = okFunc;
            this._cancelFunc = cancelFunc;
            txt_content.text = this._content;
        }

        public void handleOK()
        {
            close();
            if (_okFunc != null)
                _okFunc();
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null)
                _cancelFunc();
        }

        public MonoView.CreateViewRequest<ConfirmDialog> Create()
		{
			// Shows the view immediately; init can still be called afterwards on request.View.
			var request = MonoView.Create<ConfirmDialog>();
			request.View.Show();
			return request;
		}
    }
}

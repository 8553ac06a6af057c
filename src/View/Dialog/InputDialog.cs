/*
 * Text-entry dialog. init sets the message and title, stores the callbacks and sets the character
 * limit, and handleOK closes the dialog, then passes the entered text to the OK callback. Awake
 * loads the cancel and OK label sprites through ResourceManager.GetPath.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/InputDialog")]
    public class InputDialog : DialogBase
    {
        private System.Action<string> _okFunc = null;
        private System.Action _cancelFunc = null;

		public Text txt_content;
		public Text TopName;

        public Text InputText;
		
		protected override void Awake()
		{
            string path;
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            CachedTransform.Find("Info/btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("Info/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

        public void init(string content, string topname, int limitNum, System.Action<string> okFunc, System.Action cancelFunc)
        {
            this._okFunc = okFunc;
            this._cancelFunc = cancelFunc;
            txt_content.text = content;
            // InputText is the text child of the InputField, so the field is reached through its
            // parent. A limit of 0 means no limit in Unity's InputField.
            InputText.transform.parent.GetComponent<InputField>().characterLimit = limitNum;
            TopName.text = topname;

        }

        public void handleOK()
        {
            close();
            if (_okFunc != null)
                _okFunc(InputText.text);
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null)
                _cancelFunc();
        }

        public MonoView.CreateViewRequest<InputDialog> Create()
		{
			var request = MonoView.Create<InputDialog>();
			request.View.Show();
			return request;
		}
    }
}

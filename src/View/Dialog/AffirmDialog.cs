/*
 * Yes/no dialog with a title and a message. init stores the two callbacks and sets the texts, and
 * the OK and cancel handlers close the dialog before running the matching callback, either of
 * which may be null. Awake swaps in the button label sprites from paths built by
 * ResourceManager.GetPath. When CancelToUse is set, the cancel button is made non-interactable and
 * greyed with a material loaded from Resources.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/AffirmDialog")]
    class AffirmDialog : DialogBase
    {
        private string _content = null;
        private System.Action _okFunc = null;
        private System.Action _cancelFunc = null;

		public Text txt_content;
        public Text TopName;
		
		protected override void Awake()
		{
            string path;
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

        public void init(string content, string topname, Action okFunc, Action cancelFunc,bool CancelToUse)
        {
            this._content = content;
            this._okFunc = okFunc;
            this._cancelFunc = cancelFunc;
            // Both branches set the interactable flag and both materials, so the cancel button's
            // state depends only on this call.
            if (CancelToUse)
            {
                CachedTransform.FindChild("ItemTips/btns/useItem/cancel_btn").GetComponent<Button>().interactable = false;
                CachedTransform.FindChild("ItemTips/btns/useItem/cancel_btn").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                CachedTransform.FindChild("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                CachedTransform.FindChild("ItemTips/btns/useItem/cancel_btn").GetComponent<Button>().interactable = true;
                CachedTransform.FindChild("ItemTips/btns/useItem/cancel_btn").GetComponent<Image>().material = null;
                CachedTransform.FindChild("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().material = null;
            }
            txt_content.text = this._content;
            TopName.text = topname;
        }

        public void handleOK()
        {
            // Closing first means the callback runs with this dialog already closed.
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

        public MonoView.CreateViewRequest<AffirmDialog> Create()
		{
			// Creates the view through MonoView and shows it at once. The caller then reaches the
			// instance through request.View to call init.
			var request = MonoView.Create<AffirmDialog>();
			request.View.Show();
			return request;
		}
    }
}

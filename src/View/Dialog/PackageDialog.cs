/*
 * Shows a confirm dialog with a localized title, a content text and a number text, and calls one
 * of two optional callbacks. Awake sets the title and the Cancel and OK label sprites. init stores
 * the texts and callbacks and writes the texts to the labels. handleOK and handleCancel close the
 * dialog first and then call their callback if one was given.
 */
using System;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using UnityEngine;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/PackageDialog")]
    class PackageDialog : DialogBase
    {
        private string _content;
        private string _num;
        private Action _okFunc;
        private Action _cancelFunc;

        public Text txt_content;
        public Text txt_num;
        protected override void Awake()
        {
            base.Awake();
            CachedTransform.FindChild("Background/Back/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog", "packageTitle");
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            CachedTransform.Find("Cancel/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("Ok/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Replaces any earlier texts and callbacks; either callback may be null.
        /// </summary>
        public void init(string content, string num, Action okFunc, Action cancelFunc)
        {
            _content = content;
            _num = num;
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            txt_content.text = _content;
            txt_num.text = _num;
        }

        public void handleOK()
        {
            // The dialog closes before the callback runs, so the callback can open another dialog
            // without this one still showing.
            close();
            if (_okFunc != null)
            {
                _okFunc();
            }
        }

        public void handleCancel()
        {
            close();

            if (_cancelFunc != null)
            {
                _cancelFunc();
            }
        }

        /// <summary>
        /// Creates a ConfirmDialog view, shows it and returns the request.
        /// </summary>
        public CreateViewRequest<ConfirmDialog> Create()
        {
            CreateViewRequest<ConfirmDialog> request = MonoView.Create<ConfirmDialog>();
            request.View.Show();
            return request;

        }
    }
}

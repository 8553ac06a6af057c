/*
 * Shows a short tip whose background fits the text. Init sets the text width and sizes the
 * background around it. A click on the mask closes the dialog, and close goes straight to Dispose.
 * The callback runs in OnDestroy, so it fires however the view is destroyed.
 */
using System;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/TipsDialog")]
    public class TipsDialog : DialogBase
    {
        public Text TipsText;
        public Image Background;

        private Action _callback;

        public void Init(string showText,int width,Action callback)
        {
            _callback = callback;
            // The height of 100 is only a starting value; the wrapped height is read back from
            // preferredHeight below.
            TipsText.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 100);
            TipsText.text = showText;
            // Pads the background 30 wider and 20 taller than the text, e.g. width 300 and a
            // 48-high text give a 330×68 background.
            Background.GetComponent<RectTransform>().sizeDelta = new Vector2(width+30, TipsText.preferredHeight + 20);
        }

        protected override void OnDestroy()
        {
            if(_callback != null)
            {
                _callback();
            }
            base.OnDestroy();
        }

        protected override void Awake()
        {
            base.Awake();
            isClickMaskClose = true;
        }

        public override void close()
        {
            Dispose();
        }

        /// <summary>
        /// Creates a TipsDialog, shows it and returns the request.
        /// </summary>
        public CreateViewRequest<TipsDialog> Create()
        {
            CreateViewRequest<TipsDialog> request = MonoView.Create<TipsDialog>();
            request.View.Show();
            return request;

        }
    }
}

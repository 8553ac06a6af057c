/*
 * Shows a confirmation dialog for changing a society member's office. The dialog shows the
 * member's name, the old office and the new office. Awake sets the localized title and loads the
 * sprites for the cancel and confirm buttons. SetSocietyOfficeDlg fills the texts, stores the
 * callback and wires the buttons: OK runs the callback and then closes the dialog, and Cancel only
 * closes it.
 */
namespace Galletor.Hunter.View.Dialog
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Galletor.Hunter;
    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Manager;

    [RequirePrefab("GUI/Society/SocietyOfficeDlg")]
    public class SocietyOfficeDialog : DialogBase
    {
        /// <summary>
        /// Work to run when the change is confirmed; it is set by SetSocietyOfficeDlg and called
        /// from the OK handler.
        /// </summary>
        private Action _callback;
        public Text OfficeAfterTxt;
        public Text OfficeBeforeTxt;
        public Button OKbtn;
        public Text PlayerTipsTxt;
        public Button CancelBtn;

        protected override void Awake()
        {
            base.Awake();
            base.transform.FindChild("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "SocietyOffice");
            Sprite sprite = null;
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            sprite = Resources.Load<Sprite>(path);
            CachedTransform.Find("btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite = sprite;
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            sprite = Resources.Load<Sprite>(path);
            CachedTransform.Find("btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = sprite;
        }

        public void SetSocietyOfficeDlg(string name, string before, string after, Action callback)
        {
            // Puts the member name inside an orange color tag in the prompt, so rich text on
            // PlayerTipsTxt shows it highlighted.
            this.PlayerTipsTxt.text = string.Format("是否对<color=#FF7800>“{0}”</color>进行职位变更", name);
            this.OfficeAfterTxt.text = after;
            this.OfficeBeforeTxt.text = before;
            this._callback = callback;
            // The callback runs before close(), so its work starts while the dialog still exists.
            this.OKbtn.onClick.AddListener(delegate {
                this._callback();
                this.close();
            });
            this.CancelBtn.onClick.AddListener(new UnityAction(this.close));
        }
    }
}

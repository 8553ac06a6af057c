/*
 * Announces a new VIP level with localized texts and a button that opens the VIP dialog and then
 * closes this one.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using UnityEngine.UI;
using UnityEngine;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/VIPLvUpDialog")]
    public class VIPLvUpdialog:DialogBase
    {
        public Text VipLvText;
        public Button CheckBtn;

        public void Init(int lv)
        {
            VipLvText.text = LanguageSystem.Instance.getReplaceTxt("VIPLvUpdialog", "VipLvText", lv);
            // Clears earlier listeners so repeated Init calls do not open the VIP dialog more than
            // once.
            CheckBtn.onClick.RemoveAllListeners();
            CheckBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowVipDialog();
                close();
            });
        }

        protected override void Awake()
        {
            base.Awake();
            transform.FindChild("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("VIPLvUpdialog", "title");
            transform.FindChild("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("VIPLvUpdialog", "tips");
        }
    }
}

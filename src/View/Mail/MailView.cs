/*
 * Sets up the mail scene: after base setup, fills the top tip text from the "Mail"/"tips" entry;
 * it keeps references to the grid panel and mail-count text but sets neither itself.
 */
using UnityEngine;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Mail
{
    [RequirePrefab("GUI/Mail/MailView")]
    public class MailView : SceneBase
    {

        public  GameObject GridPanel;

        public  Text       MailNum;

        protected override void Awake()
        {
            base.Awake();
            if(this.transform != null)
            {
                this.transform.FindChild("MainPanel/TopTips/TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("Mail", "tips");
            }
        }
    }
}

/*
 * Places one manor marker on the guild map at the manor's static x and y. It shows the manor's
 * level and name and the holding guild from the server data. A player whose level is at least the
 * manor's level gets a clickable marker. Clicking fetches the manor's guild ranking and opens the
 * manor detail dialog with it.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorItem : MonoBehaviour
    {
        public Text ManorText;
        public Text HoldText;

        private SocietyManorVO _societyManorInfo;
        private JsonData _manorInfo;
        public void Init(JsonData manorInfo, SocietyManorVO SMInfo)
        {
            _societyManorInfo = SMInfo;
            _manorInfo = manorInfo;

            transform.localPosition = new Vector3(_societyManorInfo.x, _societyManorInfo.y);
            ManorText.text = string.Format("lv.{0} {1}", _societyManorInfo.lv, _societyManorInfo.name);
            // An empty guild name means nobody holds the manor, so the localized no-holder text is
            // shown.
            if (string.IsNullOrEmpty(_manorInfo["sociatyName"].GetType<string>()))
            {
                HoldText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHold");
            }
            else
            {
                HoldText.text = string.Format("<color=#E30BFD>[{0}]</color>", _manorInfo["sociatyName"].GetType<string>());
            }
            // A player below the manor level sees the marker greyed, and no click listener is
            // bound here.
            if (Singleton<UserModel>.Instance.Level < _societyManorInfo.lv)
            {
                GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                GetComponent<Button>().onClick.RemoveAllListeners();
                GetComponent<Button>().onClick.AddListener(ClickBtn);
            }
        }
        private void ClickBtn()
        {
            WWWForm data = new WWWForm();
            data.AddField("sid", _societyManorInfo.sid);
            HTTP.JsonAct("?act=GulidFight.getGulidRank", data, (ret) => {
                DialogSystem.Instance.ShowManorDetailDlg(_manorInfo, _societyManorInfo, ret.data["list"].asList());
            });
        }
    }
}

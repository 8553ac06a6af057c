/*
 * Shows one red-packet entry and lets the player grab it. Init reads the sender's name and the
 * packet id from the server JSON, fills the announcement text and hooks up the button. A click
 * sends that id to User.robRedBag and shows the diamonds won as a top message.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    public class RedPackctDetail : MonoBehaviour
    {
        public Text RedPackctText;
        public Button RobRedPackctButton;
        private int RedPackctID;
        void Awake()
        {
            var redpackcetPath = ResourceManager.GetPath(false, true, "Activity/qianghongbao");
            transform.Find("Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(redpackcetPath);
        }

        public void Init(JsonData info)
        {
            string name = info["name"].GetType<string>();
            RedPackctText.text = string.Format("土豪玩家<color=#57F10B>{0}</color>发了个大红包！",name);
            // Kept for the grab request; the JSON value must convert to an integer.
            RedPackctID = (int)info["id"];

            RobRedPackctButton.onClick.AddListener(RobRedPackct);
        }

        private void RobRedPackct()
        {
            WWWForm robForm = new WWWForm();
            robForm.AddField("id", RedPackctID);

            HTTP.JsonAct("?act=User.robRedBag", robForm, (GameResponse ret) =>
            {
                int diamond = (int)ret.data["diamond"];
                // The amount comes from the response's diamond field.
                Singleton<TopMsgController>.Instance.showMsg(string.Format("<color=#57F10B>抢到 {0} 钻</color>",diamond));
            },true);
        }

    }
}

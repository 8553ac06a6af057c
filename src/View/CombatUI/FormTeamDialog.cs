/*
 * Shows the player's team. Init builds one row per member through TeamMemberDetail, passing the
 * leader id, and wires the invite and leave buttons. Leaving asks for confirmation, closes the
 * dialog and then sends the quit request. Inviting sends the call request and, after the response,
 * closes the dialog and shows a confirmation.
 */
using UnityEngine;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.User;
using System;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/FormTeamView")]
    public class FormTeamDialog : DialogBase
    {
        public GameObject TMList;
        public Button InviteBtn;
        public Button ExitBtn;
        public Text TipsText;

        /// <summary>
        /// Leader id from TeamInfo, handed to every member row.
        /// </summary>
        int mTeamLeader;
        public void Init(JsonData TeamInfo, string ExpInfo)
        {
            mTeamLeader = (int)TeamInfo["teamLeader"];
            // ExpInfo is substituted into the localized team tips text.
            TipsText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "team tips", ExpInfo);
            UserVO[] users = TeamInfo["memberInfos"].GetType<UserVO[]>();
            for (int i = 0; i < users.Length; i++)
            {
                // Each member row is appended under TMList through CreateUi.
                GameObject go = CreateUi("GUI/CombatUI/FormTeamDetail", TMList);
                go.GetComponent<TeamMemberDetail>().InitDetail(users[i], mTeamLeader);
            }
            // Clearing first leaves exactly one listener per button even if Init runs again.
            InviteBtn.onClick.RemoveAllListeners();
            ExitBtn.onClick.RemoveAllListeners();
            InviteBtn.onClick.AddListener(InviteMemberBtn);
            ExitBtn.onClick.AddListener(ExitTeamBtn);
        }

        void ExitTeamBtn()
        {
            // The quit request is sent only from the confirmation callback.
            DialogSystem.Instance.ShowAffirmDialog("确认要退出当前队伍吗？", "退出队伍", new Action(() =>
            {
                // Closes before the request is sent, and the quit response is not read.
                close();
                HTTP.JsonAct("?act=Team.quit", null, ret =>
                {
                });
            }));
        }

        void InviteMemberBtn()
        {
            // The dialog closes and the success message shows only after the server responds.
            HTTP.JsonAct("?act=Team.teamCall",null ,ret=>
            {
                close();
                DialogSystem.Instance.ShowConfirmDialog("邀请发送成功");
            });
        }
        /// <summary>
        /// Instantiates a Resources prefab and parents it when a parent is given. It then resets
        /// local scale, position and rotation, and zeroes sizeDelta so the RectTransform's size
        /// matches its anchor area.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object prefab = Resources.Load(prefabPath);
            GameObject newObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (parent != null)
            {
                newObj.transform.SetParent(parent.transform);
            }
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localEulerAngles = Vector3.zero;
            newObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return newObj;
        }

        /// <summary>
        /// Each child is detached before Destroy, because Destroy is deferred and childCount would
        /// otherwise never fall.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform t = parentGameObject.transform.GetChild(0);
                t.SetParent(null);
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }
        protected override void Awake()
        {
            // Clicking the mask outside the dialog closes it.
            isClickMaskClose = true;
            base.Awake();
            CachedTransform.FindChild("TopName/name").GetComponent<Text>().text =Singleton<LanguageSystem>.Instance.getText("combatUI", "TeamTitle");
			// The exit and invite button label sprites are resolved through
			// ResourceManager.GetPath before loading.
			string path = Manager.ResourceManager.GetPath (false, true, "Common/WenZi/zi-tuichuduiwu");
			CachedTransform.Find ("BtnList/ExitBtn/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite>(path);
			path = Manager.ResourceManager.GetPath (false, true, "CombatUI/yaoqingduiyou");
			CachedTransform.Find ("BtnList/InviteBtn/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Creates and shows the dialog. Create does not call Init, so member rows appear only once
        /// Init is called on request.View.
        /// </summary>
        public MonoView.CreateViewRequest<FormTeamDialog> Create()
        {

            var request = MonoView.Create<FormTeamDialog>();
            request.View.Show();
            return request;
        }
    }
}

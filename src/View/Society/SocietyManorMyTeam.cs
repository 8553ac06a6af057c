/*
 * Shows the player's current manor team. While enabled, it listens to
 * SocietyManorModel.ChangedEvent and re-runs Init on each change. Init rebuilds one row per team
 * member, shows the team score and sets the buttons. If the model reports no team, it hands back
 * to the manor panel's team list for the current map. Awake sets the model that OnEnable
 * subscribes to, so it must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
namespace Galletor.Hunter.View.Society
{
    public class SocietyManorMyTeam : MonoBehaviour
    {
        public GameObject TeamGrid;
        public Button StartBattleBtn;
        public Button ExitTeamBtn;
        public Text ScoreText;

        private SocietyManorModel _model;

        /// <summary>
        /// Subscribed only while the object is active, so a hidden panel is not rebuilt when the
        /// model changes.
        /// </summary>
        private void OnEnable()
        {
            _model.ChangedEvent += Init;
        }
        private void OnDisable()
        {
            _model.ChangedEvent -= Init;
        }
        private void Awake()
        {
            string assetName = ResourceManager.GetPath(false, true, "Society/zi_kszd");
            StartBattleBtn.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(assetName);
            assetName = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            ExitTeamBtn.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(assetName);

            _model = Singleton<SocietyManorModel>.Instance;
        }
        public void Init()
        {
            // Without a team, the manor panel shows the team list for the current map instead of
            // this view.
            if (!_model.hasTeam)
            {
                SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(_model.GetCurrentMap());
                return;
            }
            // Old rows are destroyed first so that repeated Init calls do not stack rows.
            DisplayUtils.DestoryAllChildren(TeamGrid.transform);
            foreach (ManorMemberVO member in _model.TeamMemberList.memberList)
            {
                GameObject memberGo = DisplayUtils.CreateUiToParent("GUI/SOciety/Manor/ManorTeamMemberDetail", TeamGrid.transform);
                memberGo.GetComponent<ManorTeamMember>().Init(member, _model.GetLeaderId());
            }
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "teamScore") + "\n" + _model.TeamMemberList.score;
            SetButton();
        }
        private void SetButton()
        {
            // Only the leader can start a match. The leader id is matched by comparing its string
            // form with the user's Uid, and everyone else has the button hidden.
            if (_model.GetLeaderId().ToString() == Singleton<UserModel>.Instance.Uid)
            {
                StartBattleBtn.gameObject.SetActive(true);
                StartBattleBtn.onClick.RemoveAllListeners();
                StartBattleBtn.onClick.AddListener(() =>
                {
                    _model.StartMatch();
                });
            }
            else {
                StartBattleBtn.gameObject.SetActive(false); ;
            }
            // Every member, leader or not, gets the exit button bound to the model's ExitTeam.
            ExitTeamBtn.onClick.RemoveAllListeners();
            ExitTeamBtn.onClick.AddListener(_model.ExitTeam);
        }
    }
}

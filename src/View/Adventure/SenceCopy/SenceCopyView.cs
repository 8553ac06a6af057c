/*
 * Runs a dungeon-copy screen with three panels: a scene list, the team list for the chosen scene,
 * and the member list of the joined team. ShowChild turns on only the panel at the given index.
 * SetData shows the scene list when the incoming sid is 0 and the member panel otherwise, and
 * stores the sweep cost. Button handlers send requests through the shared SenceCopyModel
 * singleton, whose callbacks return into ShowTeams, ShowMembers or SetData. _curSid carries the
 * selected scene between panels and is read by the create, quit, fight and battle-end handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    public class SenceCopyView : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance of this view shares the one model it gets when the class is
        /// first used.
        /// </summary>
        private static readonly SenceCopyModel _model = Singleton<SenceCopyModel>.Instance;

        /// <summary>
        /// Order matters: ShowSences, ShowTeams and ShowMembers activate indexes 0, 1 and 2 in
        /// turn.
        /// </summary>
        public GameObject[] ContentChildren;

        void Awake()
        {
            // Swaps each button's label image for a sprite resolved by ResourceManager.GetPath;
            // every Find path must exist in the prefab, or GetComponent runs on null and throws.
            Transform trans = transform;
            //主界面标签
            string path = ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu");
            trans.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-zhaohuanduiyou");
            trans.Find("Content/Member/Btn_Invite/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //开始挑战
            path = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-kaishitiaozhan");
            trans.Find("Content/Member/Btn_Fight/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //一键扫荡
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-yijiansaodang");
            trans.Find("Content/Sence/Btn_MopUp/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            // 退出队伍
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            trans.Find("Content/Member/Btn_Quit/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Start()
        {
            // Listeners are added once in Start, while model events are tied to OnEnable/OnDisable
            // instead.
            Btn_CreateTeam.onClick.AddListener(OnCreateTeamClick);
            Btn_Fight.onClick.AddListener(OnFightClick);
            Btn_Invite.onClick.AddListener(OnInviteClick);
            Btn_Quit.onClick.AddListener(OnQuitClick);
            Btn_MopUp.onClick.AddListener(SenceMopUp);
        }
        //界面数据
        public void SetData(SenceCopyVO senceVO)
        {
            // A sid of 0 selects the scene list; any other value is taken as the scene whose
            // members are shown, and ShowMembers stores it in _curSid.
            if (senceVO.sid == 0)
            {//显示场景列表
                ShowSences(senceVO.list);
            }
            else
            {//显示队伍列表
                ShowMembers(senceVO.sid, senceVO.memberList);
            }
            // Kept for SenceMopUp, which puts this cost into its confirmation text.
            mopUpDiamond = senceVO.mopupDiamond;
            // Hooks OnBattleEnd so the model can report a finished fight back to this view.
            _model.SetCallback(OnBattleEnd);
        }
        private void ShowChild(int index)
        {
            for (int i = 0; i < ContentChildren.Length; i++)
            {
                // With three children and index 1, child 1 is shown and children 0 and 2 are
                // hidden; an index outside the array hides them all.
                ContentChildren[i].SetActive(i == index);
            }
        }
        //显示副本列表
        private int _curSid;
        private int mopUpDiamond = 0;
        public Transform TF_List;
        public Button Btn_MopUp;
        public void ShowSences(SenceCopyItemVO[] senceVOs)
        {
            // Old items are removed first so repeated calls rebuild the list instead of stacking
            // entries.
            DisplayUtils.DestoryAllChildren(TF_List);
            foreach (SenceCopyItemVO vo in senceVOs)
            {
                SenceCopyItem item = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceItem", TF_List).GetComponent<SenceCopyItem>();
                item.SetData(vo);
                // Only scenes the player's level reaches get a click handler; a scene with
                // limit_level 30 and a level-25 player is listed but not clickable.
                if (vo.Config.limit_level <= Singleton<UserModel>.Instance.Level)
                {
                    ButtonExt btn = item.gameObject.AddComponent<ButtonExt>();
                    btn.onClickExt += OnSenceItemClick;
                }
            }
            ShowChild(0);
        }
        //场景副本点击
        public void OnSenceItemClick(GameObject go)
        {
            // A LastTime below 1 shows the daily-limit dialog and leaves _curSid unchanged.
            if (go.GetComponent<SenceCopyItem>().LastTime < 1)
            {
                DialogSystem.Instance.ShowConfirmDialog("今日次数已用完");
                return;
            }
            // Set before the request so ShowTeams can title the panel with this scene.
            _curSid = go.GetComponent<SenceCopyItem>().Sid;
            _model.RequestTeamList(_curSid, ShowTeams);
        }
        void SenceMopUp()
        {
            // After the player confirms a successful sweep, RequestMain reloads the main data and
            // SetData rebuilds whichever panel it selects.
            string txtContent = Singleton<LanguageSystem>.Instance.getReplaceTxt("Adventure", "SenceCopyMopUp", mopUpDiamond);
            string title = Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep");
            DialogSystem.Instance.ShowAffirmDialog(txtContent,title,
                () =>
                {
                    _model.SenceMopUp(() =>
                    {
                        Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
                    });
                });
        }
        //显示队伍列表
        public Transform TF_TeamList;
        public Button Btn_CreateTeam;
        public Text Txt_TeamTitle;
        public void ShowTeams(SenceCopyTeamVO[] sctvs)
        {
            // Unlike the scene list, every team item gets a click handler, with no level check.
            DisplayUtils.DestoryAllChildren(TF_TeamList);
            foreach (var item in sctvs)
            {
                SenceCopyTeamItem scti = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyTeamItem", TF_TeamList).GetComponent<SenceCopyTeamItem>();
                scti.SetData(item);//显示信息
                ButtonExt btn = scti.gameObject.AddComponent<ButtonExt>();
                btn.onClickExt += OnSenceTeamItemClick;
            }
            // Reads _curSid and uses the config without a null check, so _curSid must name a known
            // scene; OnQuitClick also returns here.
            Txt_TeamTitle.text = string.Format("{0}-队伍", Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            ShowChild(1);
        }
        void OnSenceTeamItemClick(GameObject go)
        {
            SenceCopyTeamItem sctm = go.GetComponent<SenceCopyTeamItem>();
            SenceCopyTeamVO scv = sctm.SenceCopyTeamVO;
            if (scv == null)
                return;
            // A locked team prompts for a four-digit password and joins with what the player
            // types; an open team joins with an empty password.
            if (scv.isLock)
            {//弹出密码加入队伍
                DialogSystem.Instance.ShowInputDialog("请输入四位密码", "组队密码", 4, (string pswd) =>
                {
                    JoinTeam(scv.teamId, pswd);
                });
            }
            else//直接加入队伍
            {
                JoinTeam(scv.teamId, string.Empty);
            }
        }
        void JoinTeam(long teamId, string pswd)
        {
            _model.RequestJoinTeam(teamId, pswd, (SenceMemberVO[] scv) =>
            {
                // The monster queue is built from the scene config before the member panel
                // appears, so it is ready before a fight starts.
                SenceCopyConfig config = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);//提前把怪物队列生成
                _model.SetFightQueue(config.monster_id);
                ShowMembers(_curSid, scv);
            });
        }
        //创建队伍按钮
        void OnCreateTeamClick()
        {
            // Does nothing until a scene has been picked from the list.
            if (_curSid == 0)
                return;
            var dlg = SenceCopyTeamCreateDialog.Create(_curSid);
            dlg.Btn_Create.onClick.AddListener(() =>
            {
                string powerStr = dlg.Input_Power.text.Trim();
                // An empty power field becomes 0; " 1500 " trims to "1500" and parses to 1500.
                int power = string.IsNullOrEmpty(powerStr) ? 0 : int.Parse(powerStr);
                string pswd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswd))
                {
                    pswd = string.Empty;
                }
                // The server's reply is a full SenceCopyVO, so SetData, with a nonzero sid, moves
                // to the member panel.
                Singleton<SenceCopyModel>.Instance.RequestCreateTeam(_curSid, power, pswd, (SenceCopyVO scv) =>
                {
                    dlg.close();
                    SetData(scv);
                });
            });
            DialogSystem.Instance.Show(dlg);
        }
        //显示队伍
        public Transform Tf_MemberList;
        public Button Btn_Invite;
        public Button Btn_Fight;
        public Button Btn_Quit;
        public Text Txt_MemberTitle;
        public void ShowMembers(int sid, SenceMemberVO[] vos)
        {
            // Stored here so the quit, fight and battle-end handlers use the scene shown,
            // including when SetData comes from a server reply.
            _curSid = sid;
            Txt_MemberTitle.text = string.Format("{0}-队伍", Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            DisplayUtils.DestoryAllChildren(Tf_MemberList);
            foreach (SenceMemberVO vo in vos)
            {
                SenceCopyMemberItem item = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyMemberItem", Tf_MemberList).GetComponent<SenceCopyMemberItem>();
                item.SetData(vo);
            }
            ShowChild(2);
        }
        //退出队伍按钮
        void OnQuitClick()
        {
            // Leaving the team goes back to the team list of the same scene.
            _model.RequestQuitTeam(_curSid, ShowTeams);
        }
        //邀请按钮
        void OnInviteClick()
        {
            _model.RequestInvite(() =>
            {
                Singleton<TopMsgController>.Instance.showMsg("邀请已发送");
            });
        }
        //开始挑战按钮
        void OnFightClick()
        {
            // Nothing is sent when the combat controller reports that a special combat can't
            // start.
            if (!CombatUIController.Instance.CanCombatSpecial)
                return;
            // The request is sent before the config lookup, so a missing config only skips setting
            // the monster queue.
            _model.RequestFight();
            SenceCopyConfig config = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
            if (config == null)
                return;
            _model.SetFightQueue(config.monster_id);
        }
        //队伍人数变化，刷新界面
        void OnMemberChange(bool isFull)
        {
            // Refreshes only while the view is visible in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
            }
        }
        void OnBattleEnd()
        {
            // With no selected scene or no config, no result dialog is shown; otherwise it shows
            // the scene's name with its exp and gold rewards.
            if (_curSid == 0)
                return;
            SenceCopyConfig config = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
            if (config == null)
                return;
            DialogSystem.Instance.ShowSenceCopyEndDlg(config.name, config.rew_exp, config.rew_gold);
        }
        protected void OnEnable()
        {
            // Paired with the removal in OnDisable so the model stops calling into a hidden view.
            _model.MemberChanged += OnMemberChange;
        }
        protected void OnDisable()
        {
            _model.MemberChanged -= OnMemberChange;
        }
    }
}

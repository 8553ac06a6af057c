/*
 * Drives the abattoir tab by switching among three panels: a main panel with award icons and a
 * team-creation entry, a paged list of open teams, and the member panel of the user's team. Init
 * shows the member panel when the shared AbattoirModel singleton holds an AbattoirVO, and the main
 * panel otherwise. Team actions (create, join, fast join, exit, start matching) all go through the
 * model. While the view is enabled, the model's ChangedEvent reruns UpdateMember, which falls back
 * to the main panel once AbattoirVO is null. Button listeners are removed before they are added,
 * so repeated redraws do not stack handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Adventure.SenceCopy;

namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirView : MonoBehaviour
    {
        /// <summary>
        /// The field initializer reads the singleton once, and every method below works on this
        /// same model instance.
        /// </summary>
        private AbattoirModel _model = Singleton<AbattoirModel>.Instance;
        #region 不是队伍时
        /// <summary>
        /// 不是队伍时的界面
        /// </summary>
        public GameObject MainGO;
        public GameObject AwardItemList;
        public Button Btn_CreateTeam;
        public Text NotOpenText;
        #endregion

        /// <summary>
        /// 是队伍时的界面
        /// </summary>
        public GameObject TeamListGrid;
        /// <summary>
        /// 有队伍的超级监狱界面
        /// </summary>
        public GameObject AbattoirTeamGO;
        public Button AbattoirCreateBtn;
        public Button FastAddTeamBtn;

        public Text PageText;
        public Button PageLeftBtn;
        public Button PageRightBtn;

        public Text ScoreText;

        /// <summary>
        /// 当前第几页队伍
        /// </summary>
        private int currentPage;

        void Awake()
        {
            // These button captions are sprites, not text, loaded from a path built by
            // ResourceManager.GetPath.
            transform.Find("Content/Main/Btn_SignUp/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_chaungjianduiwu"));
            transform.Find("Content/AddMember/Btn_ScoreRank/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_jifengpaiming"));
            transform.Find("Content/AddMember/BtnList/Btn_StartBattle/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_kaishipipei"));
            transform.Find("Content/AddMember/BtnList/Btn_ExitTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu"));

            transform.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu"));

            transform.FindChild("Content/Main/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");
            transform.FindChild("Content/Main/MiddlePanel/Top/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "ruleTitle");
            transform.FindChild("Content/Main/MiddlePanel/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "rule");
            transform.FindChild("Content/Main/NotOpen").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "notOpen");

            transform.FindChild("Content/Team/Title/Txt_Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");
            transform.FindChild("Content/AddMember/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");

            // MemberGrid needs at least three children here, or GetChild throws. Each slot starts
            // with the empty-slot caption, and UpdateMember reuses the same three children.
            for (int i = 0; i < 3; i++)
            {
                MemberGrid.transform.GetChild(i).FindChild("AddMember/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "no member");
            }
        }

        public void Init()
        {
            // A non-null AbattoirVO carries the current team's member list, so the member panel is
            // shown instead of the main panel.
            if (_model.AbattoirVO != null)
            {
                UpdateMember();
            }
            else
            {
                SetAbattoirMain();
            }
        }
        /// <summary>
        /// 显示主界面
        /// </summary>
        private void SetAbattoirMain()
        {
            MainGO.SetActive(true);
            AddMemberGO.SetActive(false);
            AbattoirTeamGO.SetActive(false);

            SetItem();


            // When the mode is closed, the create button is hidden and only the not-open text
            // shows. When it is open, a click first requests the team list, and ShowTeams runs
            // only as that request's callback.
            if (_model.IsOpen)
            {
                Btn_CreateTeam.gameObject.SetActive(true);
                NotOpenText.gameObject.SetActive(false);
                Btn_CreateTeam.onClick.RemoveAllListeners();
                Btn_CreateTeam.onClick.AddListener(() => {
                    _model.RequestTeamList(ShowTeams);
                });
            }
            else
            {
                Btn_CreateTeam.gameObject.SetActive(false);
                NotOpenText.gameObject.SetActive(true);
            }
        }

        private void SetItem()
        {
            // Old icons are destroyed first so that reopening the main panel does not duplicate
            // them. A null AwardItem leaves the list empty.
            DisplayUtils.DestoryAllChildren(AwardItemList.transform);
            string[] items = _model.AwardItem;
            if (items == null)
                return;
            for (int i = 0; i < items.Length; i++)
            {
                // Each entry is itemId_num with an optional third level field. For example,
                // "1001_5_3" gives itemId 1001, num 5 and level 3. An entry with fewer than two
                // parts, or with non-numeric parts, throws on the index or on Parse.
                string[] _item = items[i].Split(new[] {"_" }, System.StringSplitOptions.RemoveEmptyEntries);
                PackageInfoVO infoVo = new PackageInfoVO();
                infoVo.itemId = int.Parse(_item[0]);
                infoVo.num = int.Parse(_item[1]);
                if (_item.Length > 2)
                    infoVo.level = int.Parse(_item[2]);
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", AwardItemList.transform);
                go.GetComponent<ItemIconView>().Init(infoVo, (item, extra) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(item, null, PropsController.PropsButton.NullBtn);
                });
            }
        }

       /// <summary>
        /// 显示队伍界面
        /// </summary>
        public void ShowTeams()
        {
            MainGO.SetActive(false);
            AddMemberGO.SetActive(false);
            AbattoirTeamGO.SetActive(true);

            // Every entry into the team list starts again at page 1.
            currentPage = 1;
            CreateTeamList();
            // The score line is the localized label followed directly by the model's currentScore.
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("Adventure", "AbattoirScore") + _model.currentScore;
            AbattoirCreateBtn.onClick.RemoveAllListeners();
            AbattoirCreateBtn.onClick.AddListener(CreateTeamClick);

            FastAddTeamBtn.onClick.RemoveAllListeners();
            FastAddTeamBtn.onClick.AddListener(_model.FastAddTeam);

            PageLeftBtn.onClick.RemoveAllListeners();
            PageLeftBtn.onClick.AddListener(LeftBtnClick);

            PageRightBtn.onClick.RemoveAllListeners();
            PageRightBtn.onClick.AddListener(RightBtnClick);
        }

        private void CreateTeamList()
        {
            // 控制当前页
            if (currentPage == 1)
                PageLeftBtn.gameObject.SetActive(false);
            else
                PageLeftBtn.gameObject.SetActive(true);
            // The page count is the ceiling of count divided by 10. For example, 25 teams give 25
            // / 10 + 1 = 3 pages, 20 teams give exactly 2, and 0 teams give 0, which hides the
            // right button on page 1.
            int teamPage = _model.AbattoirTeams.Length % 10 == 0 ? _model.AbattoirTeams.Length / 10 : _model.AbattoirTeams.Length / 10 + 1;
            if (currentPage < teamPage)
                PageRightBtn.gameObject.SetActive(true);
            else
                PageRightBtn.gameObject.SetActive(false);

            DisplayUtils.DestoryAllChildren(TeamListGrid.transform);

            // Page p covers indices (p - 1) * 10 through p * 10 - 1 and stops early at the end of
            // the array. For example, page 3 of 25 teams shows indices 20 to 24.
            for (int i = (currentPage - 1) * 10; i < currentPage * 10; i++)
            {
                if (i >= _model.AbattoirTeams.Length)
                    break;
                SenceCopyTeamItem tmi = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyTeamItem", TeamListGrid.transform).GetComponent<SenceCopyTeamItem>();
                tmi.SetData(_model.AbattoirTeams[i]);
                // Rows are rebuilt on every page change. Each new row gets its own ButtonExt,
                // whose click hands the row's GameObject to OnSenceTeamItemClick.
                ButtonExt btnExt = tmi.gameObject.AddComponent<ButtonExt>();
                btnExt.onClickExt = btnExt.onClickExt + OnSenceTeamItemClick;
            }
            PageText.text = currentPage.ToString();

        }

        /// <summary>
        /// Each arrow is visible only when another page exists in that direction, which keeps
        /// currentPage at 1 or more and never past the last page.
        /// </summary>
        void LeftBtnClick()
        {
            currentPage--;
            CreateTeamList();
        }

        void RightBtnClick()
        {
            currentPage++;
            CreateTeamList();
        }

        private void OnSenceTeamItemClick(GameObject go)
        {
            SenceCopyTeamItem item = go.GetComponent<SenceCopyTeamItem>();
            SenceCopyTeamVO info = item.SenceCopyTeamVO;

            // A row whose item holds no team data ignores the click.
            if (info == null)
                return;
            // A locked team asks for a four-character password in an input dialog and joins only
            // once one is entered. An open team joins at once with an empty password.
            if (info.isLock)
            {
                DialogSystem.Instance.ShowInputDialog("请输入四位密码", "组队密码", 4, (pswd) =>
                {
                    _model.AddTeam(info.teamId, pswd);
                });
            }
            else
            {
                _model.AddTeam(info.teamId, string.Empty);
            }
        }

        private void CreateTeamClick()
        {
            // A new dialog is created on each click, so the listener added here belongs to that
            // dialog alone.
            AbattoirCreateTeamDlg dlg = AbattoirCreateTeamDlg.Create();
            dlg.Btn_Create.onClick.AddListener(() =>
            {
                string power = dlg.Input_Power.text.Trim();
                // An empty power field becomes 0, while non-numeric text makes int.Parse throw.
                int _power = string.IsNullOrEmpty(power)?0:int.Parse(power) ;
                string pswd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswd))
                {
                    pswd = string.Empty;
                }
                _model.CreateTeam(_power, pswd);
                // The dialog closes as soon as the create request is handed to the model, without
                // waiting for a result.
                dlg.close();
            });
            DialogSystem.Instance.Show(dlg);
        }

        #region 队伍信息界面
        public GameObject AddMemberGO;
        public GameObject MemberGrid;
        public Button Btn_ScoreRank;
        public Button Btn_StartBattle;
        public Button Btn_ExitTeam;

        /// <summary>
        /// 显示队伍成员
        /// </summary>
        public void UpdateMember()
        {
            // This method is also reached through ChangedEvent, so once AbattoirVO is null the
            // view returns to the main panel.
            if(_model.AbattoirVO == null)
            {
                SetAbattoirMain();
                return;
            }
            MainGO.SetActive(false);
            AbattoirTeamGO.SetActive(false);
            AddMemberGO.SetActive(true);

            // Members fill the first slots in list order. The remaining slots, up to three, get
            // null, which marks them as empty for AbattoirMemberView. A memberList longer than
            // three runs GetChild out of range.
            for (int i = 0; i < _model.AbattoirVO.memberList.Length; i++)
            {
                AbattoirMemberVO member = _model.AbattoirVO.memberList[i];
                MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(member, _model.GetLeaderId());
            }
            for (int i = _model.AbattoirVO.memberList.Length; i < 3; i++)
            {
                MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(null, _model.GetLeaderId());
            }

            SetButton();
        }

        /// <summary>
        /// 获取监狱积分排行
        /// </summary>
        private void GetRank()
        {
            DialogSystem.Instance.ShowAbattoirRankDlg(_model.GetCurrentUserInfo());
        }

        private void SetButton()
        {
            // The leader id is compared as a string with the user's Uid. Only the leader sees and
            // can use the start-match button.
            if (_model.GetLeaderId().ToString() == Singleton<UserModel>.Instance.Uid)
            {
                Btn_StartBattle.gameObject.SetActive(true);
                Btn_StartBattle.onClick.RemoveAllListeners();
                Btn_StartBattle.onClick.AddListener(() =>
                {
                    _model.StartMatch();
                });
            }
            else
            {
                Btn_StartBattle.gameObject.SetActive(false);
            }
            // The exit and rank buttons are wired for every member, leader or not.
            Btn_ExitTeam.onClick.RemoveAllListeners();
            Btn_ExitTeam.onClick.AddListener(_model.ExitTeam);
            Btn_ScoreRank.onClick.RemoveAllListeners();
            Btn_ScoreRank.onClick.AddListener(GetRank);
        }
        #endregion

        void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means the singleton model only calls
            // UpdateMember while this view is active.
            _model.ChangedEvent += UpdateMember;
        }

        void OnDisable()
        {
            _model.ChangedEvent -= UpdateMember;
        }
    }
}

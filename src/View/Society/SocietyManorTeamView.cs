/*
 * Shows one manor's teams ten to a page and lets the player create or join a team. Init stores the
 * manor sid, makes it the model's current map, sets up the page arrows and asks the server for the
 * team list. The reply fills _SMTeamList, and SetList draws the current page. The arrow handlers
 * only change page and redraw. Creating and joining pass the player's input on to
 * SocietyManorModel.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Framework.Common;
using System;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using System.Linq;
using LitJson;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorTeamView : MonoBehaviour
    {
        public GameObject TeamGrid;
        public Text TitleText;
        public Button CreateTeamBtn;
        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;

        /// <summary>
        /// Set only by the getTeamList reply in Init, and SetList reads it.
        /// </summary>
        private List<SocietyManorTeamVO> _SMTeamList;
        /// <summary>
        /// Zero-based page index; the label shows page + 1.
        /// </summary>
        private int page;
        private int sid;

        public void Init(int sid)
        {
            SocietyManorVO info = Singleton<StaticHttpData>.Instance.GetSocietyManorBySid(sid);
            Singleton<SocietyManorModel>.Instance.SetCurrentMap(sid);
            TitleText.text = info.name;
            this.sid = sid;
            page = 0;
            // Clearing listeners before adding them keeps repeated Init calls from stacking
            // handlers, so one click moves exactly one page.
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightClick);
            WWWForm data = new WWWForm();
            data.AddField("sid", sid);
            HTTP.JsonAct("?act=GulidFight.getTeamList", data, (ret) => 
            {
                // The reply replaces the whole list, and the page stays at the 0 that Init set.
                _SMTeamList = ret.data["list"].GetType<SocietyManorTeamVO[]>().ToList();
                SetList();
            });

            CreateTeamBtn.onClick.RemoveAllListeners();
            CreateTeamBtn.onClick.AddListener(CreateTeamClick);
        }
        private void SetList()
        {
            PageText.text = (page + 1).ToString();
            LeftBtn.gameObject.SetActive(true);
            RightBtn.gameObject.SetActive(true);
            if (page < 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            // The last page index is (Count - 1) / 10 in integer division. With 25 teams that is
            // 24 / 10 = 2, so the right arrow hides on page 2. With no teams, -1 / 10 is 0 in C#,
            // so it hides on page 0.
            if (page >= (_SMTeamList.Count - 1) / 10)
            {
                RightBtn.gameObject.SetActive(false);
            }
            // The previous page's items are destroyed before this page's items are built.
            DisplayUtils.DestoryAllChildren(TeamGrid.transform);

            for (int i = 0; i < 10; i++)
            {
                // Page p covers indexes p*10 to p*10+9, and the loop stops early on a short last
                // page.
                if (page*10+i>=_SMTeamList.Count)
                {
                    break;
                }

                GameObject teamGo = DisplayUtils.CreateUiToParent("GUI/Society/Manor/ManorTeamItem", TeamGrid.transform);
                teamGo.GetComponent<ManorTeamItem>().Init(_SMTeamList[page * 10 + i], AddTeamClick);
            }
        }
        private void LeftClick()
        {
            page--;
            SetList();
        }
        private void RightClick()
        {
            page++;
            SetList();
        }
        private void CreateTeamClick()
        {
            ManorCreateTeamDlg dlg = ManorCreateTeamDlg.Create();

            dlg.Btn_Create.onClick.AddListener(() =>
            {
                string str = dlg.Input_Power.text.Trim();
                // An empty power field counts as 0, and any other text goes through int.Parse.
                int power = string.IsNullOrEmpty(str) ? 0 : int.Parse(str);
                string passwd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(passwd))
                {
                    passwd = string.Empty;
                }
                Singleton<SocietyManorModel>.Instance.CreateTeam(sid, power, passwd);
                dlg.close();
            });
            DialogSystem.Instance.Show(dlg);
        }

        private void AddTeamClick(SocietyManorTeamVO info)
        {
            // A team with haspasswd 0 is joined at once with an empty password. Any other team
            // asks for a password first and joins with what is entered.
            if (info.haspasswd == 0)
            {
                Singleton<SocietyManorModel>.Instance.AddTeam(info.teamId, string.Empty);
            }
            else
            {
                DialogSystem.Instance.ShowInputDialog(Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "input_pwd"), Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "team_pwd"), 4, (string pwd) =>
                {
                    Singleton<SocietyManorModel>.Instance.AddTeam(info.teamId, pwd);
                }, null);
            }
        }

        /// <summary>
        /// Awake sets the create button's child Image sprite from a resource path.
        /// </summary>
        private void Awake()
        {
            string assetName = ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu");
            CreateTeamBtn.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(assetName);

        }
    }
}

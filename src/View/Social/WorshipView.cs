/*
 * Drives the worship leaderboard screen, with six category tabs, ten rows per page and a counter
 * of players worshipped. ShowFirstPage binds all button handlers and selects a tab, and SetButton
 * marks that tab and calls Init. Init fetches the category's ranking, the uids already worshipped
 * and the user's own rank in one request, then redraws the rows, pager, counter and own rank. The
 * rows are WorshipRankDetail instances that read the worshipped list through GetWorshipTime and
 * append to it with SetWorshipTime, so the view and its rows share that list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Image = UnityEngine.UI.Image;

namespace Galletor.Hunter.View.Social
{
    public class WorshipView : MonoView
    {
        public Button LevelBtn;
        public Button BattleNumBtn;
        public Button LikewiseBtn;
        public Button EternalBtn;
        public Button MountBtn;
        public Button GodHoodBtn;
        public GameObject RankListGrid;
        public Text MyRankText;
        public Text LastWorshipTimeText;
        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;
        /// <summary>
        /// The whole ranking for the current category, held in memory; each page is a slice of it.
        /// </summary>
        private List<WorshipVO> currentList;
        /// <summary>
        /// Uids already worshipped, as sent by the server and extended locally; its length is both
        /// the counter and the rows' limit.
        /// </summary>
        private List<long> WorshipList;
        private int myRank;
        private WorshipType currentType;
        /// <summary>
        /// 1-based page number, reset to 1 whenever a category loads.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// The tab currently marked by its Select child, or null until the first SetButton.
        /// </summary>
        private GameObject chooseBtn;

        protected override void Awake()
        {
            // Only five tab labels get a sprite here; MountBtn keeps whatever its prefab shows.
            CachedTransform.Find("BtnGrid/LevelBtn/Image").GetComponent<Image>().sprite=Resources.Load<Sprite>(ResourceManager.GetPath(false,true,"Activity/zi_dengji"));
            CachedTransform.Find("BtnGrid/GodHoodBtn/Image").GetComponent<Image>().sprite=Resources.Load<Sprite>(ResourceManager.GetPath(false,true,"Activity/zi_shenge"));
            CachedTransform.Find("BtnGrid/LikewiseBtn/Image").GetComponent<Image>().sprite=Resources.Load<Sprite>(ResourceManager.GetPath(false,true,"Activity/zi_shenqi"));
            CachedTransform.Find("BtnGrid/EternalBtn/Image").GetComponent<Image>().sprite=Resources.Load<Sprite>(ResourceManager.GetPath(false,true,"Activity/zi_shenshou"));
            CachedTransform.Find("BtnGrid/BattleNumBtn/Image").GetComponent<Image>().sprite=Resources.Load<Sprite>(ResourceManager.GetPath(false,true,"Activity/zi_zhanli"));
        }

        public void ShowFirstPage(WorshipType type = WorshipType.lv)
        {
            // Rebinds every tab and pager handler before selecting the requested tab.
            OnBind();
            switch (type)
            {
                case WorshipType.lv:
                    SetButton(LevelBtn.gameObject, WorshipType.lv);
                    break;
                case WorshipType.fight:
                    SetButton(BattleNumBtn.gameObject, WorshipType.fight);
                    break;
                case WorshipType.likewise:
                    SetButton(LikewiseBtn.gameObject, WorshipType.likewise);
                    break;
                case WorshipType.mount:
                    SetButton(MountBtn.gameObject, WorshipType.mount);
                    break;
                case WorshipType.eternal:
                    SetButton(EternalBtn.gameObject, WorshipType.eternal);
                    break;
                case WorshipType.godhood:
                    SetButton(GodHoodBtn.gameObject, WorshipType.godhood);
                    break;
            }
        }

        private void Init(WorshipType type)
        {
            currentType = type;
            currentPage = 1;
            WWWForm formData = new WWWForm();
            // The category goes to the server as its enum name, so WorshipType.lv is sent as "lv".
            formData.AddField("type", type.ToString());
            HTTP.JsonAct("?act=Ranking.main", formData, ret =>
            {
                // Order matters in this callback: SetRankGrid needs both lists, and the rows it
                // creates read WorshipList to decide which ones start greyed.
                currentList = ret.data["list"].GetType<WorshipVO[]>().ToList();
                WorshipList = ret.data["worship"].GetType<long[]>().ToList();
                myRank = (int) ret.data["myrank"];
                SetRankGrid();
                SetPage();
                SetWorshipTime();
                SetMyRank();
            });
        }

        private void SetPage()
        {
            // Rounds up, so 25 entries give 3 pages and 20 give 2. An empty list gives 0 pages,
            // which hides both arrows and shows 1/0.
            int totalPage = currentList.Count % 10 == 0 ? currentList.Count / 10 : currentList.Count / 10 + 1;
            // Hiding the arrow at either end is what keeps currentPage within 1..totalPage, since
            // the click handlers do not check bounds.
            if (currentPage >= totalPage)
            {
                RightBtn.gameObject.SetActive(false);
            }else
            {
                RightBtn.gameObject.SetActive(true);
            }

            if (currentPage == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }else
            {
                LeftBtn.gameObject.SetActive(true);
            }

            PageText.text = string.Format("{0}/{1}", currentPage, totalPage);
        }

        private void SetMyRank()
        {
            // A rank of 0 or below shows the localized not-on-list text in red.
            if (myRank > 0)
            {
                MyRankText.text = string.Format("<color=#57F10B>{0}</color>", myRank);
            }
            else
            {
                MyRankText.text = string.Format("<color=#E41401>{0}</color>", Singleton<LanguageSystem>.Instance.getText("activity", "not on list"));
            }
        }
        public int GetWorshipTime()
        {
            return WorshipList.Count;
        }
        public void SetWorshipTime(long uid=0)
        {
            // A uid of 0 only redraws the counter, while any other uid is appended first. The
            // counter turns red from 10 entries on, the same point at which WorshipRankDetail
            // refuses further worship.
            if (uid!=0)
            {
                WorshipList.Add(uid);
            }
            string color = "#57F10B";
            if (WorshipList.Count > 9)
            {
                color = "#E41401";
            }
            LastWorshipTimeText.text = string.Format(Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "worship time", color, WorshipList.Count));
        }
        private void SetRankGrid()
        {
            DisplayUtils.DestoryAllChildren(RankListGrid.transform);
            // Page 2 starts at index 10 and creates rows 10–19 with ranks 11–20, stopping early on
            // a short last page.
            int startIndex = (currentPage - 1) * 10;
            for (int i = startIndex; i < startIndex + 10; i++)
            {
                if (i >= currentList.Count)
                {
                    break;
                }
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Social/Worship/WorshipRankDetail", RankListGrid.transform);
                // A row starts greyed when its uid is already in WorshipList.
                go.GetComponent<WorshipRankDetail>().Init(currentType, currentList[i], WorshipList.Contains(currentList[i].uid),i + 1, this);
            }
        }

        private void ClickLeftBtn()
        {
            // The left arrow is hidden on page 1, so this never goes below 1.
            currentPage--;
            SetPage();
            SetRankGrid();
        }

        private void ClickRightBtn()
        {
            currentPage++;
            SetPage();
            SetRankGrid();
        }

        private void SetButton(GameObject btn, WorshipType type)
        {
            // Clicking the already-selected tab does nothing while the view is active and enabled;
            // when it is not, the same tab reloads.
            if (chooseBtn == btn && isActiveAndEnabled) return;
            if (chooseBtn != null)
            {
                chooseBtn.transform.FindChild("Select").gameObject.SetActive(false);
            }
            chooseBtn = btn;
            chooseBtn.transform.FindChild("Select").gameObject.SetActive(true);
            Init(type);
        }

        protected void OnBind()
        {
            #region 按钮
            // RemoveAllListeners before each AddListener keeps repeated ShowFirstPage calls from
            // stacking duplicate handlers.
            LevelBtn.onClick.RemoveAllListeners();
            LevelBtn.onClick.AddListener(() => { SetButton(LevelBtn.gameObject, WorshipType.lv); });
            BattleNumBtn.onClick.RemoveAllListeners();
            BattleNumBtn.onClick.AddListener(() => { SetButton(BattleNumBtn.gameObject, WorshipType.fight); });
            LikewiseBtn.onClick.RemoveAllListeners();
            LikewiseBtn.onClick.AddListener(() => { SetButton(LikewiseBtn.gameObject, WorshipType.likewise); });
            EternalBtn.onClick.RemoveAllListeners();
            EternalBtn.onClick.AddListener(() => { SetButton(EternalBtn.gameObject, WorshipType.eternal); });
            MountBtn.onClick.RemoveAllListeners();
            MountBtn.onClick.AddListener(() => { SetButton(MountBtn.gameObject, WorshipType.mount); });
            GodHoodBtn.onClick.RemoveAllListeners();
            GodHoodBtn.onClick.AddListener(() => { SetButton(GodHoodBtn.gameObject, WorshipType.godhood); });
            #endregion

            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);
        }
    }
}

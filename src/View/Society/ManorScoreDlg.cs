/*
 * Shows a society's team scores in one manor as a paged list, ten teams per page. Init stores the
 * ids, resets to the first page and wires the arrow buttons. Each arrow moves the page and calls
 * SetList. SetList updates the controls, clears the grid and asks SocietyManorModel for that
 * page's range. The model hands the teams to GetPageInfo, which adds one ScoreDetail row per team.
 */
using Galletor.Hunter.Framework.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    [RequirePrefab("GUI/Society/Manor/ManorScoreDlg")]
    public class ManorScoreDlg : DialogBase
    {
        public GameObject Grid;
        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;

        /// <summary>
        /// The page index is zero-based. Init resets it, and only the arrow handlers change it.
        /// </summary>
        private int page;

        private int _sid;
        private int _sociatyId;
        private string _societyName;
        private int _maxteam;

        public void Init(int sid, int sociatyId, string societyName, int maxteam)
        {
            _sid = sid;
            _sociatyId = sociatyId;
            _societyName = societyName;
            _maxteam = maxteam;
            page = 0;
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightClick);
            transform.FindChild("TitleText").GetComponent<Text>().text = string.Format("[{0}]", _societyName);
            SetList();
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

        private void SetList()
        {
            // The label shows the page one-based, so page 0 displays as "1".
            PageText.text = (page + 1).ToString();
            LeftBtn.gameObject.SetActive(true);
            RightBtn.gameObject.SetActive(true);
            // The left arrow is hidden on the first page, so the page can never go below 0.
            if (page < 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            // Integer division sets the last index. With 25 teams, 25 / 10 = 2, so pages 0 to 2
            // can be reached (shown as 1 to 3), and the right arrow hides on page 2.
            if (page >= _maxteam / 10)
            {
                RightBtn.gameObject.SetActive(false);
            }

            // Old rows are destroyed before the request, so the callback only has to add the new
            // page.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            // The range bounds are page*10 and (page+1)*10, so page 1 asks for 10 to 20.
            Singleton<SocietyManorModel>.Instance.GetSociatyScoreDetail(_sid, _sociatyId, page * 10, (page + 1) * 10, GetPageInfo);
        }

        private void GetPageInfo(List<SocietyManorTeamVO> teamList)
        {
            foreach (var Info in teamList)
            {
                // One ScoreDetail row is added per returned team. Each row also gets the society
                // name passed to Init.
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Society/Manor/ScoreDetail", Grid.transform);
                obj.GetComponent<ScoreDetail>().Init(Info, _societyName);
            }
        }
    }
}

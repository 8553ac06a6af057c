/*
 * Loads the society list from the server and shows it ten rows per page, with left and right
 * buttons to move between pages. Init resets to page 1, wires the buttons and requests
 * Sociaty.main. The response callback stores the array and calls SetGrid. Each page turn changes
 * the page index and calls SetGrid again, which rebuilds the page label, the arrow visibility and
 * the grid rows from the stored array.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/SocietyListDialog")]
    public class SocietyListDlg : DialogBase
    {
        public GameObject Grid;
        public Button LeftBtn;
        public Button RightBtn;
        public Text PageText;

        /// <summary>
        /// 1-based page index; SetGrid uses it both to pick the slice of the list and to decide
        /// which arrows are shown.
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// Assigned only in the Sociaty.main callback, and SetGrid reads it, so the grid and the
        /// page buttons depend on that response having arrived.
        /// </summary>
        private SocietyVO[] list;
        public void Init()
        {
            _currentPage = 1;

            // Listeners are cleared before adding, so repeated Init calls do not stack handlers
            // and one click moves exactly one page.
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftBtnClick);

            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightBtnClick);

            HTTP.JsonAct("?act=Sociaty.main", null, ret =>
            {
                list = ret.data["list"].GetType<SocietyVO[]>();
                SetGrid();
            });
        }

        private void SetGrid()
        {
            if(_currentPage == 1){
                LeftBtn.gameObject.SetActive(false);
            }else{
                LeftBtn.gameObject.SetActive(true);
            }

            // Ceiling division at 10 per page: 23 entries gives 23 % 10 = 3, so 23 / 10 + 1 = 3
            // pages. An empty list gives 0 pages, and the label then reads "1/0".
            int pageCount = list.Length % 10 == 0 ? list.Length / 10 : list.Length / 10 + 1;
            // Because this tests >= rather than ==, the right arrow is also hidden when pageCount
            // is 0.
            if (_currentPage >= pageCount)
            {
                RightBtn.gameObject.SetActive(false);
            }else{
                RightBtn.gameObject.SetActive(true);
            }

            PageText.text = string.Format("{0}/{1}", _currentPage, pageCount);

            // Rows from the previous page are destroyed first so pages do not pile up in the grid.
            DisplayUtils.DestoryAllChildren(Grid.transform);

            // Page 3 covers indices 20 to 29; with 23 entries the break at 23 leaves three rows.
            for (int i = (_currentPage - 1) * 10; i < _currentPage * 10; i++)
            {
                if (i >= list.Length)
                    break;
                GameObject temp = DisplayUtils.CreateUiToParent("GUI/Society/SocietyDlgDetail",Grid.transform);
                temp.transform.FindChild("Name").GetComponent<Text>().text = string.Format("<color=#57F10B>Lv{0}</color> <color=#E30BFD>{1}</color>", list[i].level, list[i].name);
                temp.transform.FindChild("MemberNum").GetComponent<Text>().text = string.Format("({0}/100)", list[i].memberNum);
                temp.transform.FindChild("BattleAll/Num").GetComponent<ImgStrView>().SetValue(list[i].fightVal, false, ImgStrView.PivotType.Left);
            }
        }

        private void LeftBtnClick()
        {
            // Only the hidden left arrow on page 1 stops the index from going below 1.
            _currentPage--;
            SetGrid();
        }

        private void RightBtnClick()
        {
            // Only the hidden right arrow on the last page stops the index from passing pageCount.
            _currentPage++;
            SetGrid();

        }

        protected override void Awake()
        {
            base.Awake();
            transform.FindChild("Apply/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "SocietyList");
        }
    }
}

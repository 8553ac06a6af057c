/*
 * Drives the leaderboard screen. Show opens the view and selects a tab through the tab bar, whose
 * change handler calls ShowTab to fetch that tab's data from LeaderboardModel. The total list is
 * paged, and _totalPage tracks the last page actually displayed so that Prev and Next step from
 * it. Each model request takes a callback that pushes the result into the view.
 */
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.View.Leaderboard;

namespace Galletor.Hunter.Controller.Leaderboard
{
    public class LeaderboardController : BasicSceneController<LeaderboardView>
    {
        private static readonly LeaderboardController mInstance = new LeaderboardController();

        public static LeaderboardController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 天榜引导未完成
        /// </summary>
        public bool arena_guide = false;

        /// <summary>
        /// Taken when the shared instance is constructed and never reassigned here.
        /// </summary>
        private LeaderboardModel _model = Singleton<LeaderboardModel>.Instance;

        private int _totalPage;

        /// <summary>
        /// 登录后
        /// </summary>
        public void Init()
        {
            _totalPage = 0;
        }

        /// <summary>
        /// 打开天榜，显示 type 页
        /// </summary>
        public void Show(LeaderboardType type)
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            if (!View.SBar.IsInited)
            {
                View.SBar.Init();
                View.SBar.SelectedChanged += () => ShowTab((LeaderboardType)View.SBar.SelectedIndex); // 现在就要选中第一页，所以在界面的Start绑定之前先挂上
            }
            View.SBar.SetSelectIndex((int)type);
        }

        protected override void OnBind(LeaderboardView view)
        {
            base.OnBind(view);
            view.Btn_Refresh.onClick.AddListener(() => _model.RequestChallenge(true, View.UpdateChallengeView));
            view.Btn_Outbreak.onClick.AddListener(() => _model.RequestOutbreak(View.UpdateOutbreak));
            view.Btn_OutBreakImg.onClick.AddListener(View.ShowOutBreakTips);
            view.Btn_Prev.onClick.AddListener(() =>
            {
                // Prev stops at page 0.
                if (_totalPage > 0)
                {
                    ShowTotalPage(_totalPage - 1);
                }
            });
            // Next has no upper limit here; running past the last page is handled inside
            // ShowTotalPage.
            view.Btn_Next.onClick.AddListener(() => ShowTotalPage(_totalPage + 1));
        }

        private void ShowTab(LeaderboardType type)
        {
            View.Show(type);
            // Other tab types only switch the view and load nothing here.
            switch (type)
            {
                case LeaderboardType.Challenge:
                    _model.RequestChallenge(false, View.UpdateChallengeView);
                    break;
                case LeaderboardType.TotalList:
                    ShowTotalPage(0);
                    break;
            }
        }

        private void ShowTotalPage(int page)
        {
            _model.RequestTotalList(page, list =>
            {
                // An empty page after the first is dropped. For example, on page 2 Next requests
                // page 3, gets no rows, and both _totalPage and the view stay on page 2. An empty
                // page 0 is still shown.
                if (list.Count == 0 && page > 0)
                {
                    return;
                }
                // _totalPage moves only when a response is shown, so two quick Next clicks before
                // a reply both request the same page.
                _totalPage = page;
                View.UpdateTotalView(list, page);
            });
        }
    }
}

/*
 * Holds the activity screen's buttons and panels, which are set in the Inspector. Buttons and
 * Panels list them in the same order, so index i of one belongs with index i of the other; index
 * 7, for example, pairs RedBagBtn with RedBagPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Activity
{
    /// <summary>
    /// 活动界面：上方一排活动按钮，下方显示选中的活动
    /// </summary>
    [RequirePrefab("GUI/Activity/ActivityView")]
    public class ActivityView : SceneBase
    {
        public Button CloseBtn;

        public Button SevenLoginBtn;
        public Button MonthLoginBtn;
        public Button SingleRebateBtn;
        public Button ConsumeRebateBtn;
        public Button ArtifactReturnBtn;
        public Button ExchangeGiftBtn;
        public Button DestinyChestBtn;
        public Button RedBagBtn;

        public SevenLoginView SevenLoginView;
        public MonthDateLoginView MonthDateLoginView;
        public SingleRebateView SingleRebateView;
        public ConsumeRebateView ConsumeRebateView;
        public ArtifactReturnView ArtifactReturnView;
        public ExchangeGiftView ExchangeGiftView;
        public DestinyChestView DestinyChestView;
        public RedBagPanel RedBagPanel;

        /// <summary>
        /// 按钮与面板一一对应
        /// </summary>
        public Button[] Buttons
        {
            get
            {
                // A new activity must take the same position here and in Panels, or the pairing
                // shifts.
                return new Button[] { SevenLoginBtn, MonthLoginBtn, SingleRebateBtn, ConsumeRebateBtn,
                    ArtifactReturnBtn, ExchangeGiftBtn, DestinyChestBtn, RedBagBtn };
            }
        }

        /// <summary>
        /// Each call builds a new array; any field left unassigned shows up as a null entry. The
        /// element type is MonoBehaviour because the panels are of different classes.
        /// </summary>
        public MonoBehaviour[] Panels
        {
            get
            {
                return new MonoBehaviour[] { SevenLoginView, MonthDateLoginView, SingleRebateView, ConsumeRebateView,
                    ArtifactReturnView, ExchangeGiftView, DestinyChestView, RedBagPanel };
            }
        }
    }
}

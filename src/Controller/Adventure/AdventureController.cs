/*
 * Runs the adventure screen. A tab bar picks one of seven modes. Each pick is checked against the
 * player's level and that mode's unlock level. If it passes, the matching model is asked for its
 * data, and the view switches to that mode once the data is back. Three flags (tower, unlimited
 * boss, copy) drive red-dot notices: changing one pushes that flag's own notice and recomputes the
 * HUD activity button. Init registers validators with ShowIconTipsController so it can read these
 * flags and the world boss state later.
 */
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;
using LitJson;
using System;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.Question;

namespace Galletor.Hunter.Controller.Adventure
{
    public class AdventureController : BasicSceneController<AdventureView>
    {
        #region Fields
        public bool huanjing_guide;

        /// <summary>
        /// Backing fields for the tower, unlimitedBoss and senceCopy properties. Write through the
        /// properties, not these fields, or the icon notices are not pushed.
        /// </summary>
        private bool _tower;
        private bool _unlimitedBoss;
        private bool _senceCopy;//副本

        /// <summary>
        /// 当前展示的奇遇类型
        /// </summary>
        private ModuleEnum _type = ModuleEnum.Questions;

        /// <summary>
        /// Order matches the tab bar's indices: tab i shows AdventureTypes[i]. Show maps type to
        /// index with Array.IndexOf, and SBar_SelectedChanged maps back. For example, Endless is
        /// index 3, and a type not in this array gives IndexOf -1.
        /// </summary>
        public readonly ModuleEnum[] AdventureTypes = new ModuleEnum[] {
            ModuleEnum.Questions,
            ModuleEnum.Tower,
            ModuleEnum.WorldBoss,
            ModuleEnum.Endless,
            ModuleEnum.SenceCopy,
            ModuleEnum.Abattoir,
            ModuleEnum.VIPSence
        };
        #endregion

        #region Public methods

        /// <summary>
        /// Created once when the type is initialized. The Instance property returns it.
        /// </summary>
        private static readonly AdventureController mInstance = new AdventureController();

        /// <summary>
        /// Stores the type first, so that Show() selects that tab.
        /// </summary>
        public void Show(ModuleEnum type)
        {
            _type = type;
            Show();
        }

        public override void Show()
        {
            View.Show();

            HUDController.Instance.SetHudState(
                HUDViewState.PlayerBar
                | HUDViewState.TopBtns
                | HUDViewState.Bottom
                );

            // Wires the bar only the first time. Removing each handler before adding it keeps a
            // single subscription.
            if (!View.SBar.IsInited)
            {
                View.SBar.Init();
                View.SBar.SelectedChanged -= SBar_SelectedChanged;
                View.SBar.SelectedChanged += SBar_SelectedChanged;
                View.SBar.ValidateAction -= ValidateType;
                View.SBar.ValidateAction += ValidateType;
            }

            // Selecting the tab is what leads to SBar_SelectedChanged loading data. The default
            // _type, Questions, selects index 0.
            View.SBar.SetSelectIndex(Array.IndexOf(AdventureTypes, _type));
        }

        /// <summary>
        /// Tab-switch guard. It returns false and shows a dialog when the player's level is below
        /// the mode's unlock level. VIPSence, and any type without a case, leaves vo null. A null
        /// lookup result is allowed through too. Example: level 12 against unlock_lv 15 shows the
        /// dialog and returns false. Level 15 returns true.
        /// </summary>
        private bool ValidateType(int index)
        {
            var curPlayerLevel = Singleton<UserModel>.Instance.Level;
            UnlockSystemVO vo = null;

            ModuleEnum viewType = AdventureTypes[index];
            switch (viewType)
            {
                case ModuleEnum.WorldBoss:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                    break;
                case ModuleEnum.Tower:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower);
                    break;
                case ModuleEnum.Endless:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless);
                    break;
                case ModuleEnum.SenceCopy:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy);
                    break;
                case ModuleEnum.Questions:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Questions);
                    break;
                case ModuleEnum.Abattoir:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Abattoir);
                    break;
                default:
                    break;
            }
            if (vo != null && curPlayerLevel < vo.unlock_lv)
            {
                // Message built from the system name and its unlock level.
                DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！", vo.system, vo.unlock_lv));

                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs after the bar accepts a new index. Most modes request data and call ShowViewType
        /// only inside the model's callback, so the view switches once data arrives. Questions
        /// calls RequestMain without a callback and updates and shows the view right away. VIPSence
        /// makes no request at all.
        /// </summary>
        private void SBar_SelectedChanged()
        {
            _type = AdventureTypes[View.SBar.SelectedIndex];

            switch (_type)
            {
                case ModuleEnum.WorldBoss:
                    Singleton<WorldBossModel>.Instance.RequestMain(ShowViewType);
                    break;

                case ModuleEnum.Tower:
                    Singleton<TowerModel>.Instance.RequestMain(() =>
                    {
                        View.TowerView.SetData(Singleton<TowerModel>.Instance.CurTowerVO);
                        ShowViewType();
                    });
                    break;

                case ModuleEnum.Endless:
                    Singleton<EndlessModel>.Instance.RequestMain(() =>
                    {
                        View.EndlessView.SetData(Singleton<EndlessModel>.Instance._endlessVO);
                        View.EndlessView.FirstGetEndlessInfo();
                        ShowViewType();
                    });
                    break;
                case ModuleEnum.SenceCopy:
                    // This callback gets the copy data as its argument instead of reading it back
                    // from the model.
                    Singleton<SenceCopyModel>.Instance.RequestMain((SenceCopyVO senceVOs) =>
                    {
                        View.SenceCopyView.SetData(senceVOs);
                        ShowViewType();

                    });
                    break;
                case ModuleEnum.Questions:
                    {
                        Singleton<QuestionsModel>.Instance.RequestMain();
                        View.QuestionsView.UpdateView();
                        ShowViewType();
                        break;
                    }
                case ModuleEnum.Abattoir:
                    {
                        Singleton<AbattoirModel>.Instance.RequestMain(() =>
                            {
                                View.AbattoirView.Init();
                                ShowViewType();
                            });
                        break;
                    }
                case ModuleEnum.VIPSence:
                    View.VipSenceView.Show();
                    ShowViewType();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads _type when it runs, not when the request was made. If the tab changes again before
        /// an earlier response arrives, that response shows the newer _type.
        /// </summary>
        private void ShowViewType()
        {
            View.Show(_type);
        }

        #endregion

        #region ICallReceiver
        /// <summary>
        /// World boss notice. It is true only if the player has reached the world boss unlock
        /// level, the boss is in its open time, and it is not killed. The jd argument is ignored.
        /// </summary>
        public bool ValidateShowTipNotic(JsonData jd)
        {
            // 世界BOSS开启时间显示
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
            {
                return false;
            }
            return Singleton<WorldBossModel>.Instance.IsBossOpenTime && !Singleton<WorldBossModel>.Instance.IsKilled;
        }

        /// <summary>
        /// HUD adventure notice. The world boss unlock level gates every flag. Example: a player
        /// below that level gets false even when tower is true.
        /// </summary>
        public bool ValidateHUDAdventure(JsonData jd)
        {
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
            {
                return false;
            }

            // Passing null is fine because the callee ignores its argument. That call repeats the
            // level check.
            return ValidateShowTipNotic(null) || tower || unlimitedBoss || senceCopy;
        }
        #endregion

        #region Properties

            // 通天塔副本
        public bool tower
        {
            get { return _tower; }
            // Acts only on a real change. It pushes the Adventure_Tower notice, then recomputes
            // the HUD activity button from every flag.
            set
            {
                if (_tower != value)
                {
                    _tower = value;
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_Tower.ToString(), _tower);
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), ValidateHUDAdventure(null));
                }
            }
        }
            // 无限BOSS副本
        public bool unlimitedBoss
        {
            get { return _unlimitedBoss; }
            // Same change-only pattern as tower, for the Adventure_UnlimitedBoss notice.
            set
            {
                if (_unlimitedBoss != value)
                {
                    _unlimitedBoss = value;
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString(), _unlimitedBoss);
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), ValidateHUDAdventure(null));
                }
            }
        }
        //副本
        public bool senceCopy
        {
            get { return _senceCopy; }
            // Same change-only pattern, for the Adventure_SenceCopy notice.
            set
            {
                if (_senceCopy!= value)
                {
                    _senceCopy = value;
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString(), _senceCopy);
                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), ValidateHUDAdventure(null));
                }
            }

        }
        /// <summary>
        /// 获取单例
        /// </summary>
        public static AdventureController Instance
        {
            get { return mInstance; }
        }
        #endregion


        /// <summary>
        /// Registers a validator for each button name. The three flag lambdas ignore their argument
        /// and read the properties when called, so they see later changes.
        /// </summary>
        public void Init()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), ValidateHUDAdventure);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_Top_WorldBossBtn.ToString(), ValidateShowTipNotic);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString(), (JsonData date) => { return senceCopy; });
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_Tower.ToString(), (JsonData date) => { return tower; });
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString(), (JsonData date) => { return unlimitedBoss; });
        }
    }
}

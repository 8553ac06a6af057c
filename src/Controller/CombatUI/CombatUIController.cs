using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Galletor.Framework;
using Galletor.Framework.Log;
using Galletor.Hunter;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.View.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.TopMsg;
using static UnityEngine.Object;

namespace Galletor.Hunter.Controller.CombatUI
{
    /// <summary>
    /// 战斗界面控制
    /// </summary>
    public class CombatUIController : BasicSceneController<CombatUIView>
    {
        /// <summary>
        /// Backing store for the current mode; read and write it through `_curCombatType` so that
        /// the button layout stays in sync.
        /// </summary>
        private CombatType _combatType;

        /// <summary>
        /// Remaining quick-fight uses. It is decremented locally during the tutorial, raised by
        /// `VipLvChange`, and overwritten by the server's remainNum after each quick fight.
        /// </summary>
        public int QuickFightNum;

        /// <summary>
        /// 战斗中传入的类型。设置的时候会刷新部分界面
        /// </summary>
        public CombatType CurCombatType { get { return _curCombatType; } set { _curCombatType = value; } }
        /// <summary>
        /// Every assignment, including the reset to `Normal` in `Clear` and at the end of each
        /// Give* coroutine, runs `ShowBtnUse`, so the buttons follow the mode without separate
        /// calls.
        /// </summary>
        private CombatType _curCombatType
        {
            get
            {
                return this._combatType;
            }
            set
            {
                this._combatType = value;
                ShowBtnUse();
            }
        }

        /// <summary>
        /// 当前是否可以进行开启其他类型战斗，目前只有战斗状态可以
        /// </summary>
        public bool CanCombatSpecial
        {
            get
            {
                // Only `Normal` allows another fight to start. Reading this property also shows a
                // top message whenever it returns false, so callers get feedback just by checking
                // it.
                bool v_can = _curCombatType == CombatType.Normal ;
                if (!v_can)
                {
                    Singleton<Hunter.Controller.TopMsg.TopMsgController>.Instance.showMsg("当前正在挑战中，无法进行其他战斗");
                }
                return v_can;
            }
        }

        /// <summary>
        /// Plays a leaderboard challenge log, then resumes server-driven normal combat and calls
        /// `callback`. The callback is invoked without a null check, so callers must pass one.
        /// </summary>
        public IEnumerator GiveChallengeData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.Leaderboard;
            //播放战斗
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// 点击世界Boss播放战斗
        /// </summary>
        public IEnumerator GiveWorldBossData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.WorldBoss;
            //播放战斗
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            // Server playback resumes only when the log has win == 1; on any other value
            // `PlayLogFromServer` stays disabled, because `ShowCombat` turned it off before
            // playing the log.
            if (log.win == 1)
            {
                FindObjectOfType<PlayLogFromServer>().enabled = true;
            }
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// 点击登天塔播放战斗
        /// </summary>
        public IEnumerator GiveTowerData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.Tower;
            //播放战斗
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            callback();
        }
        /// <summary>
        /// 无止尽战斗
        /// </summary>
        public IEnumerator GiveEndlessData(CombatLog log, System.Action callback, bool ishide)
        {
            // When `ishide` is true, the log is played directly by `CombatLogPlayer`, skipping
            // `ShowCombat`. That skips loading or showing the HUD and skips the team-button
            // subscription.
            _curCombatType = CombatType.Endless;
            if (ishide)
            {
                yield return M6Main.Instance.StartCoroutine(GameObject.FindObjectOfType<CombatLogPlayer>().Play(log));
            }
            else
            {
                yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            }
            // 有输赢
            if (log.win == 0)
            {
                FindObjectOfType<PlayLogFromServer>().enabled = true;
            }
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// 暗拍播怪状态结束后调用
        /// </summary>
        public void ContinueNormalCombat()
        {
            // Resumes idle combat without playing a log; the mode reset also restores the normal
            // button set.
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
        }

        /// <summary>
        /// 场景副本
        /// </summary>
        public IEnumerator GiveSenceCopyBossData(CombatLog log, bool isContinue, System.Action callback)
        {
            _curCombatType = CombatType.SenceCopy;

            // The win result is captured before playback so that it can gate the callback in the
            // final branch.
            bool _iswin = log.IsWin;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            // The model is refreshed first, so that `ShowFight(true)` below sees the state after
            // this fight.
            Singleton<SenceCopyModel>.Instance.SetSenceCopyInfo();
            // If the model has another fight to show, this coroutine ends while still in
            // `SenceCopy` mode, and that next fight is expected to continue the sequence.
            if (Singleton<SenceCopyModel>.Instance.ShowFight(true))
            {
                MLogger.Log("GiveSenceCopyBossData, 播放下一条");
            }
            else if (isContinue)
            {
                // With `isContinue`, the model is polled once per second until `ShowFight`
                // succeeds. The coroutine never returns to `Normal` itself in this branch.
                while (!Singleton<SenceCopyModel>.Instance.ShowFight(true))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {  
                MLogger.Log("GiveSenceCopyBossData, 没有下一条, 切回普通战斗");       
                FindObjectOfType<PlayLogFromServer>().enabled = true;
                _curCombatType = CombatType.Normal;
                // Only the last branch goes back to normal, and the callback runs only after a win
                // and when one was supplied.
                if (_iswin && callback != null)
                {
                    callback();
                }
            }          
        }

        /// <summary>
        /// 社交境界挑战播放战斗
        /// </summary>
        public IEnumerator GiveSocietySenceData(CombatLog log,bool showBuff, System.Action callback)
        {
            _curCombatType = CombatType.SocietySence;
            // The buff icon is shown only for this mode and is hidden again once the fight has
            // played.
            View.SocietyBuffIcon.gameObject.SetActive(true);
            if (!showBuff)
            {
                // Without the buff, the icon's child Image gets the grey material. With the buff,
                // the material is cleared back to the default.
                View.SocietyBuffIcon.transform.FindChild("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                View.SocietyBuffIcon.transform.FindChild("Image").GetComponent<Image>().material = null;
            }
            SocietyBuffClick(showBuff);
            //播放战斗
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            View.SocietyBuffIcon.gameObject.SetActive(false);
            callback();
        }

        void SocietyBuffClick(bool hasBuff)
        {
            // Existing listeners are removed first, so repeated society fights don't stack tooltip
            // handlers; the new closure captures the current `hasBuff`.
            View.SocietyBuffIcon.onClick.RemoveAllListeners();
            View.SocietyBuffIcon.onClick.AddListener(delegate
            {
                // Builds a rich-text tooltip from colour tags. The status line switches between
                // the activated and not-activated text depending on `hasBuff`.
                string str = string.Format("<color=#E30BFD>{0}</color> <color=#57F10B>{1}</color>\n", "强者光环", "500%");
                str += "效果说明：跟随强者的脚步全属性+500%\n";
                str += "持续时间：<color=#57F10B>本周</color>\n";
                if (hasBuff)
                    str += string.Format("{0}：<color=#57F10B>{1}</color>", "状态", "已激活");
                else
                    str += string.Format("{0}：<color=#E41401>{1}</color>", "状态", "未激活");
                DialogSystem.Instance.ShowTipsDialog(str);
            });
        }

        /// <summary>
        /// 屠魔塔的战斗
        /// </summary>
        /// <param name="log"></param>
        /// <param name="isContinue"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public IEnumerator GiveAbattoirBossData(CombatLog log, bool isContinue, System.Action callback)
        {
            _curCombatType = CombatType.Abattoir;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            
            // Same flow as `GiveSenceCopyBossData`, driven by `AbattoirModel`. If there is a next
            // fight the mode is left as `Abattoir`. With `isContinue` it polls every second.
            // Otherwise it returns to `Normal` and calls the callback without a null check.
            if (Singleton<AbattoirModel>.Instance.ShowFight(true))
            {
                MLogger.Log("GiveSenceCopyBossData, 播放下一条");
            }
            else if (isContinue)
            {
                while (!Singleton<AbattoirModel>.Instance.ShowFight(true))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                MLogger.Log("GiveSenceCopyBossData, 没有下一条, 切回普通战斗");
                FindObjectOfType<PlayLogFromServer>().enabled = true;
                _curCombatType = CombatType.Normal;
                callback();
            }  
        }

        /// <summary>
        /// Vip副本播放战斗
        /// </summary>
        public IEnumerator GiveVipSenceData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.VipSence;
            //播放战斗
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            callback();
        }


        /// <summary>
        /// With no log, it shows the idle combat screen and is skipped if already showing. With a
        /// log, it always runs and waits until `CombatLogPlayer` finishes playing it.
        /// </summary>
        public IEnumerator ShowCombat(CombatLog log=null)
        {
            // The guard only blocks repeated idle calls; a call with a log proceeds even while
            // combat is already on screen.
            if (isShowingCombat && log == null)
            {
                yield break;
            }
            isShowingCombat = true;

            if (CombatHud == null)
            {
                // Loads build scene index 1 additively when the HUD canvas cannot be found by
                // name.
                UnityEngine.Application.LoadLevelAdditive(1);
            }

            // 本来是异步加载,但暂时还没有完成.这里临时加个等待
            while (CombatHud == null)
            {
                // Polls every 0.1 s until the `CombatHud` lookup finds the canvas, so the code
                // below can assume it exists.
                yield return new WaitForSeconds(0.1f);
            }
            CombatMap.localPosition = Vector3.zero;
            CombatHud.GetComponent<Canvas>().enabled = true;

            RefreshTeamBtn();
            // This subscription keeps the team button icon current while combat is shown;
            // `hideCombat` removes it.
            Singleton<UserModel>.Instance.userVOChanged += RefreshTeamBtn;

            Show();

            //停掉战斗结束后开启的调用摄像机
            FindObjectOfType<UI3DCamera>().GetComponent<Camera>().enabled = false;

            //战斗
            if (log == null)
            {
                // 战斗状态且不在新手引导前三场
                if (_curCombatType == CombatType.Normal && (Singleton<UserModel>.Instance.NewHand >= 4 || Singleton<UserModel>.Instance.NewHand <= 0))            
                {
                    // Idle play from the server runs only in `Normal` mode and outside tutorial
                    // steps 1–3. For example, NewHand 2 or any non-Normal mode disables it, while
                    // NewHand 0 or 5 enables it.
                    FindObjectOfType<PlayLogFromServer>().enabled = true;
                }
                else
                {
                    FindObjectOfType<PlayLogFromServer>().enabled = false;
                }
            }
            else
            {
                // Server playback is paused so that only the supplied log plays.
                FindObjectOfType<PlayLogFromServer>().enabled = false;
                yield return M6Main.Instance.StartCoroutine(GameObject.FindObjectOfType<CombatLogPlayer>().Play(log));
            }
        }


        public void RefreshTeamBtn()
        {
            // Chooses sprite "0" when the user has no team (TeamId 0) and "1" otherwise.
            string path = ResourceManager.GetPath(false, true, "CombatUI/" + (Singleton<UserModel>.Instance.TeamId == 0 ? "0" : "1"));
            View.InviteBtn.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// 注意压栈
        /// </summary>
        public void hideCombat()
        {
            // The flag guard makes repeated calls harmless and keeps the unsubscribe matched with
            // the subscribe in `ShowCombat`.
            if (isShowingCombat)
            {
                isShowingCombat = false;

                CombatHud.GetComponent<Canvas>().enabled = false;          
                Singleton<UserModel>.Instance.userVOChanged -= RefreshTeamBtn;

                Hide();
                FindObjectOfType<UI3DCamera>().GetComponent<Camera>().enabled = true;
            }
        }

        /// <summary>
        /// 加速战斗
        /// </summary>
        public void AccelerateBattle()
        {
            //新手阶段
            if (Singleton<UserModel>.Instance.NewHand > 0 && Singleton<UserModel>.Instance.NewHand < 22)
            {
                // During tutorial steps 1–21, the button advances the tutorial and spends a local
                // use without asking the server or showing a dialog.
                NewHandsController.Instance.Step5();
                QuickFightNum--;
                return;
            }
            DialogSystem.Instance.ShowQuickFightDlg(() =>
            {
                // Checked inside the dialog callback, so the count is read when the player
                // confirms. Below 1, only the "quick fight end" message appears.
                if (QuickFightNum < 1)
                {
                    DialogSystem.Instance.ShowConfirmDialog(
                        Singleton<LanguageSystem>.Instance.getText("fight", "quick fight end"));
                }
                else
                {
                    HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Fight.quickFight", null, ret =>
                    {
                        // A null award leaves the count unchanged. Otherwise the server's
                        // remainNum replaces the local counter, the reward is shown, and the bag
                        // is reloaded.
                        if (ret.data["award"] != null)
                        {
                            QuickFightNum = (int)ret.data["award"]["remainNum"];
                            DialogSystem.Instance.ShowGetItemDialog(
                                ret.data["award"],
                                Singleton<LanguageSystem>.Instance.getText("fight", "quick fight"),
                                Singleton<LanguageSystem>.Instance.getText("common", "get item"), null);
                            //刷新背包列表
                            Singleton<PackageModel>.Instance.GetBag();
                        }
                    }, true, false);
                }
            });
        }

        public void VipLvChange(int changeLv)
        {
            // Adds the VIP level change to the remaining uses, for example 3 remaining plus a
            // change of 2 gives 5.
            QuickFightNum = QuickFightNum + changeLv;
        }

        /// <summary>
        /// 点击打boss列表
        /// </summary>
        private void GetBossList()
        {
            // Blocked outside `Normal` mode with a "战斗中" message.
            if (_curCombatType != CombatType.Normal)
            {
                Singleton<TopMsgController>.Instance.showMsg("战斗中");
                return;
            }
            else
            {
                DialogSystem.Instance.ShowBossList();
                // Tutorial steps 1–22 also advance the tutorial when the boss list opens.
                if (Singleton<UserModel>.Instance.NewHand > 0 && Singleton<UserModel>.Instance.NewHand < 23)//新手任务
                {
                    NewHandsController.Instance.ClickBG(string.Empty);
                }
            }
        }

        /// <summary>
        /// 地图Boss战是否继续
        /// </summary>
        public IEnumerator BossFight(CombatLog log)
        {
            // Plays a map boss log, then resumes server playback and normal mode. Unlike the Give*
            // methods, it takes no callback.
            _curCombatType = CombatType.MapBoss;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
        }

        private void ClickTeamBtn()
        {
            // TeamId 0 means the user has no team, so the button creates one; otherwise it opens
            // the team list.
            if (Singleton<UserModel>.Instance.TeamId == 0)
            {//创建队伍
                CreateTeam();
            }
            else
            {
                GetTeamList();
            }
        }

        /// <summary>
        /// 创建队伍
        /// </summary>
        private void CreateTeam()
        {
            HTTP.JsonAct("?act=Team.createTeam", null, ret =>
            {
                // After a successful creation, confirming the dialog opens the team list through
                // `GetTeamList`.
                DialogSystem.Instance.ShowConfirmDialog(
                    Singleton<LanguageSystem>.Instance.getText("fight", "team create success"), () =>
                    {
                        //显示队伍列表
                        GetTeamList();
                    });
            }, true, false);
        }

        /// <summary>
        /// 获取队伍列表
        /// </summary>
        private void GetTeamList()
        {
            HTTP.JsonAct("?act=Team.showTeamInfo", null, ret =>
            {
                // The team experience bonus is read as a string and passed to the dialog with the
                // team info.
                var teamAddExp = ret.data["teamAddExp"].GetType<string>();
                DialogSystem.Instance.ShowTeamList(ret.data["teamInfo"], teamAddExp);
            }, true, false);

        }

        /// <summary>
        /// 设置顶部信息栏
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="infotext">信息</param>
        public void SetInfoPanel(string title, string infotext)
        {
            View.InfoPanelGO.gameObject.SetActive(true);
            View.InfoTitle.text = title;
            View.InfoText.text = infotext;
        }

        /// <summary>
        /// Tracks whether the bottom bar is up. It starts true, so the first press slides it down.
        /// </summary>
        bool isShowBotton = true;
        void SetMoveBtn()
        {
            if (isShowBotton)
            {
                isShowBotton = false;
                View.MoveBtn.transform.localRotation = Quaternion.Euler(0, 0,  0);
                // Hiding moves the bar 161 local units down over 0.2 s and resets the arrow
                // rotation to 0°. For example, a bar at y = 0 moves to -161, and the next press
                // returns it to 0 with the arrow at 180°.
                float distanceY = View.BottonGO.transform.localPosition.y - 161;
                // The target is computed from the current position, so pressing again mid-tween
                // offsets from wherever the bar is at that moment.
                View.BottonGO.transform.DOLocalMoveY(distanceY, 0.2f);
            }
            else
            {
                isShowBotton = true;
                View.MoveBtn.transform.localRotation = Quaternion.Euler(0, 0, 180);
                float distanceY = View.BottonGO.transform.localPosition.y + 161;
                View.BottonGO.transform.DOLocalMoveY(distanceY, 0.2f);
            }
        }

        /// <summary>
        /// 申请队伍
        /// </summary>
        public void ApplyTeam(NormalChatData data)
        {
            DialogSystem.Instance.ShowAffirmDialog(
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "apply team", data.UName),
                        Singleton<LanguageSystem>.Instance.getText("fight", "apply team top"), () =>
                        {

                            // Sends the chat message's team id as form field teamId. The reply
                            // handler is empty, so success shows nothing here.
                            WWWForm form = new WWWForm();
                            form.AddField("teamId", data.TeamId);
                            HTTP.JsonAct("?act=Team.joinTeam", form, ret =>
                            {
                            }, true, false);
                        });
        }

        /// <summary>
        /// 冲榜活动
        /// </summary>
        public void ShowRankActiviBtn(bool show)
        {
            View.RankActiviBtn.gameObject.SetActive(show);
        }

        void ExitSpecialBattle()
        {
            // Clears the continuation flags on the world boss and endless models; the mode itself
            // is reset by the Give* coroutines when their playback ends.
            Singleton<WorldBossModel>.Instance.continueBossFight = false;
            Singleton<EndlessModel>.Instance.continueEndlessFight = false;
        }

        /// <summary>
        /// Set by `ShowCombat` and cleared by `hideCombat` and `Clear`; it keeps `ShowCombat` from
        /// re-running for an idle display.
        /// </summary>
        bool isShowingCombat = false;

        private Transform combatMap;
        public bool IsShowingCombat { get { return isShowingCombat; } }

        public Transform CombatMap
        {
            get
            {
                // Lazy lookup by name that caches the first hit and returns null until an object
                // named "Map" exists.
                if (combatMap == null && GameObject.Find("Map") != null)
                    combatMap = GameObject.Find("Map").transform;
                return combatMap;
            }
        }

        private Transform combatHud;
        public Transform CombatHud
        {
            get
            {
                // The same lazy lookup, for the HUD canvas loaded by `ShowCombat`. `ShowCombat`'s
                // wait loop depends on it returning null until the scene has loaded.
                if (combatHud == null && GameObject.Find("Canvas - CombatHud") != null)
                    combatHud = GameObject.Find("Canvas - CombatHud").transform;
                return combatHud;
            }
        }

        /// <summary>
        /// 根据模式设置顶部按钮显示
        /// </summary>
        private void ShowBtnUse()
        {
            // The leaderboard, tower, abattoir, world boss, endless and map boss cases reach the
            // HUD through the `CombatHud` property. The copy, society, VIP and `Normal` cases read
            // the cached field and skip the task panel when it is still null.
            switch (_curCombatType)
            {
                case CombatType.Leaderboard://闯榜
                case CombatType.Tower://登天塔
                case CombatType.Abattoir://屠魔塔
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    // Special fights collapse the task log panel, and `Normal` reopens it.
                    CombatHud.GetComponent<Galletor.Hunter.Combat.Huds.CombatHud>().TaskLog.closeTaskPanel(false);
                    break;

                case CombatType.WorldBoss://世界Boss
                case CombatType.Endless://无尽
                    // Only world boss and endless show the exit button, whose handler is
                    // `ExitSpecialBattle`.
                    View.ExitBtn.gameObject.SetActive(true);
                    View.InviteBtn.gameObject.SetActive(false);
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    CombatHud.GetComponent<Galletor.Hunter.Combat.Huds.CombatHud>().TaskLog.closeTaskPanel(false);
                    break;

                case CombatType.SenceCopy://场景副本
                case CombatType.SocietySence://社交境界
                case CombatType.VipSence://vip副本
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    if (combatHud != null)
                    {
                        combatHud.GetComponent<Galletor.Hunter.Combat.Huds.CombatHud>().TaskLog.closeTaskPanel(false);
                    }
                    break;

                case CombatType.MapBoss://地图Boss
                    View.FightBossBtn.gameObject.SetActive(false);
                    CombatHud.GetComponent<Galletor.Hunter.Combat.Huds.CombatHud>().TaskLog.closeTaskPanel(false);
                    break;

                case CombatType.Normal://其他
                    View.FightBossBtn.gameObject.SetActive(true);
                    View.AccelerateBtn.gameObject.SetActive(true);
                    View.InviteBtn.gameObject.SetActive(true);
                    // Returning to normal also hides the info panel filled by `SetInfoPanel` and
                    // hides the exit button.
                    View.InfoPanelGO.gameObject.SetActive(false);
                    View.ExitBtn.gameObject.SetActive(false);
                    if (combatHud != null)
                    {
                        combatHud.GetComponent<Galletor.Hunter.Combat.Huds.CombatHud>().TaskLog.openTaskPanel(false);
                    }
                    break;

                default:
                    break;
            }


        }


        // 是否显示按钮判断
        public bool ValidateShowCombatUIButton(LitJson.JsonData jd)
        {
            // Returns false until both user info and the static HTTP data are loaded, so the
            // lookups below have data. The `jd` argument is not used.
            if(!Singleton<UserModel>.Instance.HasUserInfo || !Singleton<StaticHttpData>.Instance.hasSetEnd)
            {
                return false;
            }
                       
            var sence = Singleton<Hunter.Util.StaticHttpData>.Instance.GetSence(Singleton<UserModel>.Instance.CurrentStage);

            NpcVO npcVo = Singleton<Hunter.Util.StaticHttpData>.Instance.GetNpc(sence.npc_id);

            // Shows the combat button when the current stage's NPC level is at or below the
            // player's level. For example, NPC level 10 and player level 12 gives true.
            if (npcVo.lv <= Singleton<UserModel>.Instance.Level)
            {                
                return true;
            }

            return false;
        }

        public void Init()
        {
            // 监控对象
            Galletor.Hunter.Framework.Common.Singleton<UserModel>.Instance.userVOChanged += delegate ()
            {
                // Re-evaluates the combat button hint whenever user data changes.
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_CombatBtn.ToString(), ValidateShowCombatUIButton(null));
            };
            // Each button's listeners are removed before adding, so calling `Init` again does not
            // duplicate the click handlers.
            View.FightBossBtn.onClick.RemoveAllListeners();
            View.AccelerateBtn.onClick.RemoveAllListeners();
            View.InviteBtn.onClick.RemoveAllListeners();
            View.ChatBtn.onClick.RemoveAllListeners();
            View.RankActiviBtn.onClick.RemoveAllListeners();
            View.AccelerateBtn.onClick.AddListener(() =>
            {
                AccelerateBattle();
            });
            View.FightBossBtn.onClick.AddListener(GetBossList);
            View.InviteBtn.onClick.AddListener(ClickTeamBtn);
            View.ChatBtn.onClick.AddListener(() =>
                {
                    MainInterfaceController.Instance.Show();
                });
            View.RankActiviBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowRankActiviDlg();
            });
            //显示每日获得的经验等等。
            View.ExpBtn.onClick.RemoveAllListeners();
            View.ExpBtn.onClick.AddListener(() =>
                {
                    DialogSystem.Instance.ShowCombatExpDialog();
                });
            //退出无止尽跟世界Boss
            View.ExitBtn.onClick.RemoveAllListeners();
            View.ExitBtn.onClick.AddListener(ExitSpecialBattle);
            //移动按钮
            View.MoveBtn.onClick.RemoveAllListeners();
            View.MoveBtn.onClick.AddListener(SetMoveBtn);

        }

        public void Clear()
        {
            // Teardown runs only while a combat log player exists; it stops server playback, hides
            // the screen and clears the player.
            var viewer = FindObjectOfType<CombatLogPlayer>();
            if (viewer != null)
            {
                // 暂时先用这种办法,清除战斗播放
                FindObjectOfType<PlayLogFromServer>().enabled = false;
                hideCombat();
                viewer.Clear();
            }

            // The flag and mode are reset even when no player was found, and the mode reset
            // refreshes the buttons.
            this.isShowingCombat = false;
            _curCombatType = CombatType.Normal; 
        }

        public CombatUIController()
        {
            // Registers the validator under the combat button's name, which links this controller
            // to the icon-hint system.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_CombatBtn.ToString(), ValidateShowCombatUIButton);
        }

        public static CombatUIController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Eagerly created singleton, so the constructor's registration runs the first time the
        /// class is used.
        /// </summary>
        private static readonly CombatUIController mInstance = new CombatUIController();

        public override void Show()
        {
            base.Show();
            // Displaying combat also switches the HUD to show the player bar, top buttons and
            // bottom bar together.
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar
                | HUDViewState.TopBtns | HUDViewState.Bottom);
        }

    }
}

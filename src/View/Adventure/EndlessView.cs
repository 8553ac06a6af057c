/*
 * Runs the panel for an endless floor-by-floor challenge. It draws the current floor, its
 * recommended power and five portraits from an EndlessVO, and sends the fight, reset and mop-up
 * buttons through the shared EndlessModel, redrawing the panel from the model's refreshed data
 * after each request. A fight runs as a loop: Btn_Fight sets the model's continueEndlessFight
 * flag, and EndlessFight asks for a battle and passes the result to CombatUIController. After a
 * win it reloads the data and fights again while the floor keeps advancing and the flag stays set.
 * Running exp and gold totals are rebuilt by FirstGetEndlessInfo, raised by PassCurFloor and shown
 * by SetEndlessInfo. SetData must run before any button is used, since the handlers read
 * _endlessVO.
 */
using System.Collections;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    public class EndlessView : MonoBehaviour
    {
        public Text Txt_Title;
        public Text Txt_Info;
        /// <summary>
        /// Needs at least five entries: slots 0 and 1 show the two floors below the current one,
        /// slot 2 the current floor, and slots 3 and 4 the next two floors.
        /// </summary>
        public Image[] Img_Monsters;
        public ImgStrView ISV_Commend;
        public Text Txt_Bottom;
        public Button Btn_Reset;
        public Button Btn_Fight;
        public Button Btn_MobUp;
        public Image CurFloorClearImg;
        /// <summary>
        /// The parent object of each portrait, filled in Awake; a slot is hidden by turning off
        /// this parent when its floor config is null.
        /// </summary>
        private GameObject[] _goMonsters = new GameObject[5];
        /// <summary>
        /// The last data given to SetData; when it is null UpdateView hides the whole panel.
        /// </summary>
        private EndlessVO _endlessVO;
        /// <summary>
        /// Static, so every panel shares one model; its continueEndlessFight flag is the
        /// auto-continue state that the mop-up, button-image and fight code all read.
        /// </summary>
        static readonly EndlessModel _model = Singleton<EndlessModel>.Instance;
        /// <summary>
        /// Exp and gold summed over floors already cleared below the current one;
        /// FirstGetEndlessInfo resets them and PassCurFloor adds to them.
        /// </summary>
        private int _totalExp;
        private int _totalGold;

        void Awake()
        {
            Transform trans = this.transform;
            // Puts sprites from ResourceManager paths onto named children; each Find path has to
            // match the prefab's hierarchy, or Find returns null and the GetComponent call throws.
            string path = ResourceManager.GetPath(false, true, "Adventure/zi-kaishitiaozhan");
            trans.Find("Content/Btn_Fight/start").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-yijiansaodang");
            trans.Find("Content/Btn_MopUp/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-tianzhanzhong");
            trans.Find("Content/Btn_Fight/underway").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-jixutiaozhan");
            trans.Find("Content/Btn_Fight/continue").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-chongzhiguanqia");
            trans.Find("Content/Btn_Reset/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            for (int i = 0; i < 5; i++)
            {
                _goMonsters[i] = Img_Monsters[i].transform.parent.gameObject;
            }
            Btn_Fight.onClick.AddListener(() =>
            {
                // The flag is set before the dialog, so the info panel drawn just below and any
                // mop-up click already treat the run as in progress while the dialog is still up.
                _model.continueEndlessFight = true;
                DialogSystem.Instance.CombatJumpDialog(Singleton<LanguageSystem>.Instance.getText("EndlessView", "endless"), () =>
                {
                    EndlessFight(false);
                });
                SetEndlessInfo();
            });

            Btn_Reset.onClick.AddListener(EndlessReset);
            Btn_MobUp.onClick.AddListener(MopUpBtn);

            transform.FindChild("Content/Recommend/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "battlenum limit");
        }

        private void MopUpBtn()
        {
            // The VIP level's count of mop-ups with no prompt: with a limit of 2, a player who has
            // used 1 sweeps at once, and one who has used 2 gets a confirm dialog first.
            int num = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv).unlimited_quick_num;
            if (_model.continueEndlessFight)
            {
                // A sweep is refused while an auto-fight run is active.
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("EndlessView", "can_not_sweep"), null , null);
            }
            else if (_endlessVO.userd_unlimited_quick_num < num)
            {
                MopUpExcute();
            }
            else
            {
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep_confirm"), Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep"), MopUpExcute);
            }
        }

        /// <summary>
        /// The sweep is followed by a fresh RequestMain, and the win dialog reads _endlessVO only
        /// after SetData has stored the reloaded data.
        /// </summary>
        private void MopUpExcute()
        {
            //扫荡请求
            _model.GetMopUp(() =>
            {
                //扫荡后重新加载关卡数据
                _model.RequestMain(() =>
                {
                    SetData(_model._endlessVO);
                    // currFloor - 1 is the last floor the sweep got through; if the reload leaves
                    // currFloor at 20, the dialog shows floor 19's config.
                    DialogSystem.Instance.Show(TowerWinDialog.Create(Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor - 1)));
                }, true);
            });
        }

        /// <summary>
        /// Entry point for new data; callers pass the model's _endlessVO after each server request
        /// so the view matches the model.
        /// </summary>
        public void SetData(EndlessVO endlessVO)
        {
            _endlessVO = endlessVO;

            UpdateView();
        }

        private void UpdateView()
        {
            if (_endlessVO == null)
            {
                gameObject.SetActive(false);

                return;
            }
            gameObject.SetActive(true);

            // Hidden on every redraw; only SetClearView turns the cleared mark back on.
            CurFloorClearImg.gameObject.SetActive(false);

            int currFloor = _endlessVO.currFloor;
            // A negative currFloor switches to the all-cleared layout, which draws floor 100
            // instead.
            if (currFloor < 0)
            {
                SetClearView();

                return;
            }

            EndlessConfig config = _endlessVO.Config;
            int num = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv).unlimited_quick_num;
            
            //设置上栏
            Txt_Title.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "num", currFloor);
            Txt_Info.text = Singleton<LanguageSystem>.Instance.getText("EndlessView", "Txt_Info");
            // Attempts used are shown as 3 minus remainNum, so a remainNum of 1 shows 2; the last
            // two arguments are sweeps used against the VIP allowance.
            Txt_Bottom.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "Txt_Bottom", config.exp, 3 - _endlessVO.remainNum, _endlessVO.userd_unlimited_quick_num, num);
            ISV_Commend.SetValue(config.power.ToString(), ImgStrView.PivotType.Left);
            // i = 0 looks up currFloor - 2 and i = 1 looks up currFloor - 1; on floor 10 that is
            // floors 8 and 9. Any floor whose lookup returns null leaves its slot hidden.
            for (int i = 0; i < 2; i++)
            {
                EndlessConfig monsterConfig = Singleton<StaticHttpData>.Instance.GetEndless(currFloor - (2 - i));
                if (monsterConfig == null)
                {
                    _goMonsters[i].SetActive(false);
                    continue;
                }

                _goMonsters[i].SetActive(true);
                Img_Monsters[i].sprite = Resources.Load<Sprite>("icon/head/74X74/" + monsterConfig.NpcVO.icon);
            }

            //设置当前关卡怪物
            _goMonsters[2].SetActive(true);
            // The current floor uses the larger 126X126 icon set, and the side slots use 74X74.
            Img_Monsters[2].sprite = Resources.Load<Sprite>("icon/head/126X126/" + config.NpcVO.icon);

            //设置下两关卡怪物
            for (int i = 0; i < 2; i++)
            {
                // Looks up currFloor + 1 and currFloor + 2 and tints them grey as floors not yet
                // reached.
                EndlessConfig monsterConfig = Singleton<StaticHttpData>.Instance.GetEndless(currFloor + 1 + i);
                if (monsterConfig == null)
                {
                    _goMonsters[i + 3].SetActive(false);
                    continue;
                }

                _goMonsters[i + 3].SetActive(true);
                Img_Monsters[i + 3].sprite = Resources.Load<Sprite>("icon/head/74X74/" + monsterConfig.NpcVO.icon);
                Img_Monsters[i + 3].color = Color.grey;
            }
        }

        private void SetClearView()
        {
            // Floor 100 is drawn as the final floor: slots 0 and 1 show floors 98 and 99, and
            // slots 3 and 4 are always hidden.
            EndlessConfig config = Singleton<StaticHttpData>.Instance.GetEndless(100);

            Txt_Title.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "num", 100);
            Txt_Info.text = Singleton<LanguageSystem>.Instance.getText("EndlessView", "Txt_Info");
            Txt_Bottom.text = Singleton<LanguageSystem>.Instance.getText("EndlessView", "ended");
            ISV_Commend.SetValue(config.power.ToString(), ImgStrView.PivotType.Left);
            for (int i = 0; i < 2; i++)
            {
                EndlessConfig monsterConfig = Singleton<StaticHttpData>.Instance.GetEndless(100 - (2 - i));
                if (monsterConfig == null)
                {
                    _goMonsters[i].SetActive(false);
                    continue;
                }

                _goMonsters[i].SetActive(true);
                Img_Monsters[i].sprite = Resources.Load<Sprite>("icon/head/74X74/" + monsterConfig.NpcVO.icon);
            }

            for (int i = 0; i < 2; i++)
            {
                _goMonsters[i + 3].SetActive(false);
            }

            //设置当前关卡怪物
            _goMonsters[2].SetActive(true);
            Img_Monsters[2].sprite = Resources.Load<Sprite>("icon/head/126X126/" + config.NpcVO.icon);

            //设置已通过按钮
            CurFloorClearImg.gameObject.SetActive(true);
            // Greys every child image of the fight button and disables it, since no floor is left
            // to fight.
            for (int i = 0; i < Btn_Fight.transform.childCount; i++)
            {
                Btn_Fight.transform.GetChild(i).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            Btn_Fight.interactable = false;
        }

        private void EndlessFight(bool ishide = false)
        {
            // When a special combat can't start, the auto-continue flag is cleared so that the
            // mop-up button and button images stop treating a run as active.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                _model.continueEndlessFight = false;
                return;
            }
            Btn_Fight.transform.FindChild("start").gameObject.SetActive(false);
            Btn_Fight.transform.FindChild("continue").gameObject.SetActive(false);
            Btn_Fight.transform.FindChild("underway").gameObject.SetActive(true);
            Btn_Fight.interactable = false;
            Btn_Fight.transform.FindChild("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            // The floor being fought is captured before the request so the win check and the loss
            // dialog can compare against it after the model has refreshed.
            EndlessConfig ec = _model.CurConfig;
            Singleton<EndlessModel>.Instance.RequestFight(efv =>
            {
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveEndlessData(efv, () =>
                {
                    // Read before the result branch; the loss dialog only opens if combat was on
                    // screen at that point.
                    bool isShowingCombat = CombatUIController.Instance.IsShowingCombat;
                    if (efv.win == 1)
                    {
                        _model.RequestMain(() =>
                        {
                            SetData(_model._endlessVO);
                            PassCurFloor();
                            // The loop continues only if the floor id went up and auto-continue is
                            // still on; after beating floor 12 the reload gives id 13, so the next
                            // fight starts with ishide true. Otherwise the button is restored and
                            // normal combat resumes.
                            if (ec.id < _model.CurConfig.id && Singleton<EndlessModel>.Instance.continueEndlessFight)
                            {
                                EndlessFight(true);
                            }
                            else
                            {
                                SetEndlessFightBtnImg();
                                CombatUIController.Instance.ContinueNormalCombat();
                            }
                        }, true);
                    }
                    else 
                    {
                        // A loss ends the auto-continue run before the button image is redrawn, so
                        // the button goes back to an active state.
                        Singleton<EndlessModel>.Instance.continueEndlessFight = false;
                        SetEndlessFightBtnImg();
                        if (isShowingCombat)
                        {
                            DialogSystem.Instance.Show(TowerLosDialog.Create(ec));
                        }
                    }
                }, ishide));
            });
        }

        private void EndlessReset()
        {
            // With no free resets left, the player confirms a cost of resetDiamond first;
            // otherwise the reset is sent at once.
            if (_model._endlessVO.remainNum <= 0)
            {
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "reset_confirm", _model._endlessVO.resetDiamond), Singleton<LanguageSystem>.Instance.getText("EndlessView", "reset"), EndlessResetExcute);
            }
            else
            {
                EndlessResetExcute();
            }
        }

        private void EndlessResetExcute()
        {
            Singleton<EndlessModel>.Instance.RequestReset(() =>
            {
                // ShowResetSuccess already calls FirstGetEndlessInfo, but at that point _endlessVO
                // is still the old data. The call after SetData is the one that makes the totals
                // and button match the reset state.
                ShowResetSuccess();
                SetData(_model._endlessVO);
                FirstGetEndlessInfo();
            });
        }

        public void ShowResetSuccess()
        {
            // The popup is parented under this panel and removed two seconds later by a coroutine
            // run on M6Main.
            GameObject obj = Resources.Load<GameObject>("GUI/Adventure/EndlessResetSuccesView");
            GameObject instance = Instantiate(obj) as GameObject;
            instance.transform.SetParentTo(transform);
            M6Main.Instance.StartCoroutine(DelayRemove(instance.transform));

            FirstGetEndlessInfo();
        }

        private IEnumerator DelayRemove(Transform tran)
        {
            yield return new WaitForSeconds(2);
            // Unity's overloaded null check is true if the popup was already destroyed during the
            // wait, for example together with the panel, so Destroy is skipped.
            if (tran == null)
            {
                yield break;
            }
            Destroy(tran.gameObject);
        }

        //首次打开贫民窟或者重置后计算经验铜币
        public void FirstGetEndlessInfo()
        {
            _totalExp = 0;
            _totalGold = 0;
            // Sums floors currFloor - 1 down to 1; currFloor 4 adds floors 3, 2 and 1. For floor 1
            // or a negative floor the loop is skipped and both totals stay 0.
            for (int i = _endlessVO.currFloor - 1; i > 0; i--)
            {
                EndlessConfig ec = Singleton<StaticHttpData>.Instance.GetEndless(i);
                _totalExp += ec.exp;
                _totalGold += ec.gold;
            }

            SetEndlessFightBtnImg();
        }

        private void SetEndlessFightBtnImg()
        {
            // There are four button states: an auto-run shows "underway", disabled and greyed; all
            // cleared shows "start", disabled and greyed; floor 1 shows "start" and enabled; any
            // later floor shows "continue" and enabled. Setting the material to null puts back the
            // default look.
            if (_model.continueEndlessFight)
            {
                Btn_Fight.transform.FindChild("start").gameObject.SetActive(false);
                Btn_Fight.transform.FindChild("continue").gameObject.SetActive(false);
                Btn_Fight.transform.FindChild("underway").gameObject.SetActive(true);
                Btn_Fight.interactable = false;
                Btn_Fight.transform.FindChild("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else if (_endlessVO.currFloor < 0)
            {
                Btn_Fight.transform.FindChild("start").gameObject.SetActive(true);
                Btn_Fight.transform.FindChild("continue").gameObject.SetActive(false);
                Btn_Fight.transform.FindChild("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = false;
                Btn_Fight.transform.FindChild("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else if (_endlessVO.currFloor == 1)
            {
                Btn_Fight.transform.FindChild("start").gameObject.SetActive(true);
                Btn_Fight.transform.FindChild("continue").gameObject.SetActive(false);
                Btn_Fight.transform.FindChild("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = true;
                Btn_Fight.transform.FindChild("Image").GetComponent<Image>().material = null;
            }
            else
            {
                Btn_Fight.transform.FindChild("start").gameObject.SetActive(false);
                Btn_Fight.transform.FindChild("continue").gameObject.SetActive(true);
                Btn_Fight.transform.FindChild("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = true;
                Btn_Fight.transform.FindChild("Image").GetComponent<Image>().material = null;
            }
        }

        private void PassCurFloor()
        {
            // Runs after the reload, when currFloor already points past the beaten floor: beating
            // floor 7 leaves currFloor at 8, so floor 7's rewards are added. A negative value
            // means floor 100 was just beaten.
            EndlessConfig ec = Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor < 0 ? 100 : _endlessVO.currFloor - 1);
            _totalExp += ec.exp;
            _totalGold += ec.gold;
            // The info panel is only refreshed while floors remain, because SetEndlessInfo looks
            // up the current floor's config.
            if (_endlessVO.currFloor >= 0)
            {
                SetEndlessInfo();
            }
        }

        private void SetEndlessInfo()
        {
            EndlessConfig ec = Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor);
            // Combines the current floor's exp and gold, the running totals, and recommended
            // against actual power, then sends the result to the combat info panel.
            string text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "endlessText", ec.exp, ec.gold, _totalExp, _totalGold);
            string powerColor;
            // The recommended power is shown red when the player's power is below it and green
            // when it is equal or higher.
            if (Singleton<UserModel>.Instance.MilitaryPower < ec.power)
            {
                powerColor = "#E41401";
            }
            else
            {
                powerColor = "#57F10B";
            }
            text += Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "recommend_power", powerColor, ec.power);
            text += Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "cur_power", Singleton<UserModel>.Instance.MilitaryPower);

            CombatUIController.Instance.SetInfoPanel(Singleton<LanguageSystem>.Instance.getText("EndlessView", "reward"), text);    
        }
    }
}

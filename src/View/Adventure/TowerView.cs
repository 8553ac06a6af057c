/*
 * Shows one floor of a tower challenge: its title, monster icon, level requirement, recommended
 * damage, a top-damage ranking and an award list. It also lets the player move to the previous or
 * next floor or start a fight on the current floor. SetData is the entry point: it stores the
 * TowerVO, toggles the navigation buttons and redraws everything from it. Prev and Next read
 * pre_id or next_id, take that floor from TowerModel's cache or request it, and then call SetData
 * again. A fight sends RequestFight, hands the result to CombatUIController, and meanwhile
 * refreshes a reward and damage panel on each alarm tick until combat ends.
 */
using UnityEngine;
using Galletor.Hunter.Model.Adventure;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Controller.CombatUI;


namespace Galletor.Hunter.View.Adventure
{
    public class TowerView : MonoBehaviour
    {

        public Text Txt_Title;
        public Image Img_Monster;
        public Text[] Txt_List;
        public Button Btn_Prev;
        public Button Btn_Next;
        public Button Btn_Challenge;
        public ImgStrView ISV_Commend;
        public Transform Tf_AwardList;
        public Text LevelLimitText;

        private TowerVO _towerVO;

        /// <summary>
        /// Rich-text colours indexed by ItemVO.quality in SetCombatInfo; a quality from 0 to 4
        /// picks one of the five entries.
        /// </summary>
        private string[] qualityColor = new string[] { "#FFFFFF", "#57F10B", "#3F90FF", "#E30BFD", "#FF7800" };

        /// <summary>
        /// Shared tower data: the floor cache, the current floor id and the network requests all go
        /// through this one instance.
        /// </summary>
        private static readonly TowerModel _model = Singleton<TowerModel>.Instance;

        /// <summary>
        /// Live-fight state, set by TowerFight and cleared when the combat coroutine finishes.
        /// startUpdate decides whether RegisterAlarm schedules another tick, startTime is the
        /// counter each alarm target is built from, and alarm holds the pending one so it can be
        /// unregistered before a new one is added.
        /// </summary>
        private int _secondDamage;
        private int startTime;
        private bool startUpdate;
        private Alarm alarm;

        void Awake()
        {
            string path;
            Transform tf = this.transform;

            // 挑战旁边的文字
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
            tf.Find("Content/Btn_Challenge/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            // Static labels are localized once here; the per-floor values are written by
            // UpdateView.
            tf.FindChild("Content/LevelLimit/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "level limit");
            tf.FindChild("Content/Recommend/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "battlenum limit");
        }

        void Start()
        {
            // Listeners are added once, so SetData can run many times without stacking handlers.
            Btn_Prev.onClick.AddListener(PrevTower);
            Btn_Next.onClick.AddListener(NextTower);
            Btn_Challenge.onClick.AddListener(clickBattleBtn);
        }

        /// <summary>
        /// Can receive null when a requested floor is still not in the cache after loading;
        /// SetButton then does nothing and UpdateView hides the whole view.
        /// </summary>
        public void SetData(TowerVO towerVO)
        {
            _towerVO = towerVO;

            SetButton();
            UpdateView();
        }

        /// <summary>
        /// 挑战按钮点击事件
        /// </summary>
        private void clickBattleBtn()
        {
            TowerConfig config = _towerVO.TowerConfig;
            // The level gate is checked before the dialog opens; TowerFight adds its own
            // CanCombatSpecial check once the player confirms.
            if (Singleton<UserModel>.Instance.Level >= config.level)
            {
                DialogSystem.Instance.CombatJumpDialog("深渊宝藏挑战", TowerFight);
            }
            else
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "level not enough"), null, null);
            }
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        private void UpdateView()
        {
            // A null floor hides the view instead of drawing it, so callers can pass a failed
            // lookup straight through.
            if (_towerVO == null)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }


            TowerConfig config = _towerVO.TowerConfig;
            Txt_Title.text = string.Format("深渊宝藏 第{0}层", config.id);

            ISV_Commend.SetValue(config.damage_desc, false, ImgStrView.PivotType.Left);

            // Red when the floor's required level is above the player's, e.g. a level 30 floor for
            // a level 28 player; an equal or higher player level shows green.
            string colorStr = config.level > Singleton<UserModel>.Instance.Level ? "#E41401" : "#57F10B";
            LevelLimitText.text = string.Format("<color={0}>{1}{2}</color>", colorStr, config.level, Singleton<LanguageSystem>.Instance.getText("common", "level"));

            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/74X74/" + Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id).icon);

            TowerRankVO[] list = _towerVO.list;
            // The number of slots comes from Txt_List, not from the ranking: with 3 text slots and
            // 2 ranked players, the third slot shows the placeholder for both name and damage, and
            // ranks beyond the slot count are not shown.
            for (int i = 0; i < Txt_List.Length; i++)
            {
                string playerName, damage;
                if (i < list.Length)
                {
                    TowerRankVO vo = list[i];
                    playerName = string.Format("<color={0}>{1}</color>", "#ff7800", vo.name);
                    damage = string.Format("<color={0}>{1}</color>", "#ff7800", vo.damage);
                }
                else
                {
                    playerName = damage = string.Format("<color={0}>{1}</color>", "#4FDD09", "待定");
                }
                // {0,-50} left-aligns the name and pads it to 50 characters, and that count
                // includes the colour tags wrapped around it.
                Txt_List[i].text = string.Format("{0,-50}秒伤：{1}", playerName, damage);
            }

            // Old award icons are removed first so switching floors does not append to the
            // previous list.
            DisplayUtils.DestoryAllChildren(Tf_AwardList);
            // config.item is a ';'-separated list of type_id or type_id_num entries; e.g.
            // "1_101_5;2_300" gives type 1 id 101 num 5, then type 2 id 300 num 0.
            string[] awards = config.item.Split(';');
            foreach (string str in awards)
            {
                // The loop stops at the first blank entry, which also covers a trailing ';'.
                if (str.Trim().Length == 0) break;

                string[] items = str.Split('_');

                int type = int.Parse(items[0]);
                int id = int.Parse(items[1]);
                int num = items.Length == 3 ? int.Parse(items[2]) : 0;

                AwardItem item = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                item.SetData(type, id, num);
            }

            // Only the player's current floor can be challenged; browsing other floors hides the
            // button.
            if (config.id == _model.CurTowerId)
            {
                Btn_Challenge.gameObject.SetActive(true);
            }
            else
            {
                Btn_Challenge.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 上一层
        /// </summary>
        private void PrevTower()
        {
            RequestTower(_towerVO.TowerConfig.pre_id);
        }

        /// <summary>
        /// 下一层
        /// </summary>
        private void NextTower()
        {
            RequestTower(_towerVO.TowerConfig.next_id);
        }

        private void RequestTower(int towerId)
        {
            // A pre_id or next_id of zero or less means there is no neighbouring floor; SetButton
            // hides the same buttons by that rule.
            if (towerId <= 0) return;

            // Cached floors are shown at once; otherwise RequestMain loads the floor and the
            // callback reads the cache again, passing null on to SetData if the floor is still
            // absent.
            TowerVO vo = _model.GetTowerVO(towerId);
            if (vo != null)
            {
                SetData(vo);
                return;
            }

            _model.RequestMain(() => SetData(_model.GetTowerVO(towerId)), towerId);
        }

        private void SetButton()
        {
            if (_towerVO == null) return;
            Btn_Prev.gameObject.SetActive(_towerVO.TowerConfig.pre_id > 0);
            Btn_Next.gameObject.SetActive(_towerVO.TowerConfig.next_id > 0);
        }

        private void TowerFight()
        {
            // Returns without doing anything when CombatUIController reports that this kind of
            // combat cannot start now.
            if (!CombatUIController.Instance.CanCombatSpecial) return;

            Singleton<TowerModel>.Instance.RequestFight(
                tfv =>
                {
                    // The coroutine runs on M6Main.Instance rather than on this component, so
                    // deactivating this view does not stop the combat playback or its completion
                    // callback.
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveTowerData(tfv.fightResult, () =>
                    {
                        // The win dialog is built from the model's CurTowerVO, not from the floor
                        // this view shows, and the live-fight state is cleared after any result.
                        if (tfv.fightResult.win == 1)
                        {
                            DialogSystem.Instance.Show(TowerWinDialog.Create(_model.CurTowerVO.TowerConfig, tfv));
                        }

                        startUpdate = false;
                        _secondDamage = 0;
                        startTime = 0;
                    }));

                    // These lines run as soon as the server answers, before playback finishes, so
                    // the info panel is live during the fight and ticks through RegisterAlarm.
                    _secondDamage = tfv.damage;
                    startTime = TimeManager.NowServer;
                    startUpdate = true;
                    SetCombatInfo();
                });
        }

        private void SetCombatInfo()
        {
            // Once the combat UI reports no combat, the method returns before RegisterAlarm, which
            // also ends the per-tick refresh chain.
            if (CombatUIController.Instance.CurCombatType == CombatType.None) return;

            string str = string.Empty;
            str += string.Format("<color=#FF7800>经验：{0}</color>\n", _towerVO.TowerConfig.exp);
            str += string.Format("<color=#FF7800>金币：{0}</color>\n", _towerVO.TowerConfig.gold);

            // Only the first award entry is shown here. Its first field is looked up as an item
            // id, and the shown amount comes from the third field when there are three fields,
            // otherwise from the second.
            string[] items = _towerVO.TowerConfig.item.Split(';')[0].Split('_');
            ItemVO itemData = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(items[0]));

            if (items.Length == 3) // 随机物品
            {
                str += string.Format("<color={0}>获得物品：{1} +{2}</color>\n", qualityColor[itemData.quality], itemData.name, items[2]);
            }
            else // 固定物品
            {
                str += string.Format("<color={0}>获得物品：{1} ×{2}</color>\n", qualityColor[itemData.quality], itemData.name, items[1]);
            }

            str += string.Format("\n");

            // The displayed damage is jittered by up to 2% either way on every refresh: a stored
            // 5000 shows between 4900 and 5100.
            int dps = (int)(_secondDamage * Random.Range(0.98f, 1.02f));
            // Green only when the jittered value strictly exceeds the recommended damage; an equal
            // or lower value shows red.
            if (dps > _towerVO.TowerConfig.damage_desc)
            {
                str += string.Format("<color=#57F10B>推荐秒伤：{0}</color>\n", _towerVO.TowerConfig.damage_desc);
            }
            else
            {
                str += string.Format("<color=#E41401>推荐秒伤：{0}</color>\n", _towerVO.TowerConfig.damage_desc);
            }
            str += string.Format("<color=#57F10B>您当前秒伤：{0}</color>\n", dps);
            
            CombatUIController.Instance.SetInfoPanel("深渊宝藏奖励", str);
            RegisterAlarm();
        }

        private void RegisterAlarm()
        {
            // The pending alarm is unregistered first, so repeated calls keep at most one alarm
            // registered by this view.
            if (alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(alarm);
            }
            if (!startUpdate) return;
            // The target is (startTime + 1) multiplied by 1000: with startTime 1000 it is 1001000.
            // The callback moves startTime to 1001 and calls SetCombatInfo, which registers the
            // next alarm at 1002000, and this repeats while startUpdate stays true.
            alarm = new Alarm((startTime + 1) * 1000L, () =>
            {
                startTime++;
                SetCombatInfo();
            });

            TimeManager.Instance.RegisterAlarm(alarm);
        }
    }
}

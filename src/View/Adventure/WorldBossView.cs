/*
 * Drives the world-boss panel from the shared WorldBossModel singleton. UpdateView reads the
 * model's current and next boss, then picks either the fighting layout or the fight-over layout
 * with its reward previews, and fills in the top three rank rows, the player's rank, the HP bar
 * and the inspire power. While the boss is open, UpdateView sets a flag that makes Update count
 * down to the boss's end time every frame until that time passes. The fight button runs
 * WorldBossFight, which requests a combat, plays it through CombatUIController and repeats the
 * request while the log's win is 0 and continueBossFight stays true. The inspire button asks for
 * confirmation of the cost, then InspireCallback plays an effect and calls UpdateView on success.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
    public class WorldBossView : MonoBehaviour
    {
        /// <summary>
        /// Rich-text colours for the rank lines built in GetWorldBossRank, indexed by rank minus
        /// one; the rank check there admits only 1 to 3, so the fourth entry is never read.
        /// </summary>
        private string[] colorStrings = new string[]{"#FF7800", "#E30BFD", "#3F90FF", "#B8B8B8"};
        /// <summary>
        /// Static, so every instance of this view reads the same model object.
        /// </summary>
        private static readonly WorldBossModel _model = Singleton<WorldBossModel>.Instance;

        public Image Img_BossGray;
        public Image Img_Boss;
        public Image Img_Death;
        public Text Txt_OpenTime;
        public Text Txt_Mine;
        public Text Txt_Power;
        public Transform Tf_Ranklist;

        public Text Txt_Progress;
        public Slider Slider_Progress; 
        public Button Btn_Inspire;
        public Button Btn_Fight;

        public GameObject Go_Fighting;
        public GameObject Go_FightOver;
        public Transform[] Tf_FightOverChildren;
        /// <summary>
        /// UpdateView sets this when the boss is open and Update clears it once the end time has
        /// passed; while it is false, Update does nothing.
        /// </summary>
        private bool _isUpdateTime = false;
        /// <summary>
        /// Created on the first successful inspire and parented to this view; OnDisable destroys
        /// it, so the next success after a re-enable creates a new one.
        /// </summary>
        private ParticleSystem _inspireEffect;

        private void Awake()
        {
            Transform fightingTransform = transform.Find("Fighting");
            string btnFightPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
            fightingTransform.Find("Btn_Fight/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(btnFightPath);
            string btnInspirePath = ResourceManager.GetPath(false, true, "Adventure/WorldBoss/zi-guwu");
            fightingTransform.Find("Btn_Inspire/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(btnInspirePath);

            Transform bossTransform = transform.Find("Boss");
            string imgDeathPath = ResourceManager.GetPath(false, true, "Common/icon-yijisha");
            bossTransform.Find("Img_Death").GetComponent<Image>().sprite = Resources.Load<Sprite>(imgDeathPath);
            // continueBossFight is set before the dialog opens so that WorldBossFight, passed as
            // the dialog's callback, will keep re-requesting fights.
            Btn_Fight.onClick.AddListener(() =>
            {
                Singleton<WorldBossModel>.Instance.continueBossFight = true;
                DialogSystem.Instance.CombatJumpDialog(Singleton<LanguageSystem>.Instance.getText("WorldBossView","challenge"), WorldBossFight);
            });
            Btn_Inspire.onClick.AddListener(WorldBossInspire);

            transform.FindChild("Ranklist/Txt_Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WorldBossView","title");
            Go_FightOver.transform.FindChild("FightOver/ScrollRect/One/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WorldBossView","rank1");
            Go_FightOver.transform.FindChild("FightOver/ScrollRect/Two/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WorldBossView","rank2");
            Go_FightOver.transform.FindChild("FightOver/ScrollRect/Three/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WorldBossView","rank3");
            Go_FightOver.transform.FindChild("FightOver/ScrollRect/Four/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WorldBossView","rank4");
        }

        private void OnDisable()
        {
            // After this, the field compares equal to null under Unity's rules, so InspireCallback
            // creates the effect again.
            if (_inspireEffect != null)
                Object.Destroy(_inspireEffect.gameObject);
        }

        public void InspireCallback(bool flag)
        {
            if (flag)
            {
                // The same effect is reused across repeated inspires rather than stacked.
                if (_inspireEffect == null)
                    _inspireEffect = DisplayUtils.CreateUiToParent("VFX/u_gwc", transform).particleSystem;

                _inspireEffect.particleSystem.Play();

                GameObject fonts = _inspireEffect.transform.FindChild("fonts").gameObject;
                // Turning the child off and on again restarts whatever it runs on enable, so it
                // replays on each inspire even while the effect already exists.
                fonts.SetActive(false);
                fonts.SetActive(true);

                // Re-reads the model so the new inspire power appears in Txt_Power.
                UpdateView();
            }
            else
            {
                Singleton<TopMsgController>.Instance.showMsg(Singleton<LanguageSystem>.Instance.getText("WorldBossView","inspire_fail"));
            }
        }

        // 在Model数据加载完毕后进行UI 的刷新
        public void UpdateView()
        {
            // Two different types share the name WorldBossVO: the model-layer aggregate holding
            // ranks and the inspire data, and the common VO for a single boss's settings.
            Galletor.Hunter.Model.Adventure.WorldBossVO worldBossVO = _model.WorldBossVO;
            NpcVO npcVO = worldBossVO.worldBoss.Npc;
            Galletor.Hunter.Model.VO.Common.WorldBossVO bossVO = worldBossVO.worldBoss.WorldBoss;
            Galletor.Hunter.Model.VO.Common.WorldBossVO nextBossVO = worldBossVO.NextBoss;

            bool isBossOpen;
            string txtOpentime;

            // Killed is checked before open, so a killed boss shows the death mark and the next
            // boss's start time even if IsBossOpen is also true.
            if (_model.IsKilled)
            {
                isBossOpen = false;
                txtOpentime = Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView", "start_time", nextBossVO.start_time);
                Img_Death.gameObject.SetActive(true);
            }
            else
            {
                if (_model.IsBossOpen)
                {
                    isBossOpen = true;
                    // Only set to true here, never reset by this method; the opening-time text
                    // stays empty because Update writes the countdown.
                    _isUpdateTime = true;
                    txtOpentime = string.Empty;
                }
                else
                {
                    isBossOpen = false;
                    txtOpentime = Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView", "start_time", nextBossVO.start_time);
                }
                Img_Death.gameObject.SetActive(false);
            }


            if (isBossOpen)
            {
                Img_Boss.gameObject.SetActive(true);
                Img_BossGray.gameObject.SetActive(false);
                Go_Fighting.SetActive(true);
                Go_FightOver.SetActive(false);
            }
            else
            {
                Go_Fighting.SetActive(false);
                Go_FightOver.SetActive(true);
                Img_Boss.gameObject.SetActive(false);
                Img_BossGray.gameObject.SetActive(true);
                // package_id holds ';'-separated groups of ':'-separated "id_num" items; group i
                // fills slot Tf_FightOverChildren[i]. For example, "101_5:102_1;103_2" puts item
                // 101 ×5 and item 102 ×1 in slot 0, and item 103 ×2 in slot 1. int.Parse throws on
                // a non-numeric part, and there must be no more groups than slots.
                var packageId = bossVO.package_id.Split(';');
                for (var i = 0; i < packageId.Length; i++)
                {
                    // An empty group, such as after a trailing ';', is skipped and leaves that
                    // slot's earlier rewards in place.
                    if (string.IsNullOrEmpty(packageId[i]))
                        continue;
                    var parent = Tf_FightOverChildren[i];
                    // Clearing first keeps repeated UpdateView calls from stacking duplicate
                    // reward items.
                    DisplayUtils.DestoryAllChildren(parent);
                    var package = packageId[i].Split(':');
                    foreach (var s in package)
                    {
                        var temp = s.Split('_');
                        var id = int.Parse(temp[0]);
                        var num = int.Parse(temp[1]);
                        var item = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", parent).GetComponent<AwardItem>();
                        item.SetData(id, num, 0);
                    }
                }
            }

            Txt_OpenTime.text = txtOpentime;

            RankListItem[] ranklist = worldBossVO.list;

            // Rows Num1 to Num3 are always filled; a row with no ranking entry shows the waiting
            // text and a damage of 0.
            for (int i = 0; i < 3; i++)
            {
                Transform tf = Tf_Ranklist.FindChild("Num" + (i + 1));
                Text nameText = tf.FindChild("Text").GetComponent<Text>();
                int damage = 0;

                if (i < ranklist.Length)
                {
                    nameText.text = ranklist[i].name;
                    damage = ranklist[i].damage;
                }
                else
                {
                    nameText.text = Singleton<LanguageSystem>.Instance.getText("WorldBossView","waiting");
                }
                tf.FindChild("Damage").GetComponent<Text>().text = string.Format("{0}", damage);
            }


            Txt_Mine.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView", "my_rank", worldBossVO.rank, worldBossVO.damage);
            

            // A negative boss HP is clamped to 0 so that neither the bar nor the text drops below
            // zero; the maximum comes from the NPC's hp.
            SetProgress(worldBossVO.worldBoss.hp > 0 ? worldBossVO.worldBoss.hp : 0, npcVO.hp);

            Txt_Power.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView", "power", worldBossVO.Inspire);
        }

        /// <summary>
        /// Fills the bar with current divided by max; for 2500 of 10000 the value is 0.25. When max
        /// is 0, the bar is set to 0 to avoid the division. If isChange is true, the bar tweens
        /// over 0.6 seconds; otherwise it jumps.
        /// </summary>
        public void SetProgress(double current,double max,bool isChange = true)
        {
            if ( max == 0)
            {
                Slider_Progress.value = 0;
            }
            else
            {
                float value = (float)(current/max);
                if (isChange)
                {
                    Slider_Progress.DOValue(value, 0.6f);
                }
                else
                {
                    Slider_Progress.value = value;
                }
            }

            // The text is written in every case, including when max is 0.
            Txt_Progress.text = string.Format("{0} / {1}", current, max);
        }

        private void Update()
        {
            if (_isUpdateTime)
            {
                // Seconds remaining until the current boss ends, counted in server time; once the
                // value goes negative, the countdown stops and the next boss's start time is shown
                // instead.
                int seconds = _model.WorldBossVO.CurBossEndTime - TimeManager.NowServer;
                if (seconds < 0)
                {
                    _isUpdateTime = false;
                    Txt_OpenTime.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView","to_start_time",_model.WorldBossVO.NextBoss.start_time);
                }
                else
                {
                    string time = TimeUtil.FormatSeconds(seconds);
                    // If the formatted time is empty, the label keeps its previous value.
                    if (time.Length > 0)
                        Txt_OpenTime.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView","to_end_time",time);
                }
            }
        }

        //查询获取排行榜及伤害
        private void GetWorldBossRank()
        {
            // Builds the rich-text ranking summary for the combat info panel. Damage in the list
            // is divided by 10000 with integer division and shown with a "w" suffix, so 123456
            // appears as "12w".
            Galletor.Hunter.Model.Adventure.WorldBossVO worldBossVO = Singleton<WorldBossModel>.Instance.WorldBossVO;
            string str = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                if (i < worldBossVO.list.Length)
                {
                    str += string.Format("<color={0}>{1}. {2}  {3}w</color>\n", colorStrings[i], i + 1, worldBossVO.list[i].name, worldBossVO.list[i].damage / 10000);
                }
                else
                {
                    var s = "<color={0}>{1}. "+Singleton<LanguageSystem>.Instance.getText("WorldBossView","waiting")+"</color>\n";
                    str += string.Format(s, colorStrings[i], i + 1);
                }
            }

            str += "\n";
            // Only ranks 1 to 3 get a coloured line; a rank of 0 or of 4 and above shows the
            // no-rank text.
            if (worldBossVO.rank < 4 && worldBossVO.rank > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView", "rank", colorStrings[worldBossVO.rank - 1], worldBossVO.rank);
            }
            else
            {
                str += Singleton<LanguageSystem>.Instance.getText("WorldBossView","no_rank");
            }

            str += Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView","damage",worldBossVO.damage / 10000);

            CombatUIController.Instance.SetInfoPanel(Singleton<LanguageSystem>.Instance.getText("WorldBossView","world_rank"), str);
        }

        private void WorldBossFight()
        {
            // Every fight, including each repeat, first checks that the combat UI can start a
            // special fight.
            if (!CombatUIController.Instance.CanCombatSpecial) return;

            // 开始战斗
            Singleton<WorldBossModel>.Instance.RequestFight(delegate(CombatLog log)
                {
                    // The coroutine runs on M6Main's instance, and the continuation is called once
                    // GiveWorldBossData has finished.
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveWorldBossData(log, () =>
                        {
                            // A result with win 0 starts another request while continueBossFight
                            // is still true. Any other result goes back to normal combat, shows
                            // the world-boss module and posts the ranking summary.
                            if (log.win == 0 && Singleton<WorldBossModel>.Instance.continueBossFight)
                            {
                                WorldBossFight();
                            }
                            else
                            {
                                CombatUIController.Instance.ContinueNormalCombat();
                                AdventureController.Instance.Show(ModuleEnum.WorldBoss);

                                //刷新地图界面信息
                                GetWorldBossRank();
                            }
                        }));
                });
        }

        private void WorldBossInspire()
        {
            string currencyType;
            // An inspire_type of 1 labels the cost in coins; any other value labels it in
            // diamonds.
            if (_model.WorldBossVO.inspire_type == 1)
            {
                currencyType = Singleton<LanguageSystem>.Instance.getText("common", "coin");
            }
            else
            {
                currencyType = Singleton<LanguageSystem>.Instance.getText("common", "diamond");
            }
            
            // The cost amount is joined directly to the currency name, with no separator.
            string consume = _model.WorldBossVO.inspire_coin + currencyType;

            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("WorldBossView", "inspire_consume", consume), Singleton<LanguageSystem>.Instance.getText("WorldBossView","inspire"),
            delegate
            {
                // The request's result flag is handled in InspireCallback.
                Singleton<WorldBossModel>.Instance.RequestInspire(InspireCallback);
            }, null, false);
        }



    }
}

/*
 * Drives the combat screen's canvas. Awake finds the child panels by name, builds two full-size
 * containers for floating texts and unit bars, and sets the canvas to render through the camera
 * tagged UICamera with its own scale factor. Combat code then calls the public methods, which
 * project an entity's world position through the combat camera into canvas units, spawn prefabs
 * under those containers, and animate and destroy them with DOTween. Boss-bar display, bar
 * clearing and the task panel share the flags mNotShowTaskLog, hasBarClear and mAllBarClear, so
 * their results depend on call order. A defeat starts a ten-step countdown that reschedules itself
 * through M6Main.DelayExecute.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Cameras;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.Package;


namespace Galletor.Hunter.Combat.Huds {
    public class CombatHud : MonoBehaviour {
        /// <summary>
        /// BattleFail sets this to 10, and setDeadTimeNum lowers it about once a second until it
        /// drops below 1.
        /// </summary>
        private int currentSecond;                                                //倒计时时间，单位是s

        /// <summary>
        /// 战斗日志面板
        /// </summary>
        public CombatLogPanel LogPanel { get; private set; }

        /// <summary>
        /// 玩家BUFF面板
        /// </summary>
        public UnitBuffPanel PlayerBuffPanel { get; private set; }

        /// <summary>
        /// 玩家技能面板
        /// </summary>
        public UnitSkillPanel PlayerSkillPanel { get; set; }

        /// <summary>
        /// 玩家状态面板
        /// </summary>
        public UnitStatePanel PlayerStatePanel { get; private set; }

        /// <summary>
        /// 玩家选择的目标的状态面板
        /// </summary>
        public UnitStatePanel TargetStatePanel { get; private set; }

        /// <summary>
        /// 任务目标面板
        /// </summary>
        public TaskLogPanel TaskLog { get; private set; }

        /// <summary>
        /// True while the boss bar is up; ShowTask then collapses the task panel right after
        /// showing it. HideBossUnitBar clears it, and so does a type-3 destoryUnitBar callback.
        /// </summary>
        private bool mNotShowTaskLog = false;

        /// <summary>
        /// DestoryAllNormalBar sets this only while a destoryUnitBar callback is pending, so that
        /// callback skips its work once and resets the flag.
        /// </summary>
        private bool mAllBarClear = false;
        /// <summary>
        /// True from a destoryUnitBar call until its delayed callback finishes.
        /// </summary>
        private bool hasBarClear = false;

        /// <summary>
        /// Fades the mask material's alpha to 1 and waits the same time, so a coroutine that yields
        /// on this resumes once the screen is covered. The mask uses its own material copy made in
        /// Awake, so the fade does not reach other graphics.
        /// </summary>
        public IEnumerator FadeToBlack(float duration) {
            mBlackMask.material.DOFade(1, duration);
            yield return new WaitForSeconds(duration);
        }

        /// <summary>
        /// Mirror of FadeToBlack: alpha goes to 0 and the wait matches the tween length.
        /// </summary>
        public IEnumerator FadeToBright(float duration) {
            mBlackMask.material.DOFade(0, duration);
            yield return new WaitForSeconds(duration);
        }

        public void SetMapName(string map) {
            mMapNameText.text = map;
        }
        
        /// <summary>
        /// Yellow number with a red outline at the entity's projected point. It rises 20 canvas
        /// units in 0.5 s and is destroyed when the rise ends. The FloatText prefab needs an
        /// Outline component.
        /// </summary>
        public void ShowBuff(Entity entity, int value) {
            var pos = getScreenPosition(entity);
            var floatText = createFloatText();
            floatText.transform.localPosition = pos;
            floatText.color = Color.yellow;
            floatText.GetComponent<Outline>().effectColor = Color.red;
            floatText.text = value.ToString();
            floatText.rectTransform.DOLocalMoveY(pos.y + 20f, 0.5f).OnComplete(() => {
                Destroy(floatText.gameObject);
            });
        }

        /// <summary>
        /// The reward line is shown first. When a task is also completed, ShowTaskReward runs
        /// ShowReward again with the task award and the same packageChange.
        /// </summary>
        public void ShowCombatResult(CombatLog log) {
            if (log == null)
                return;

            LogPanel.ShowReward(log.award, log.packageChange);
            if (log.HasCompleteTask) {
                var task = Singleton<StaticHttpData>.Instance.GetQuest(log.completeTaskId);
                LogPanel.ShowTaskReward(task, log.taskAward, log.packageChange);
            }

            if (Singleton<UserModel>.Instance.NewHand == 15) {
                NewHandsController.Instance.ClickBG(string.Empty);
            }
        }

        /// <summary>
        /// Finds the current player's level by matching currId against playerList pids, and leaves
        /// it at 0 when nothing matches. The panel is always activated first, then collapsed if a
        /// boss bar is showing.
        /// </summary>
        public void ShowTask(CombatLog log) {
            if (log == null)
                return;

            int playerLevel = 0;
            for (int i = 0; i < log.playerList.Length; i++) {
                if (log.currId == log.playerList[i].pid) {
                    playerLevel = log.playerList[i].lv;
                    break;
                }
            }

            TaskLog.gameObject.SetActive(true);
            if (mNotShowTaskLog)
                TaskLog.closeTaskPanel(false);

            TaskLog.SetQuest(
                log.currTaskId, 
                log.nextTaskId, 
                log.killMonsterNum, 
                playerLevel,
                log.taskBekilled
            );
        }

        public void MonsterDeadTask(string pid) {
            TaskLog.RefreshTask(pid);
        }

        /// <summary>
        /// For a critical hit, a punch scale runs alongside the 0.5 s rise. The text is destroyed
        /// when the rise completes.
        /// </summary>
        public void ShowDamage(Entity entity, int damage, bool isCritical) {
            var pos = getScreenPosition(entity);
         
            var floatText = createFloatText();
            floatText.transform.localPosition = pos;
            floatText.text = damage.ToString();
            floatText.rectTransform.DOLocalMoveY(pos.y + 20f, 0.5f).OnComplete(() => {
                Destroy(floatText.gameObject);
            });

            if (isCritical)
                floatText.rectTransform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.0f), 0.5f, 5, 1.1f);
        }

        public void ShowDodge(Entity entity) {
            var pos = getScreenPosition(entity);
            
            var floatText = createFloatText();
            floatText.transform.localPosition = pos;
            floatText.text = "闪避!";
            floatText.color = Color.green;
            floatText.GetComponent<Outline>().effectColor = Color.black;
            floatText.rectTransform.DOLocalMoveY(pos.y + 20f, 0.5f).OnComplete(() => {
                Destroy(floatText.gameObject);
            });
        }

        /// <summary>
        /// Image-based number. Random.Range on ints excludes the maximum, so the jitter is x in
        /// [-25,24] and y in [-15,14]. Example: pos (300,200), posx -10, posy 7 starts at (290,200)
        /// and pops up to y=257 in 0.08 s. The 0.8 s scale to one then serves as a hold before the
        /// object is destroyed. The returned object disappears about 0.88 s later.
        /// </summary>
        public GameObject ShowFloatText(Entity entity, int content, bool isCritical) {
            GameObject floatText = CreateFloatTextImg();
            int posx = UnityEngine.Random.Range(-25, 25);
            int posy = UnityEngine.Random.Range(-15, 15);
            var pos = getScreenPosition(entity);
            floatText.transform.localPosition = new Vector3(pos.x + posx, pos.y);

            floatText.GetComponent<FloatTextImg>().ShowNum(content, isCritical);
            floatText.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.0f), 0.08f, 5, 1.0f);
            floatText.transform.DOLocalMoveY(pos.y + 50f + posy, 0.08f).OnComplete(() => {
                floatText.transform.DOScale(Vector3.one, 0.8f).OnComplete(()=> {
                    Destroy(floatText.gameObject);
                });
            });
            return floatText;
        }

        /// <summary>
        /// Same placement and timing as ShowFloatText, but shows mana digits.
        /// </summary>
        public GameObject ShowMpFloatText(Entity entity, int content) {
            GameObject floatText = CreateFloatTextImg();
            int posx = UnityEngine.Random.Range(-25, 25);
            int posy = UnityEngine.Random.Range(-15, 15);
            var pos = getScreenPosition(entity);
            floatText.transform.localPosition = new Vector3(pos.x + posx, pos.y);
            floatText.GetComponent<FloatTextImg>().ShowMpFloatNum(content);
            floatText.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.0f), 0.08f, 5, 1.0f);
            floatText.transform.DOLocalMoveY(pos.y + 50f + posy, 0.08f).OnComplete(() => {
                floatText.transform.DOScale(Vector3.one, 0.8f).OnComplete(() => {
                    Destroy(floatText.gameObject);
                });
            });
            return floatText;
        }

        /// <summary>
        /// Same flow as ShowFloatText with a slightly longer 0.1 s pop and no number.
        /// </summary>
        public GameObject ShowDodgeTextImg(Entity entity) {
            GameObject floatText = CreateFloatTextImg();
            int posx = UnityEngine.Random.Range(-25, 25);
            int posy = UnityEngine.Random.Range(-15, 15);
            var pos = getScreenPosition(entity);
            floatText.transform.localPosition = new Vector3(pos.x + posx, pos.y);
            floatText.GetComponent<FloatTextImg>().ShowDodge();
            floatText.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.0f), 0.1f, 5, 1.0f);
            floatText.transform.DOLocalMoveY(pos.y + 50f + posy, 0.1f).OnComplete(() => {
                floatText.transform.DOScale(Vector3.one, 0.8f).OnComplete(() => {
                    Destroy(floatText.gameObject);
                });
            });
            return floatText;
        }

        /// <summary>
        /// Places a new bar 40 units above the projected point; MoveUnitBar later keeps the
        /// entity's HPbar 80 units above it.
        /// </summary>
        public GameObject ShowUnitBar(Entity entity) {
            GameObject unitBar = CreateUnitBar();
            var pos = getScreenPosition(entity);
            unitBar.transform.localPosition = new Vector3(pos.x, pos.y + 40);
            return unitBar; 
        }

        /// <summary>
        /// Returns the single shared boss bar instead of a new instance. It also sets the flag that
        /// makes later ShowTask calls collapse the task panel.
        /// </summary>
        public GameObject ShowBossUnitBar() {
            mNotShowTaskLog = true;
            TaskLog.closeTaskPanel(false);
            mBossBar.SetActive(true);
            return mBossBar;
        }

        public void HideBossUnitBar() {
            mBossBar.SetActive(false);
            mNotShowTaskLog = false;
        }

        /// <summary>
        /// Calls destoryUnit on every child of the bar root, so each child must carry UnitStateBar.
        /// HideBossUnitBar at the end also re-enables the task log.
        /// </summary>
        public void DestoryAllNormalBar() {
            if (mFloatBarRoot == null)
                return;

            for (int i = 0; i < mFloatBarRoot.childCount; i++) {
                mFloatBarRoot.GetChild(i).GetComponent<UnitStateBar>().destoryUnit();
            }
            if (hasBarClear)
                mAllBarClear = true;
            HideBossUnitBar();
        }

        /// <summary>
        /// Meant to be called repeatedly so the entity's HP bar follows its projected position.
        /// </summary>
        public void MoveUnitBar(Unit entity) {
            var pos = getScreenPosition(entity);
            entity.HPbar.transform.localPosition = new Vector3(pos.x, pos.y + 80);
        }

        #region Private Methods
        private RectTransform mFloatTextRoot;
        private RectTransform mFloatBarRoot;

        private Transform mTransform;
        /// <summary>
        /// Lifts the projected point 2 world units above the entity's transform position, so texts
        /// and bars appear over the entity.
        /// </summary>
        private readonly Vector3 mFloatOffset = new Vector3(0, 2f, 0);
        private Image mBlackMask;
        private GameObject mBossBar;
        /// <summary>
        /// Order matters here: mTransform must be set before CreateNullPanel, and mCombatCamera and
        /// mCanvas are used by every projection. The scene must contain a CombatCamera, or the
        /// lookup throws.
        /// </summary>
        protected void Awake() {
            mTransform = transform;
            mCanvas = GetComponent<Canvas>();
            mCombatCamera = FindObjectOfType<CombatCamera>().GetComponentInChildren<Camera>();
            mFloatTextRoot = CreateNullPanel("FloatTexts");
            mFloatBarRoot = CreateNullPanel("FloatBars");

            // Moves the new bar root to Background's index, which pushes Background and every
            // later sibling one step down. Background and what follows therefore draw over the
            // bars.
            mFloatBarRoot.transform.SetSiblingIndex(
                mTransform.FindChild("Background").GetSiblingIndex()
            );
            // Likewise puts the text root just before TaskLogPanel, so the task panel and later
            // siblings draw over floating texts.
            mFloatTextRoot.transform.SetSiblingIndex(
               mTransform.FindChild("TaskLogPanel").GetSiblingIndex()
            );

            mBlackMask = mTransform.Find("Image - FadeMask").GetComponent<Image>();
            mBlackMask.color = Color.black;
            // Gives the mask its own material instance, so FadeToBlack and FadeToBright change
            // only this image.
            mBlackMask.material = new Material(mBlackMask.materialForRendering);
            mBlackMask.gameObject.SetActive(true);

            mBossBar = mTransform.FindChild("BossHpBar").gameObject;

            PlayerStatePanel = transform.Find("UnitStatePanel - Player").GetComponent<UnitStatePanel>();
            TargetStatePanel = transform.Find("UnitStatePanel - Target").GetComponent<UnitStatePanel>();
            PlayerBuffPanel = transform.Find("UnitBuffPanel - Player").GetComponent<UnitBuffPanel>();
            PlayerSkillPanel = transform.Find("UnitSkillPanel - Player").GetComponent<UnitSkillPanel>();
            LogPanel = transform.Find("CombatLogPanel").GetComponent<CombatLogPanel>();
            mMapNameText = mTransform.Find("Background/Image - MapBackground/Text").GetComponent<Text>();
            TaskLog = transform.Find("TaskLogPanel").GetComponent<TaskLogPanel>();

            // Stays hidden until BattleFail shows the countdown.
            mdeadInfoPanel = transform.FindChild("deadInfoPanel").gameObject;
            mdeadInfoPanel.SetActive(false);

            // Runs last; it sets the canvas scaleFactor that getScreenPosition divides by.
            initializeCamera();
        }
        
        /// <summary>
        /// Stretch anchors with zero offsets make the panel fill the HUD. The bottom-left pivot
        /// makes child localPosition measured from the bottom-left corner, the same origin
        /// WorldToScreenPoint uses, so projected points can be assigned directly.
        /// </summary>
        private RectTransform CreateNullPanel(string name) {
            var p = new GameObject(name).AddComponent<RectTransform>();
            p.localPosition = Vector3.zero;
            p.SetParent(mTransform, false);
            p.pivot = Vector2.zero;
            p.anchorMin = Vector2.zero;
            p.anchorMax = Vector2.one;
            p.offsetMin = Vector2.zero;
            p.offsetMax = Vector2.zero;

            return p;
        }
        
        /// <summary>
        /// The prefab is loaded on every call. SetParent keeps world transforms by default, so the
        /// scale is reset to one afterwards.
        /// </summary>
        private GameObject CreateUnitBar() {
            var prefab = Resources.Load<GameObject>("Prefabs/Huds/UnitStateBar");
            var go = (GameObject)Instantiate(prefab);
            go.transform.SetParent(mFloatBarRoot);
            go.transform.localScale = Vector3.one;

            return go;
        }

        private GameObject CreateFloatTextImg() {
            var prefab = Resources.Load<GameObject>("Prefabs/Huds/FloatTextImg");
            var go = (GameObject)Instantiate(prefab);
            go.transform.SetParent(mFloatTextRoot);
            go.transform.localScale = Vector3.one;

            return go;
        }

        /// <summary>
        /// Returns the prefab's Text component, which callers colour and animate.
        /// </summary>
        private Text createFloatText() {
            var prefab = Resources.Load<GameObject>("Prefabs/Huds/FloatText");
            var go = (GameObject)Instantiate(prefab);
            go.transform.SetParent(mFloatTextRoot);
            go.transform.localScale = Vector3.one;

            var text = go.GetComponent<Text>();
            return text;
        }

        /// <summary>
        /// After 0.8 s, the callback first checks whether DestoryAllNormalBar ran meanwhile; if so
        /// it consumes mAllBarClear and does nothing. Otherwise, for any type2 but 3, it destroys
        /// the child named pid. If more than two children remain 0.5 s later, it calls itself again
        /// with the same arguments, repeating while such a child is still found. Type 3 instead
        /// hides the boss bar and lets the task log show again.
        /// </summary>
        public void destoryUnitBar(string pid, int type2) {
            hasBarClear = true;
            M6Main.Instance.DelayExecute(0.8f, () => {
                if (mAllBarClear) {
                    mAllBarClear = false;
                    return;
                }
                if (type2 != 3) {
                    if (mFloatBarRoot.transform.FindChild(pid) != null) {
                        var obj = mFloatBarRoot.transform.FindChild(pid).gameObject;
                        obj.GetComponent<UnitStateBar>().destoryUnit();

                        M6Main.Instance.DelayExecute(0.5f, () => {
                            if (mFloatBarRoot.transform.childCount > 2)
                                destoryUnitBar(pid, type2);
                        });
                    }
                }
                if (type2 == 3) {
                    mNotShowTaskLog = false;
                    mBossBar.SetActive(false);
                }
                hasBarClear = false;
            });
        }
        #endregion

        /// <summary>
        /// Shows the fail dialog and counts down 10, 9 … 1, then hides the panel.
        /// </summary>
        public void BattleFail() {
            DialogSystem.Instance.ShowBattleFailDialog();
            mdeadInfoPanel.SetActive(true);
            currentSecond = 10;
            setDeadTimeNum();
        }

        /// <summary>
        /// Each step shows the number at scale 3 and shrinks it to 1 in 0.1 s, then waits 0.9 s and
        /// decrements, so each number stays for about a second. At 0 the first check hides the
        /// panel and the recursion stops. Requires a "Num" child with ImgStrView.
        /// </summary>
        private void setDeadTimeNum() {
            if (currentSecond < 1) {
                mdeadInfoPanel.SetActive(false);
                return;
            }
            var scalingOut = mdeadInfoPanel.transform.FindChild("Num").gameObject;
            scalingOut.GetComponent<ImgStrView>().SetValue(currentSecond, false, ImgStrView.PivotType.Middle);
            scalingOut.transform.localScale = new Vector3(3, 3, 3);
            scalingOut.transform.DOScale(Vector3.one, 0.1f).OnComplete(() => {
                M6Main.Instance.DelayExecute(0.9f, () => {
                    currentSecond--;
                    setDeadTimeNum();
                });
            });
        }

        #region 浮动文字部分
        /// <summary>
        /// WorldToScreenPoint gives pixels; dividing by scaleFactor gives canvas units. Example:
        /// scaleFactor 1.5 turns pixel (600,900) into (400,600). The z component is divided too and
        /// ends up in localPosition.
        /// </summary>
        private Vector3 getScreenPosition(Entity entity) {
            var worldPos = entity.Transform.position + mFloatOffset;
            var screenPos = mCombatCamera.WorldToScreenPoint(worldPos) / mCanvas.scaleFactor;

            return screenPos;
        }

        /// <summary>
        /// Without a UICamera-tagged object, this logs a warning and leaves the canvas and its
        /// scaleFactor as they were.
        /// </summary>
        private void initializeCamera() {
            var uiCameraObject = GameObject.FindGameObjectWithTag("UICamera");
            if (uiCameraObject == null) {
                Debug.LogWarning("Can't find UICamera");
                return;
            }

            var canvas = GetComponent<Canvas>();
            canvas.worldCamera = uiCameraObject.GetComponent<Camera>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;

            // Layouts at least 0.7 times as wide as tall scale by height against 960, narrower
            // ones by width against 640. Example: 1080×1440 takes the height branch (1080 ≥ 1008),
            // giving 1.5; 1080×1920 takes the width branch (1080 < 1344), giving 1.6875.
            if (Screen.width >= 0.7f * Screen.height) {
                canvas.scaleFactor = Screen.height * 1f / 960f;
            } else {
                canvas.scaleFactor = Screen.width * 1f / 640f;
            }
        }
        private Canvas mCanvas;
        private GameObject mdeadInfoPanel;

        private Text mMapNameText;
        private Camera mCombatCamera;
        #endregion

    }
}

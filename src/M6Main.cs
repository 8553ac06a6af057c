/*
 * Bootstraps the client from a persistent root object. Awake sets the static Instance and builds
 * the Canvas, with one child per UI layer, and a UI 3D camera under this object. It then starts
 * the game clock, loads language and sensitive-word text, initializes system settings and
 * registers request filters. Start, which Unity runs after the Awake calls in the scene, opens the
 * first screen. The same object also hosts delayed-action coroutines and keeps a counter that
 * gates the EventSystem.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Platform;

namespace Galletor.Hunter
{
    /// <summary>
    /// 第一个场景上的主脚本：协程宿主、输入锁、界面层；启动时依次
    /// 启动游戏时钟、加载语言文本、读系统设置、注册请求过滤器与状态处理，再打开第一个界面（选服与登录）。
    /// </summary>
    public class M6Main : MonoBehaviour
    {
        /// <summary>
        /// 设计分辨率
        /// </summary>
        public const float DesignWidth = 960f;
        public const float DesignHeight = 640f;

        /// <summary>
        /// Number of outstanding LockInput calls; input stays off while it is above zero.
        /// </summary>
        private int mInputLocks;

        public static M6Main Instance { get; private set; }

        /// <summary>
        /// 界面缩放（屏幕对设计分辨率）
        /// </summary>
        public float ScaleFactor
        {
            // Takes the smaller axis ratio so the 960×640 design fits inside the screen: at
            // 1920×1080 the ratios are 2.0 and 1.6875, giving 1.6875.
            get { return Mathf.Min(Screen.width / DesignWidth, Screen.height / DesignHeight); }
        }

        /// <summary>
        /// 界面根（Canvas），其下为各层
        /// </summary>
        public Transform Canvas { get; private set; }

        protected void Awake()
        {
            Instance = this;
            // Keeps this object, with its Canvas and camera children, alive across scene loads.
            DontDestroyOnLoad(gameObject);
            createLayers();
            CreateUI3DCamera();
            InitTime();
            LoadLanguage();
            InitSettings();
            RegisterFilters();
        }

        protected void Start()
        {
            OpenFirstScreen();
        }

        /// <summary>
        /// 延迟 seconds 秒执行
        /// </summary>
        public Coroutine DelayExecute(float seconds, Action action)
        {
            return StartCoroutine(delayExecute(seconds, action));
        }

        /// <summary>
        /// 下一帧执行
        /// </summary>
        public Coroutine ExecuteAtNextFrame(Action action)
        {
            // A negative delay selects the one-frame yield in delayExecute.
            return StartCoroutine(delayExecute(-1, action));
        }

        /// <summary>
        /// 锁定输入（可嵌套，解锁同样次数后恢复）
        /// </summary>
        public void LockInput()
        {
            mInputLocks++;
            // Disabling EventSystem.current stops pointer and navigation events for all UI until
            // the matching unlock.
            EventSystem.current.enabled = false;
        }

        public void UnlockInput()
        {
            // Unlocks at a count of zero are ignored, so the count never goes negative; after two
            // locks, the first unlock leaves input disabled and the second re-enables it.
            if (mInputLocks > 0 && --mInputLocks == 0)
            {
                EventSystem.current.enabled = true;
            }
        }

        /// <summary>
        /// Runs as a coroutine on this MonoBehaviour, so pending actions are dropped if this object
        /// is deactivated or destroyed before they fire.
        /// </summary>
        private IEnumerator delayExecute(float seconds, Action action)
        {
            if (seconds < 0)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(seconds);
            }
            action();
        }

        /// <summary>
        /// Canvas 下的界面层，自下而上，层名即标签
        /// </summary>
        private void createLayers()
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.transform.SetParent(transform);
            Canvas = canvas.transform;
            foreach (string name in LayerTagNames.All)
            {
                GameObject layer = new GameObject(name);
                // Each name must be defined as a tag in the project, since assigning an undefined
                // tag raises an error; later layers become later siblings and so draw above
                // earlier ones.
                layer.tag = name;
                layer.transform.SetParent(Canvas);
            }
        }

        /// <summary>
        /// 场景中的 UI 3D 相机：角色、神器、神格模型显示在其下（界面以 FindObjectOfType&lt;UI3DCamera&gt; 取用，战斗中关其 Camera）
        /// </summary>
        private void CreateUI3DCamera()
        {
            GameObject camera = new GameObject("UI3DCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<UI3DCamera>();
            camera.transform.SetParent(transform);
        }

        /// <summary>
        /// 游戏时钟：TimeManager 每帧触发到点的 Alarm 与 ITick（服务器时间由 FilterController 同步）
        /// </summary>
        private void InitTime()
        {
            TimeManager.Instance.Initialize();
        }

        /// <summary>
        /// 语言文本：Resources/I18N/语言/Language；敏感词库（以 | 分隔）：Resources/I18N/语言/Sensitive
        /// </summary>
        private void LoadLanguage()
        {
            TextAsset text = Resources.Load<TextAsset>(ResourceManager.GetPath(false, true, "Language"));
            // The Language asset is required: if it is missing, text is null and reading text.text
            // throws, while a missing Sensitive asset just passes null on.
            LanguageSystem.Instance.parse(text.text);
            TextAsset sensitive = Resources.Load<TextAsset>(ResourceManager.GetPath(false, true, "Sensitive"));
            LanguageSystem.Instance.InitSensitive(sensitive == null ? null : sensitive.text);
        }

        /// <summary>
        /// 系统设置：音乐、音效开关
        /// </summary>
        private void InitSettings()
        {
            SystemSettingModel.Instance.Initialize();
        }

        /// <summary>
        /// 请求过滤器与状态处理（SameIdLogin、ServerIsUnderMaintenance、SessionExpired ...）
        /// </summary>
        private void RegisterFilters()
        {
            FilterController.Instance.Initialize();
        }

        /// <summary>
        /// 第一个界面：初始化平台 SDK（注销、初始化、退出回调），取服务器列表，显示登录界面
        /// </summary>
        private void OpenFirstScreen()
        {
            MpassportController.Instance().InitSDK();
            SppController.Instance.InitStart(false);
        }
    }
}

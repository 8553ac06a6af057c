/*
 * Runs the login screen. Awake subscribes to the login model's server-change event, fills the
 * server label, shows the version, plays the login music, picks a platform or manual-entry layout
 * and then sets localized labels and images. update rewrites the server label from the model's
 * current server, and OnDestroy removes that handler. OnStartMove and ShowRemoveEffect slide the
 * controls with DOTween; ShowRemoveEffect then fades the mask and logo to black and calls the
 * caller's callback when the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Login
{
    [RequirePrefab("GUI/Login/LoginView")]
    public class LoginView : SceneBase
    {
        // 用户名input field
        public InputField nameInput;

        // 密码input field
        public InputField pwdInput;

        // 登录按钮
        public Button loginBtn;

        // 服务列表按钮
        public Button ServerListBtn;
        // 注销账号
        public Button logoutBtn;

        public Text serverText;

        // LOGO图片
        public RawImage LogoImage;

        // QQ登录
        public Button QQBtn;

        // 微信登录
        public Button WXBtn;

        public GameObject AllServerList;
        public GameObject SingleServerList;
        public Text SingleServerText;

        // 上次登录
        public Button LastLoginServer;

        // 游戏版本号
        public Text VersionText;

        // 游戏build信息
        public Text BuildTimeText;

        // 游戏公告
        public Button NoticeButton;
        
        private readonly LoginModel mModel = LoginModel.Instance;


        protected override void Awake()
        {
            base.Awake();
            // Subscribing keeps the server label in step with the model. The direct call to update
            // sets the label before any change event fires.
            this.mModel.CurrentServerChanged += new System.Action(this.update);
            this.update();
            VersionText.text = "V. " + UpgradeConfig.AppVersion;
            // The build line is only filled and shown in debug builds; otherwise BuildTimeText
            // keeps its prefab state.
            if (Debug.isDebugBuild)
            {
                BuildTimeText.gameObject.SetActive(true);
                BuildTimeText.text = "Build: " + UpgradeConfig.VersionBuild;
            }
            AudioClip clip = Resources.Load("Sounds/BGM/login") as AudioClip;
            AudioSystem.Instance.PlayBGM(clip);
            // DOTween is initialised here, before any tween in this view starts.
            DOTween.Init();
            SetBtns();

            // SetLanuageText;
            nameInput.transform.FindChild("Label").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "Id");
            pwdInput.transform.FindChild("Label").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "Pwd");
			nameInput.transform.FindChild("Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "changeId");
            this.CachedTransform.FindChild("ChooseSeverPanel/TopName/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "serverListTitle");
            this.CachedTransform.FindChild("ChooseSeverPanel/Left/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "allServer");
            LastLoginServer.transform.FindChild("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "lastLogin");
            ServerListBtn.transform.FindChild("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "serverTips");

            // 获取图片 并替换
            string path = ResourceManager.GetPath(false, true, "Login/LOGO");
            this.CachedTransform.Find("LogoImage").GetComponent<RawImage>().texture = Resources.Load<Texture>(path);

            path = ResourceManager.GetPath(false, true, "Login/qiehuanzhanghao");
            this.CachedTransform.Find("Panel/LogoutButton/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Login/zi-jinruyouxi");
            this.CachedTransform.Find("Panel/Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        private void OnDestroy()
        {
            // Removing a new delegate works because C# delegate equality compares target and
            // method, so this removes the handler added in Awake.
            this.mModel.CurrentServerChanged -= new System.Action(this.update);
        }

        private void SetBtns()
        {
            // If the platform is not ready, the last saved id and password are filled in and the
            // manual-entry layout is used. Otherwise the platform layout is used.
            if (!MpassportController.Instance().IsPlatReady)
            {
                nameInput.text = SystemSettingModel.Instance.lastId;
                pwdInput.text = SystemSettingModel.Instance.lastPwd;
                SetNoPlatView();
            }
            else
            {
                SetPlatView();
            }
        }

        

        public void SetPlatView()
        {
            // The configured platform string is compared with the enum member's name. Only on a
            // match is the whole Panel hidden and are the QQ and WeChat buttons shown.
            if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
            {
                this.CachedTransform.Find("Panel").gameObject.SetActive(false);
                QQBtn.gameObject.SetActive(true);
                WXBtn.gameObject.SetActive(true);
            }
            // On every platform the logout button is shown, the password hidden and the name made
            // read-only. SetNoPlatView reverses only these three settings and never touches Panel
            // or the QQ and WeChat buttons.
            logoutBtn.gameObject.SetActive(true);
            pwdInput.gameObject.SetActive(false);
            nameInput.interactable = false;
        }

        public void SetNoPlatView()
        {
            logoutBtn.gameObject.SetActive(false);
            pwdInput.gameObject.SetActive(true);
            nameInput.interactable = true;
        }

        
        /// <summary>
        /// Needs at least four objects. The first object and the third object's parent start at x =
        /// -530, and the second and fourth start at +530. Once the logo has grown from 0.1 to full
        /// scale over 0.3 s, all four slide to x = 0 over 0.25 s. ChooseSeverPanel is shrunk to 0.1
        /// here but never tweened back.
        /// </summary>
        void OnStartMove(GameObject[] objects) {
            LogoImage.transform.localScale = new Vector3(0.1f,0.1f);
            objects[0].transform.localPosition = new Vector3(-530,objects[0].transform.localPosition.y);
            objects[1].transform.localPosition = new Vector3(530,objects[1].transform.localPosition.y);
            objects[2].transform.parent.localPosition = new Vector3(-530,objects[2].transform.parent.localPosition.y);
            objects[3].transform.localPosition= new Vector3(530,objects[3].transform.localPosition.y);
            transform.FindChild("ChooseSeverPanel").localScale = new Vector3(0.1f,0.1f);
            LogoImage.transform.DOScale(Vector3.one,0.3f).OnComplete(() =>{
                objects[0].transform.DOLocalMoveX(0,0.25f);
                objects[1].transform.DOLocalMoveX(0,0.25f);
                objects[2].transform.parent.DOLocalMoveX(0,0.25f);
                objects[3].transform.DOLocalMoveX(0,0.25f);
            });
        }

        /// <summary>
        /// The name field always slides left. In manual mode the password slides right, the server
        /// row left and the login button right. In platform mode the server row and login button
        /// move the other way and logout slides right. The black fade starts when the login-button
        /// tween completes. callback must not be null, because callback.Invoke is read when that
        /// tween completes.
        /// </summary>
        public void ShowRemoveEffect(GameObject[] objs,System.Action callback) {
            nameInput.transform.DOLocalMoveX(-530, 0.25f);
            if(!MpassportController.Instance().IsPlatReady){
                pwdInput.transform.DOLocalMoveX(530,0.25f);
                serverText.transform.parent.DOLocalMoveX(-530,0.25f);
                loginBtn.transform.DOLocalMoveX(530,0.25f).OnComplete(()=>{
                    (transform.FindChild("LoginMask").GetComponent<Image>()).DOColor(Color.black, 0.25f);
                    LogoImage.DOColor(Color.black,0.25f).OnComplete(callback.Invoke);
                });
            }else{
                serverText.transform.parent.DOLocalMoveX(530,0.25f);
                loginBtn.transform.DOLocalMoveX(-530,0.25f).OnComplete(()=>{
                    (transform.FindChild("LoginMask").GetComponent<Image>()).DOColor(Color.black, 0.25f);
                    LogoImage.DOColor(Color.black,0.25f).OnComplete(callback.Invoke);
                });
                logoutBtn.transform.DOLocalMoveX(530,0.25f);
            }
        }

        # region Controller

        /// <summary>
        /// A null current server shows the localized network-error text. Otherwise the server id
        /// and name are put into the "LoginController"/"name" template.
        /// </summary>
        private void update()
        {
            if (this.mModel.CurrentServer == null)
            {
                serverText.text = LanguageSystem.Instance.getText("system", "net_io_error");
            }
            else
            {
                SppServerItem currentServer = this.mModel.CurrentServer;
                serverText.text = LanguageSystem.Instance.getReplaceTxt("LoginController", "name", currentServer.serverId, currentServer.serverName);
            }
        }

        #endregion
    }
}

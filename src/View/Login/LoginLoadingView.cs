/*
 * Loading screen that shows progress as a bar and a percentage, plus the app version, a random
 * tip, a company line and a logo, all set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Login
{
	[RequirePrefab("GUI/Login/LoginLoadingView")]
	public class LoginLoadingView : SceneBase
	{
        #region 属性
        public Slider Slider_Progress;
        public Text Txt_Slider;
        public Text Txt_Version;
        public Text Txt_Tips;
        #endregion
        #region method
        /// <summary>
        /// progress is a whole percentage; for example, 45 sets the slider to 0.45 and the text to
        /// "LOADING 45%".
        /// </summary>
        public void SetProgress(int progress)
		{
			Slider_Progress.value = progress / 100f;
            Txt_Slider.text = string.Format("LOADING {0}%", progress);
		}
		#endregion
        #region SceneBase method
        protected override void Awake()
        {
            base.Awake();
            Txt_Version.text = UpgradeConfig.AppVersion;
            // Takes a random notice of type 6 from StaticHttpData.
            Txt_Tips.text = Singleton<StaticHttpData>.Instance.GetRandomNoticeByType(6);
            transform.FindChild("Txt_Left").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "company");
            var path = ResourceManager.GetPath(false, true, "Login/LOGO");
            transform.Find("Img_Logo").GetComponent<RawImage>().texture = Resources.Load<Texture>(path);
        }
        #endregion
    }
}

/*
 * Shows the player's game settings as slide toggles (music, sound, visual effects, auto-smelt, and
 * four quality filters for auto-smelt) and saves them to the server. The SystemSettingModel
 * singleton holds all the state: the dialog reads each flag from it to draw a toggle and writes
 * the inverted flag back on every click. Awake fills the localized labels first, and Init must
 * then be called to draw the toggles and attach the click handlers. The quality toggles depend on
 * the master smelt toggle: picking a quality turns the master on, and turning the master off
 * clears all four qualities. OK posts the current model values as a form and closes the dialog
 * once the response arrives.
 */
using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using UnityEngine.UI;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 游戏设置相关View
    /// </summary>
    [RequirePrefab("GUI/VIP/SettingDialog")]
    public class GameSettingDialog : DialogBase
    {
        #region
        public Button MusicOpenBtn;
        public Button SFXOpenBtn;
        public Button EffectOpenBtn;
        public Button SmeltOpenBtn;
        public Button S_WhiteBtn;
        public Button S_GreenBtn;
        public Button S_BlueBtn;
        public Button S_PurpleBtn;
        public Button OK_Btn;
        public Text UIDText;
        #endregion
        #region 公有方法
        /// <summary>
        /// Draws every toggle from the current model state with ShowEffect false, so the dialog
        /// opens with sliders already in place instead of animating. It then attaches one click
        /// handler per button, plus the OK handler.
        /// </summary>
        public void Init()
        {
            bool musicSwitch = SystemSettingModel.Instance.musicSwitch;
            SetApplyBtn(musicSwitch, MusicOpenBtn.gameObject, false);
            MusicOpenBtn.onClick.AddListener(ClickMusicBtn);
            bool sFXSwitch = SystemSettingModel.Instance.effectSwitch;
            SetApplyBtn(sFXSwitch, SFXOpenBtn.gameObject, false);
            SFXOpenBtn.onClick.AddListener(ClickSFXBtn);
            bool effectSwitch = SystemSettingModel.Instance.effectImgSwitch;
            SetApplyBtn(effectSwitch, EffectOpenBtn.gameObject, false);
            EffectOpenBtn.onClick.AddListener(ClickEffectBtn);
            bool autoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
            SetApplyBtn(autoSmeltSwitch, SmeltOpenBtn.gameObject, false);
            SmeltOpenBtn.onClick.AddListener(ClickSmletBtn);

            bool autoSmeltWhite = SystemSettingModel.Instance.autoSmeltWhiteSwith;
            SetApplyBtn(autoSmeltWhite, S_WhiteBtn.gameObject, false);
            S_WhiteBtn.onClick.AddListener(ClickSmletWBtn);
            bool autoSmeltGreen = SystemSettingModel.Instance.autoSmeltGreenSwith;
            SetApplyBtn(autoSmeltGreen, S_GreenBtn.gameObject, false);
            S_GreenBtn.onClick.AddListener(ClickSmletGBtn);
            bool autoSmeltBlue = SystemSettingModel.Instance.autoSmeltBlueSwith;
            SetApplyBtn(autoSmeltBlue, S_BlueBtn.gameObject, false);
            S_BlueBtn.onClick.AddListener(ClickSmletBBtn);
            bool autoSmeltPurple = SystemSettingModel.Instance.autoSmeltPurpleSwith;
            SetApplyBtn(autoSmeltPurple, S_PurpleBtn.gameObject, false);
            S_PurpleBtn.onClick.AddListener(ClickSmletPBtn);
            OK_Btn.onClick.AddListener(ClickOKBtn);
            // Shows the current user's Uid from the UserModel singleton in the label.
            UIDText.text = string.Format("该角色UID:{0}", Framework.Common.Singleton<Model.User.UserModel>.Instance.Uid);
        }
        /// <summary>
        /// Every toggle handler follows the same pattern: read the old flag, move the slider to the
        /// inverted value with animation, then store the inverted value in the model.
        /// </summary>
        private void ClickMusicBtn()
        {
            bool musicSwitch = SystemSettingModel.Instance.musicSwitch;
            SetApplyBtn(!musicSwitch, MusicOpenBtn.gameObject, true);
            SystemSettingModel.Instance.musicSwitch = !musicSwitch;
        }

        private void ClickSFXBtn()
        {
            bool sFXSwitch = SystemSettingModel.Instance.effectSwitch;
            SetApplyBtn(!sFXSwitch, SFXOpenBtn.gameObject, true);
            SystemSettingModel.Instance.effectSwitch = !sFXSwitch;
        }

        private void ClickEffectBtn()
        {
            bool effectSwitch = SystemSettingModel.Instance.effectImgSwitch;
            SetApplyBtn(!effectSwitch, EffectOpenBtn.gameObject, true);
            SystemSettingModel.Instance.effectImgSwitch = !effectSwitch;
        }

        /// <summary>
        /// autoSmeltSwitch still holds the value from before the click, so the branch below runs
        /// only when the master is being turned off. Turning it on leaves the four quality flags as
        /// they were.
        /// </summary>
        private void ClickSmletBtn()
        {
            bool autoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
            SetApplyBtn(!autoSmeltSwitch, SmeltOpenBtn.gameObject, true);
            SystemSettingModel.Instance.autoSmeltSwitch = !autoSmeltSwitch;
            if (autoSmeltSwitch)
            {
                // Switching auto-smelt off also resets every quality filter, both on screen and in
                // the model, so no quality stays selected while the master is off.
                SetApplyBtn(false, S_WhiteBtn.gameObject , true);
                SetApplyBtn(false,  S_GreenBtn.gameObject, true);
                SetApplyBtn(false, S_BlueBtn.gameObject, true);
                SetApplyBtn(false, S_PurpleBtn.gameObject, true);
                SystemSettingModel.Instance.autoSmeltWhiteSwith = false;
                SystemSettingModel.Instance.autoSmeltGreenSwith = false;
                SystemSettingModel.Instance.autoSmeltBlueSwith = false;
                SystemSettingModel.Instance.autoSmeltPurpleSwith = false;
            }
        }

        /// <summary>
        /// A quality toggle first forces the master on when it is off. That inner call sees the old
        /// value false, so it skips the clearing branch. Example: master off and white off; one
        /// click turns the master on and then white on.
        /// </summary>
        private void ClickSmletWBtn()
        {
            bool autoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!autoSmeltSwitch)
            {
                ClickSmletBtn();
            }
            bool autoSmeltWhiteSwith = SystemSettingModel.Instance.autoSmeltWhiteSwith;
            SetApplyBtn(!autoSmeltWhiteSwith, S_WhiteBtn.gameObject, true);
            SystemSettingModel.Instance.autoSmeltWhiteSwith = !autoSmeltWhiteSwith;
        }

        private void ClickSmletGBtn()
        {
            bool autoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!autoSmeltSwitch)
            {
                ClickSmletBtn();
            }
            bool autoSmeltGreenSwith = SystemSettingModel.Instance.autoSmeltGreenSwith;
            SetApplyBtn(!autoSmeltGreenSwith, S_GreenBtn.gameObject, true);
            SystemSettingModel.Instance.autoSmeltGreenSwith = !autoSmeltGreenSwith;
        }

        private void ClickSmletBBtn()
        {
            bool autoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!autoSmeltSwitch)
            {
                ClickSmletBtn();
            }
            bool autoSmeltBlueSwith = SystemSettingModel.Instance.autoSmeltBlueSwith;
            SetApplyBtn(!autoSmeltBlueSwith, S_BlueBtn.gameObject, true);
            SystemSettingModel.Instance.autoSmeltBlueSwith = !autoSmeltBlueSwith;
        }

        private void ClickSmletPBtn()
        {
            bool autoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
            if (!autoSmeltSwitch)
            {
                ClickSmletBtn();
            }
            bool autoSmeltPurpleSwith = SystemSettingModel.Instance.autoSmeltPurpleSwith;
            SetApplyBtn(!autoSmeltPurpleSwith, S_PurpleBtn.gameObject, true);
            SystemSettingModel.Instance.autoSmeltPurpleSwith = !autoSmeltPurpleSwith;
        }

        /// <summary>
        /// Builds the save request from the model as it stands now, not from any state kept in the
        /// dialog. Booleans go out as 1 or 0.
        /// </summary>
        private void ClickOKBtn()
        {
            WWWForm wwwForm = new WWWForm();

            wwwForm.AddField("is_auto_smelting", SystemSettingModel.Instance.autoSmeltSwitch ? 1 : 0);
            if (SystemSettingModel.Instance.autoSmeltSwitch)
            {
                // Selected qualities are joined in the fixed order white 0, green 1, blue 2,
                // purple 3, each followed by an underscore. Example: white and blue on gives
                // "0_2_", which is trimmed to "0_2". With nothing selected an empty string is
                // sent. When the master is off, the quality field is left out of the form
                // entirely.
                string quairty = string.Empty;
                if (SystemSettingModel.Instance.autoSmeltWhiteSwith)
                {
                    quairty += "0_";
                }
                if (SystemSettingModel.Instance.autoSmeltGreenSwith)
                {
                    quairty += "1_";
                }
                if (SystemSettingModel.Instance.autoSmeltBlueSwith)
                {
                    quairty += "2_";
                }
                if (SystemSettingModel.Instance.autoSmeltPurpleSwith)
                {
                    quairty += "3_";
                }
                //去除尾部的_
                if (quairty.Length > 0)
                {
                    quairty = quairty.Substring(0, quairty.Length - 1);
                }
                wwwForm.AddField("quality", quairty);
            }
            wwwForm.AddField("music", SystemSettingModel.Instance.musicSwitch ? 1 : 0);
            wwwForm.AddField("special_effect", SystemSettingModel.Instance.effectImgSwitch ? 1 : 0);
            wwwForm.AddField("sound_effect", SystemSettingModel.Instance.effectSwitch ? 1 : 0);
            // The callback does not inspect ret. It shows the success confirmation and closes the
            // dialog.
            HTTP.JsonAct("?act=User.isOpenAutoSmelting", wwwForm, (ret) =>
            {
                DialogSystem.Instance.ShowConfirmDialog("设置修改成功", null, null);
                close();
            });
        }

        /// <summary>
        /// Expects the toggle object to have children named Open, Close and Button. The active
        /// side's image keeps its own material and the other side is greyed. The Button knob goes
        /// to the active side: with ShowEffect it tweens only its local X over 0.3 seconds through
        /// DOTween, and without it the knob snaps to the side's full local position.
        /// </summary>
        private void SetApplyBtn(bool Open, GameObject OpenBtn, bool ShowEffect = true)
        {
            // The grey material is loaded through Resources on every call, so the path must exist
            // under a Resources folder.
            Material greyMaterial = Resources.Load<Material>("Materials/Grey Material");
            Image Image_On = OpenBtn.transform.FindChild("Open").GetComponent<Image>();
            Image Image_OFF = OpenBtn.transform.FindChild("Close").GetComponent<Image>();
            Image Image_SlideBtn = OpenBtn.transform.FindChild("Button").GetComponent<Image>();
            if (Open)
            {
                Image_On.material = null;
                Image_OFF.material = greyMaterial;
                if (ShowEffect)
                {
                    Image_SlideBtn.transform.DOLocalMoveX(Image_On.transform.localPosition.x, 0.3f);
                }
                else
                {
                    Image_SlideBtn.transform.localPosition = Image_On.transform.localPosition;
                }

            }
            else
            {
                Image_On.material = greyMaterial;
                Image_OFF.material = null;
                if (ShowEffect)
                {
                    Image_SlideBtn.transform.DOLocalMoveX(Image_OFF.transform.localPosition.x, 0.3f);
                }
                else
                {
                    Image_SlideBtn.transform.localPosition = Image_OFF.transform.localPosition;
                }

            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Runs before Init and fills each row label with localized text from the "setting"
        /// section. The child paths must match the prefab hierarchy, or FindChild returns null and
        /// the GetComponent call fails.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Transform title = transform.FindChild("TopName/name");
            title.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "title");

            Transform text1 = transform.FindChild("Music/Text");
            text1.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "music");
            Transform text2 = transform.FindChild("SFX/Text");
            text2.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "sfx");
            Transform text3 = transform.FindChild("Effect/Text");
            text3.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "vfx");
            Transform text4 = transform.FindChild("Smelt/Text");
            text4.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "smelt");

            Transform text5 = transform.FindChild("S_White/Text");
            text5.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "white");

            Transform text6 = transform.FindChild("S_Green/Text");
            text6.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "green");

            Transform text7 = transform.FindChild("S_Blue/Text");
            text7.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "blue");

            Transform text8 = transform.FindChild("S_Purple/Text");
            text8.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("setting", "purple");
        }
        #endregion
    }
}

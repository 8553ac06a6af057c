/*
 * Shows a "new" marker on a UI element whose BtnName matches names broadcast by
 * ShowIconTipsController. While enabled it listens to the controller's show, hide and restart
 * events and registers itself under BtnName; Notice lets callers show or hide directly. HUDNew
 * elements blink a child image called newIcon, NormalBtn and BtnWithIcon elements play a
 * sprite-sheet effect through a UIUVEffectItem on the same object, and ShortBtn and LongBtn have
 * no branch in any switch, so nothing happens for them. isShow tracks whether the marker is
 * currently on.
 */
using UnityEngine;
using Galletor.Hunter.Controller.Common;
using DG.Tweening;
using UnityEngine.UI;


namespace Galletor.Hunter.View.Common {
    public class ShowTipsIconItem : MonoBehaviour {
        public enum ShowIconType {
            HUDNew,//HUD光圈
            ShortBtn,//常规短按钮
            NormalBtn,//长按钮
            LongBtn,//长长的按钮
            BtnWithIcon,//方形按钮
        }

        public ShowIconType ShowType = ShowIconType.HUDNew;
        public string BtnName;

        private bool isShow = false;
        private Image _NewIcon = null;
        private bool isfirst = true;
        /// <summary>
        /// Ignored while already shown; enum names are compared as strings with BtnName and the
        /// first match is enough.
        /// </summary>
        private void GetChangeSign(ShowIconTipsController.ButtonName[] ChangeList) {
            if (isShow) return;
            for (int i = 0; i < ChangeList.Length; i++) {
                if (ChangeList[i].ToString() == BtnName) {
                    ShowTipsIcon();
                    return;
                }
            }
        }
        private void GetHideSign(ShowIconTipsController.ButtonName[] ChangeList) {
            if (!isShow) return;
            for (int i = 0; i < ChangeList.Length; i++) {
                if (ChangeList[i].ToString() == BtnName) {
                    HideIcon();
                    return;
                }
            }
        }

        private void ShowTipsIcon() {
            // The first show only clears isfirst; every later call reports a new icon to the
            // controller before the isShow check.
            if (!isfirst) ShowIconTipsController.Instance.HasNewIconShow();
            isfirst = false;
            if (isShow) return;
            switch (ShowType) {
                case ShowIconType.HUDNew:
                    // The newIcon child is looked up on each show; without it _NewIcon stays null
                    // and ShowNewNIcon does nothing, leaving isShow false.
                    _NewIcon = transform.FindChild("newIcon") == null ? null : transform.FindChild("newIcon").GetComponent<Image>();
                    ShowNewNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    showNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    showIconBtnIcon();
                    break;
            }
        }

        /// <summary>
        /// Restarting only touches a marker that is already showing, so its blink or effect begins
        /// again.
        /// </summary>
        private void RestartIcon() {
            if (!isShow) return;
            switch (ShowType) {
                case ShowIconType.HUDNew:
                    RestartNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    restartNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    restartIconBtnIcon();
                    break;
            }
        }

        private void HideIcon() {
            if (!isShow) return;
            switch (ShowType) {
                case ShowIconType.HUDNew:
                    HideNewNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    hideNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    hideIconBtnIcon();
                    break;
            }
        }

        #region HUD光圈
        private void ShowNewNIcon() {
            if (_NewIcon == null || isShow) return;
            isShow = true;
            _NewIcon.gameObject.SetActive(true);
            HideIconFunc();
        }
        private void HideNewNIcon() {
            if (_NewIcon == null) return;
            isShow = false;
            _NewIcon.gameObject.SetActive(false);
        }
        public void RestartNIcon() {
            if (isShow && _NewIcon != null) {
                // DOKill stops the image's tween; isShow is reset so ShowNewNIcon's guard lets the
                // blink start again.
                _NewIcon.DOKill();
                isShow = false;
                ShowNewNIcon();
            }
        }
        /// <summary>
        /// ShowIconFunc and HideIconFunc call each other on completion, fading the image and its
        /// first child Text between 0 and 1 over one second each way; once isShow is false the next
        /// completion sets alpha instantly and the chain ends.
        /// </summary>
        private void ShowIconFunc() {
            if (isShow) {
                _NewIcon.DOFade(1f, 1f).OnComplete(HideIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 1f);
            }
            else {
                _NewIcon.DOFade(1f, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 0f);
            }
        }
        private void HideIconFunc() {
            if (isShow) {
                _NewIcon.DOFade(0f, 1f).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 1f);
            }
            else {
                _NewIcon.DOFade(1f, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 0f);
            }
        }
        #endregion

        #region 短按钮
        private void showNormalBtnIcon() {
            if (isShow) return;
            isShow = true;
            // A UIUVEffectItem must be on the same object; the short-button and panel-button
            // branches differ only in the texture loaded.
            var effect = GetComponent<UIUVEffectItem>();
            Texture2D SpriteSheetTexture = Resources.Load<Texture2D>("VFX/Textures/u_bt_1");
            effect.SetConfig(SpriteSheetTexture, 4, 4, new Vector3(2f, 2f, 2f), 16, 15, true, false);
            effect.Show();
        }
        private void hideNormalBtnIcon() {
            if (!isShow) return;
            isShow = false;
            var effect = GetComponent<UIUVEffectItem>();
            // Hiding destroys the effect rather than disabling it, and showing again configures it
            // anew.
            effect.DestoryEffect();
        }
        private void restartNormalBtnIcon() {
            if (!isShow) return;
            var effect = GetComponent<UIUVEffectItem>();
            effect.DestoryEffect();
            Texture2D SpriteSheetTexture = Resources.Load<Texture2D>("VFX/Textures/u_bt_1");
            effect.SetConfig(SpriteSheetTexture, 4, 4, new Vector3(2f, 2f, 2f), 16, 15, true, false);
            effect.Show();
        }
        #endregion

        #region 面板按钮
        private void showIconBtnIcon() {
            if (isShow) return;
            isShow = true;
            var effect = GetComponent<UIUVEffectItem>();
            Texture2D SpriteSheetTexture = Resources.Load<Texture2D>("VFX/Textures/u_bt_4");
            effect.SetConfig(SpriteSheetTexture, 4, 4, new Vector3(2f, 2f, 2f), 16, 15, true, false);
            effect.Show();
        }
        private void hideIconBtnIcon() {
            if (!isShow) return;
            isShow = false;
            var effect = GetComponent<UIUVEffectItem>();
            effect.DestoryEffect();
        }
        private void restartIconBtnIcon() {
            if (!isShow) return;
            var effect = GetComponent<UIUVEffectItem>();
            effect.DestoryEffect();
            Texture2D SpriteSheetTexture = Resources.Load<Texture2D>("VFX/Textures/u_bt_4");
            effect.SetConfig(SpriteSheetTexture, 4, 4, new Vector3(2f, 2f, 2f), 16, 15, true, false);
            effect.Show();
        }
        #endregion

        /// <summary>
        /// Subscriptions are made on enable and undone on disable, so a disabled marker ignores the
        /// controller's events.
        /// </summary>
        protected void OnEnable() {
            ShowIconTipsController.Instance.CanShowIcon += GetChangeSign;
            ShowIconTipsController.Instance.HasNewIcon += RestartIcon;
            ShowIconTipsController.Instance.CanHideIcon += GetHideSign;
            ShowIconTipsController.Instance.RegisterNotice(this, BtnName);
        }
        protected void OnDisable() {
            ShowIconTipsController.Instance.CanShowIcon -= GetChangeSign;
            ShowIconTipsController.Instance.HasNewIcon -= RestartIcon;
            ShowIconTipsController.Instance.CanHideIcon -= GetHideSign;
            ShowIconTipsController.Instance.UnRegisterNotice(this);
        }

        /// <summary>
        /// Bypasses the BtnName match in GetChangeSign and GetHideSign and goes straight to showing
        /// or hiding.
        /// </summary>
        public void Notice(bool show) {
            if (show) {
                ShowTipsIcon();
            }
            else {
                HideIcon();
            }

        }
    }
}

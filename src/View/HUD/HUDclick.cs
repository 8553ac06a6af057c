/*
 * Adds click feedback and a highlight loop to a HUD button. Each click plays the open sound and
 * switches music to the assigned clip, or to the main BGM if none is set, then runs the selected
 * press effect. The press effect is either a quick scale bounce, or the bounce plus a UV
 * sprite-sheet effect when the settings allow it. ShowAlfaImage and HideAlfaImage start and stop a
 * repeating flash on a given image. CreateEffect spawns a particle prefab and destroys it after
 * the system's duration.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Model.Systemsetting;

namespace Galletor.Hunter.View.HUD
{
    public class HUDclick:MonoBehaviour
    {
        public Button _button;
        public AudioClip BGM;
        public enum ButtonEffect {
            Button_dj,
            Button_Scale,
        }
        public ButtonEffect _effect;//按钮特效
        public Image _NewIcon;//获取控制新手图纸的图片

        private bool notShowAlfa;
        /// <summary>
        /// 闪动的光
        /// </summary>
        private Image _alfaImage;
        private void Awake() {
            // Always takes the Button on this GameObject, overriding any value set on the prefab.
            _button=gameObject.GetComponent<Button>();
            if (BGM==null)
            {
                BGM = Resources.Load("Sounds/BGM/main") as AudioClip;
            }
        }
        void Start () {
            // PlayBGM is added before the press effect, so it runs first on each click.
            _button.onClick.AddListener(PlayBGM);
            switch (_effect)
            {
                case ButtonEffect.Button_dj:
                    _button.onClick.AddListener(Btn_dj);
                    break;
                case ButtonEffect.Button_Scale:
                    _button.onClick.AddListener(Btn_Scale);
                    break;
            }
        }

        public void ShowAlfaImage(Image AlfaImage)
        {
            // The flag is cleared before the loop starts. Otherwise a previous HideAlfaImage would
            // stop the new loop at once.
            notShowAlfa = false;
            AlfaImage.gameObject.SetActive(true);
            _alfaImage = AlfaImage;
            ShowCombatImage();
        }

        public void HideAlfaImage()
        {

            if (_alfaImage == null)
            {
                return;
            }
            // The flag is set before DOKill. Completing the tweens can fire their OnComplete, and
            // the flag makes ShowCombatImage end the loop there instead of restarting it.
            notShowAlfa = true;
            _alfaImage.DOKill(true);
            _alfaImage.gameObject.SetActive(false);
        }


        /// <summary>
        /// One cycle resets the image to white, scale 1 and a 118x132 size. After a 1.2 s delay it
        /// fades out over 0.8 s and grows to 1.5x over 1 s. When the scale ends, the next cycle
        /// begins, so each cycle takes 2.2 s.
        /// </summary>
        private void ShowCombatImage()
        {
            if (!notShowAlfa)
            {
                _alfaImage.color = Color.white;
                _alfaImage.transform.localScale = Vector3.one;
                _alfaImage.GetComponent<RectTransform>().sizeDelta = new Vector2(118, 132);
                _alfaImage.DOFade(0, 0.8f).SetDelay(1.2f);
                _alfaImage.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).SetDelay(1.2f).OnComplete(() =>
                {
                    ShowCombatImage();
                });
            }
        }
        private void Btn_dj()
        {
            Btn_Scale();
            // The bounce always plays; the UV effect is skipped when effectImgSwitch is off.
            if (!SystemSettingModel.Instance.effectImgSwitch)
                return;
            UIUVEffectItem uvItem = GetComponent<UIUVEffectItem>();
            // Any running UV effect is cleared first, so rapid clicks restart it rather than
            // stack.
            uvItem.DestoryEffect();
            Texture2D mTexture2D = Resources.Load<Texture2D>("VFX/Textures/u_dj512");
            uvItem.SetConfig(mTexture2D, 4, 4, new Vector3(2, 2, 2), 16, 30, true, true);
            uvItem.Show();
        }

        private IEnumerator Btndj()
        {
            yield return new WaitForEndOfFrame();
            CreateEffect("VFX/u_dj", gameObject);
            Btn_Scale();
        }

        private void Btn_Scale()
        {
            // Grows to 1.1x in x and y for 0.1 s, then returns to 1 for 0.1 s. Z stays at 1.
            this._button.transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.1f).OnComplete(delegate {
                this._button.transform.DOScale(new Vector3(1, 1, 1), 0.1f);
            });
        }

        public void CreateEffect(string VFXPath,GameObject parent,Action CallBack=null)
        {
            UnityEngine.Object effect =Resources.Load(VFXPath);
            GameObject go = Instantiate(effect) as GameObject;
            // With no parent, the object stays at the scene root, so the local values set below
            // act as world values.
            if (parent!=null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            float duration = go.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(duration, () =>
            {
                Destroy(go);
                if (CallBack!=null)
                {
                    CallBack();
                }
            }
            );
        }

        private void PlayBGM()
        {
            AudioManager.Instance.PlayOpen();
            AudioSystem.Instance.PlayBGM(BGM);
        }
    }
}

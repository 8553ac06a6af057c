/*
 * A gem row in a list. It shows one package gem with a quality-colored frame effect and a choose
 * button. Init stores the gem and the mode, draws the icon and frame, and shows either the Compose
 * or the ChooseIcon child. The button passes the stored gem to the caller's callback. In compose
 * mode the level text shows the owned count instead of the gem's level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Forge
{
    public class GemListDetail : MonoBehaviour
    {
        public UIUVEffectItem Effect;
        public Image IconImage;
        public Text LevelText;
        public Text GemNameText;
        public Button ChooseBtn;
        private PackageInfoVO _item;
        private bool _isCompose;

        /// <summary>
        /// isCompose defaults to false, which selects the choose icon and the level display.
        /// </summary>
        public void Init(PackageInfoVO item, Action<PackageInfoVO> callback, bool isCompose = false)
        {
            _isCompose = isCompose;
            _item = item;
            SetIcon();
            GemNameText.text = _item.ItemVO.name;

            // Both children are hidden before one is shown, so a row that is set up again switches
            // mode correctly.
            ChooseBtn.transform.FindChild("Compose").gameObject.SetActive(false);
            ChooseBtn.transform.FindChild("ChooseIcon").gameObject.SetActive(false);
            if (_isCompose)
            {
                ChooseBtn.transform.FindChild("Compose").gameObject.SetActive(true);
            }
            else
            {
                ChooseBtn.transform.FindChild("ChooseIcon").gameObject.SetActive(true);
            }

            ChooseBtn.onClick.AddListener(() =>
            {
                // Passes _item as it is at click time, the gem from the latest Init.
                callback(_item);
            });

            transform.FindChild("Info").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "currentGem");
        }

        private void SetIcon()
        {
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/" + _item.ItemVO.icon);
            // The frame is first reset to the icon/0 sprite and any running effect is cleared. A
            // quality not listed below keeps that base sprite with no effect.
            Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (Effect != null)
            {
                Effect.DestoryEffect();
            }
            // Normal and Good only recolor the frame. Rare and Legend also start an animated
            // effect, each with its own texture and the same settings.
            switch (_item.ItemVO.quality)
            {
                case ItemQuality.Normal:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/Purple");
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f),
                        16, 14, true);
                    break;
                case ItemQuality.Legend:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f),
                        16, 14, true);
                    break;
            }

            // Outside compose mode, level 3 shows "Lv.3". In compose mode, a count of 5 shows "×5"
            // in a fixed color.
            if(!_isCompose)
            {
                LevelText.text = "Lv." + _item.ItemVO.level;
            }
            else
            {
                LevelText.text = "<color=#FF7800>×" + _item.num + "</color>";
            }
        }
    }
}

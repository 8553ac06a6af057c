//ItemQualityFrame  用于物品框对象  品质决定特效
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;


namespace Galletor.Hunter.View.Package
{
    /// <summary>
    /// updateView drives the required UIUVEffectItem for Rare and Legend frames.
    /// </summary>
    [RequireComponent(typeof(UIUVEffectItem))]
    public class ItemQualityFrame :MonoBehaviour
    {
        [SetProperty("Quality")]
        [SerializeField]
        private int _quality;
        public int Quality
        {
            get { return _quality; }
            set
            {
                // Setting the same value does nothing, so the frame and effect are rebuilt only on
                // a change.
                if (_quality == value) return;

                _quality = value;
                updateView();
            }
        }

        private void updateView()
        {
            // The sprite override and any running UV effect are cleared first. A quality outside
            // the four cases therefore leaves the base image with no effect.
            UIUVEffectItem UVItem = transform.GetComponent<UIUVEffectItem>();
            Image frame = transform.GetComponent<Image>();
            frame.overrideSprite = null;
            if (UVItem != null)
            {
               UVItem.DestoryEffect();
            }

            switch (_quality)
            {
                case ItemQuality.Normal:
                    frame.overrideSprite =  Resources.Load<Sprite>("icon/Green");
                    break;
                case ItemQuality.Good:
                    frame.overrideSprite = Resources.Load<Sprite>("icon/Blue");
                    break;
                case ItemQuality.Rare:
                    frame.overrideSprite = Resources.Load<Sprite>("icon/Purple");
                    // Only Rare and Legend add the animated UV effect. Each uses its own texture,
                    // and the other arguments are the same for both.
                    if (UVItem != null) UVItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16,true,false);

                    break;
                case ItemQuality.Legend:
                    frame.overrideSprite = Resources.Load<Sprite>("icon/Yellow");
                    if (UVItem != null) UVItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16,true,false);
                    break;
            }
        }



    }
}

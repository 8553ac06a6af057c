/*
 * Renders one reward slot from an item id and count. The static item data picks the icon, and the
 * count label shows "×num". The item quality picks the frame sprite and, for Rare and Legend, an
 * animated texture effect. A click, wired once in Awake, opens the item tips dialog with the
 * stored id, count and level.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Adventure
{
    public class AwardItem : MonoBehaviour
    {
        int _itemId;
        public int _num;
        public int _level;
        public void SetData(int itemId, int num,int level = 0)
        {
            _itemId = itemId;
            _num = num;
            _level = level;
            ItemVO vo = Singleton<StaticHttpData>.Instance.GetItem(itemId);
                transform.FindChild("Item").gameObject.SetActive(true);
            // An icon value of "0" falls back to icon/item_1. Any other value names a sprite under
            // icon/.
            if(vo.icon == "0")
                transform.FindChild("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                transform.FindChild("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/"+vo.icon, typeof(Sprite)) as Sprite;
                // SetNativeSize resizes the Image to the pixel size of the sprite just loaded.
                transform.FindChild("Item").GetComponent<Image>().SetNativeSize();
            transform.FindChild("Num").GetComponent<Text>().text = string.Format("×{0}", num);

            UIUVEffectItem uiFx = transform.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any old effect is destroyed first. This way,
            // reusing the slot for a lower-quality item does not keep the previous frame or
            // effect, and qualities not listed below keep icon/0.
            transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (uiFx != null)
            {
                uiFx.DestoryEffect();
            }
            switch (vo.quality)
            {
                case ItemQuality.Normal:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Rare and Legend differ only in frame sprite and effect texture. The effect
                    // is configured only when the object carries a UIUVEffectItem.
                    if (uiFx != null)
                        uiFx.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (uiFx != null)
                        uiFx.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }
        }

        void Awake()
        {
            gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
        }
        void OnClick()
        {
            // A fresh PackageInfoVO is built on each click from the values SetData last stored.
            PackageInfoVO info = new PackageInfoVO();
            info.itemId = _itemId;
            info.num = _num;
            info.level = _level;
            DialogSystem.Instance.ShowItemTipsDialog(info, null, PropsController.PropsButton.NullBtn);
        }

    }

}

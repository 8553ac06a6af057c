/*
 * Reward dialog that reveals items one at a time. Init queues the items, sets the grid alignment
 * and hides the claim button. ShowItem starts a chain in which AddItemIcon creates one item with a
 * short scale pop and schedules itself again until the queue is empty, then shows the button.
 * Clicking the button runs CloseDialog, which tweens every item away and closes the dialog when
 * the first child's tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// 宝箱奖励
    /// </summary>
    [RequirePrefab("GUI/Shop/ShopChestAwardDialog")]
    public class TreasureAwardDialog : DialogBase
    {

        public GameObject ItemGrid;
        public Button AwardBtn;

        /// <summary>
        /// Items waiting to be shown; Init fills it and AddItemIcon drains it.
        /// </summary>
        private Queue<PackageInfoVO> _getItemList = new Queue<PackageInfoVO>();
        /// <summary>
        /// Name colours indexed by item quality, so quality must be 0 to 4. The last entry is
        /// halfway from red to yellow, (1, 0.5, 0).
        /// </summary>
        public static Color[] QualityColor = new Color[] { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f) };
        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            CachedTransform.Find("AwardPanel/Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init(PackageInfoVO[] changeVO)
        {
            foreach (var vo in changeVO)
            {
                _getItemList.Enqueue(vo);
            }
            // Fewer than 10 items are centred in the grid; 10 or more start from the upper left.
            if (_getItemList.Count < 10)
            {
                ItemGrid.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            }
            else
            {
                ItemGrid.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
            }
            this.AwardBtn.onClick.AddListener(CloseDialog);
            // The button stays hidden until AddItemIcon finds the queue empty.
            this.AwardBtn.gameObject.SetActive(false);
        }

        public void ShowItem()
        {
            // Example with 3 items: they appear at about 0.2, 0.6 and 1.0 seconds, each pop taking
            // 0.1 and each gap 0.3. The button appears at about 1.4 seconds.
            M6Main.Instance.DelayExecute(0.2f, AddItemIcon);
        }

        private void CloseDialog()
        {
            // The layout is disabled first so it does not reposition children while they are
            // tweened.
            ItemGrid.GetComponent<GridLayoutGroup>().enabled = false;
            for (int i = 0; i < ItemGrid.transform.childCount; i++)
            {
                if (i != 0)
                {
                    ItemGrid.transform.GetChild(i).DOLocalMove(new Vector3(60, -400), 0.4f, true);
                }
                else
                {
                    // Only the first child's tween closes the dialog, so close runs once even
                    // though every child moves.
                    ItemGrid.transform.GetChild(i).DOLocalMove(new Vector3(60, -400), 0.4f, true).OnComplete(() =>
                        {
                            close();
                        });
                }
            }
            // When the new-hand step is 24, a background click with an empty string is sent to
            // NewHandsController.
            if (Singleton<UserModel>.Instance.NewHand == 24)
            {
                NewHandsController.Instance.ClickBG(string.Empty);
            }
        }

        private void AddItemIcon()
        {
            if (_getItemList.Count < 1)
            {
                this.AwardBtn.gameObject.SetActive(true);
                return;
            }
            var item = _getItemList.Dequeue();
            GameObject itemIcon = CreateItem(item);
            itemIcon.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            itemIcon.transform.DOScale(Vector3.one, 0.1f).OnComplete(() =>
            {
                M6Main.Instance.DelayExecute(0.3f, AddItemIcon);
            });
        }

        private GameObject CreateItem(PackageInfoVO item)
        {
            GameObject Equip = DisplayUtils.CreateUiToParent("GUI/Shop/AwardItem", ItemGrid.transform);
            // An icon value of "0" falls back to the item_1 sprite.
            if (item.ItemVO.icon == "0")
            {
                Equip.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                Equip.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/" + item.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            Equip.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            Equip.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", item.num);
            Equip.transform.FindChild("Name").GetComponent<Text>().text = item.ItemVO.name;
            Equip.transform.FindChild("Name").GetComponent<Text>().color = QualityColor[item.ItemVO.quality];

            UIUVEffectItem Effect = Equip.transform.FindChild("BG").GetComponent<UIUVEffectItem>();
            // The frame is reset and any old effect is destroyed before the quality switch, so
            // only Rare and Legend items end up with an effect.
            Equip.transform.FindChild("BG").gameObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (Effect != null)
            {
                Effect.DestoryEffect();
            }

            switch (item.ItemVO.quality)
            {
                case ItemQuality.Normal:
                    Equip.transform.FindChild("BG").gameObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    Equip.transform.FindChild("BG").gameObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    Equip.transform.FindChild("BG").gameObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    if (Effect != null) Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    Equip.transform.FindChild("BG").gameObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (Effect != null) Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            return Equip;
        }
    }
}

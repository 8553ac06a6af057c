/*
 * Reward popup. Init reads a JsonData award with optional gold, diamond, exp and items keys, while
 * InitGetItem reads the JsonData itself as an item array. Both fill ItemListPanel with GetItemIcon
 * prefab copies through ShowItem and wire OKBtn to CloseView. Each item icon gets a frame sprite
 * and text colour by quality, and rare or legend items start a 4x4 sprite-sheet effect through
 * UIUVEffectItem. CloseView runs the callback, moves every icon through TopMsgController, closes
 * the dialog and, for two NewHand values, calls NewHandsController.ClickBG.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/GetItemDialog")]
    public class GetItemDialog : DialogBase
    {
		/// <summary>
		/// Indexed directly by ItemVO.quality, so quality must lie in 0..4. The last entry is the
		/// midpoint of red and yellow, an orange.
		/// </summary>
		public static Color[] QualityColor = new Color[] { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f) };

		public Text HitText;
		public Text TopNameText;
		public Button OKBtn;
		public GameObject ItemListPanel;

        /// <summary>
        /// Last amounts shown. A key missing from a later award leaves the earlier value here.
        /// </summary>
        int gold = 0;
        int diamond = 0;
        int exp = 0;
        List<PackageInfoVO> ItemList;
        Action CallBack;

        protected override void Awake()
        {
            string path;
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        public void Init(
            JsonData Award,
            string TopTextString,
            string ShowText,
            Action callback){
            this.CallBack = callback;
            HitText.text = ShowText;
            TopNameText.text = TopTextString;

            ShowItem(Award);

            // Removing first keeps repeated Init calls from stacking CloseView handlers on the
            // button.
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        public void InitGetItem(
            JsonData Items,
            string TopTextString,
            string ShowText,
            Action callback)
        {
            this.CallBack = callback;
            HitText.text = ShowText;
            TopNameText.text = TopTextString;

            ShowItem(Items, true);

            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        void ShowItem(JsonData Award,bool isGetItem=false)
        {
            // Clears icons from any earlier award. This also matters for the 10-icon cap below,
            // which counts children.
            RemoveAllChild(ItemListPanel);
            
            if (Award["gold"] != null)
            {
                gold = (int)Award["gold"];
                GameObject GoldGameObject = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                GoldGameObject.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;
                GoldGameObject.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", gold);
            }
            if (Award["diamond"] != null)
            {
                diamond = (int)Award["diamond"];
                GameObject DiamondGameObject = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                DiamondGameObject.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;
                DiamondGameObject.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", diamond);
            }
            if (Award["exp"] != null)
            {
                exp = (int)Award["exp"];
                GameObject ExpGameObject = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                ExpGameObject.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;
                ExpGameObject.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", exp);
            }
            if (Award["items"] != null || isGetItem == true)
            {
                // With isGetItem, the whole JsonData is mapped to PackageInfoVO[]; otherwise only
                // its items entry is.
                if (!isGetItem)
                    ItemList = Award["items"].GetType<PackageInfoVO[]>().ToList();
                else
                    ItemList = Award.GetType<PackageInfoVO[]>().ToList();
                for (int i = 0; i < ItemList.Count; i++)
                {
                    // The cap counts every child, including the gold, diamond and exp icons. With
                    // all three present, at most 7 items are shown.
                    if (ItemListPanel.transform.childCount >= 10)
                    {
                        break;
                    }
                    GameObject item_uiObject = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);

                    Image item_icon = item_uiObject.transform.FindChild("Image").GetComponent<Image>();

                    // An icon id of "0" falls back to the icon/item_1 sprite.
                    if (ItemList[i].ItemVO.icon == "0")
                    {
                        item_icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        item_icon.overrideSprite = Resources.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                    }

                    UIUVEffectItem effect = item_uiObject.GetComponent<UIUVEffectItem>();

                    // Default frame; qualities the switch does not handle keep it.
                    item_uiObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite; ;
                    // Removes any effect child before a rare or legend case configures a new one.
                    // DestoryEffect also clears the texture, so other qualities show no effect.
                    if (effect != null)
                        effect.DestoryEffect();
                    switch (ItemList[i].ItemVO.quality)
                    {
                        case ItemQuality.Normal:
                            item_uiObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                            break;
                        case ItemQuality.Good:
                            item_uiObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                            break;
                        case ItemQuality.Rare:
                            item_uiObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                            // 4 rows by 4 columns, 16 frames at 14 fps, scaled to 0.77.
                            // SetConfig's default isStartShow queues the first Show for the next
                            // frame.
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f), 16, 14);
                            break;
                        case ItemQuality.Legend:
                            item_uiObject.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f), 16, 14);
                            break;
                    }
                    item_uiObject.transform.FindChild("Text").GetComponent<Text>().color = QualityColor[ItemList[i].ItemVO.quality];
                    // Level takes precedence over count: level 3 shows LV.3; otherwise num 5 shows
                    // ×5, and a single unlevelled item hides the text.
                    if (ItemList[i].level > 0)
                        item_uiObject.transform.FindChild("Text").GetComponent<Text>().text = string.Format("LV.{0}", ItemList[i].level);
                    else if (ItemList[i].num > 1)
                        item_uiObject.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", ItemList[i].num);
                    else
                        item_uiObject.transform.FindChild("Text").gameObject.SetActive(false);
                }
            }
        }
        void CloseView()
        {
            
            if (CallBack != null)
            {
                CallBack();
            }
            // Disabling the grid stops it from repositioning the icons while they are moved.
            ItemListPanel.GetComponent<GridLayoutGroup>().enabled = false;
            for (int i = ItemListPanel.transform.childCount - 1; i >= 0; i--)
            {
                // Children are walked from last to first, and each gets the same target and
                // timing.
                TopMsgController.Instance.ShowItemMove(ItemListPanel.transform.GetChild(i).gameObject, new Vector3(60, -400), 0.5f,0.3f);
            }
            close();
            if(UserModel.Instance.NewHand == 20 || UserModel.Instance.NewHand == 21)
            {
                NewHandsController.Instance.ClickBG(string.Empty);
            }
        }
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object prefab = Resources.Load(prefabPath);
            GameObject app = Instantiate(prefab) as GameObject;
            if (parent != null)
            {
                // SetParent keeps the world position by default, so the local scale, position and
                // rotation are reset afterwards.
                app.transform.SetParent(parent.transform);
            }
            app.transform.localScale = Vector3.one;
            app.transform.localPosition = Vector3.zero;
            app.transform.localEulerAngles = Vector3.zero;
            // A zero sizeDelta makes the rect match its anchors; under ItemListPanel, the
            // GridLayoutGroup sets the cell size.
            app.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return app;
        }
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform t = parentGameObject.transform.GetChild(0);
                // Detaching first is needed because Destroy only takes effect at the end of the
                // frame. Without it, childCount would not drop and the loop would never end.
                t.SetParent(null);
                Destroy(t.gameObject);
            }
        }
    }
}

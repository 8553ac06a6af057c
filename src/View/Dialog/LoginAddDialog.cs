/*
 * Shows a login reward dialog that lists the gold, diamond and experience from a LoginAwardVO and
 * the items in its item string as icons, and runs a caller's callback when OK is pressed. Init
 * stores the award and callback, rebuilds the icon list through ShowItem, and wires the OK button
 * to CloseView. ShowItem clears the panel with RemoveAllChild and creates each icon with CreateUi.
 * Currency icons come first, so they count toward the ten-icon limit on the panel. Awake fills in
 * the localized title and tips and the button label sprites.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using UnityEngine;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/LoginAddDialog")]
    public class LoginAddDialog : DialogBase
    {
        public static Color[] QualityColor = { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f) };
        public Text PriceText;
        public Button OKBtn;
        public Button CancelBtn;
        public GameObject ItemListPanel;
        /// <summary>
        /// Award being shown; Init sets it before ShowItem reads it.
        /// </summary>
        private LoginAwardVO info;
        private List<PackageInfoVO> ItemList;
        /// <summary>
        /// Run by CloseView before the dialog closes; may be null.
        /// </summary>
        private System.Action CallBack;

        /// <summary>
        /// Call after the dialog is created; calling again rebuilds the icons and replaces the
        /// callback.
        /// </summary>
        public void Init(LoginAwardVO LoginInfo, System.Action callback)
        {
            info = LoginInfo;
            CallBack = callback;
            ShowItem();
            // Clears listeners first so repeated Init calls do not stack more than one CloseView
            // on the button.
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener( CloseView );

        }

        /// <summary>
        /// Rebuilds the icon list from info: one icon for each non-zero currency, then one for each
        /// parsed item, until the panel holds ten icons.
        /// </summary>
        private void ShowItem()
        {
            // The panel is emptied first, so the ten-child check further down counts only icons
            // made by this call.
            RemoveAllChild(ItemListPanel);
            // A zero amount gets no icon; any other value, negative included, is shown as "×" plus
            // the number.
            if(info.gold != 0)
            {
                GameObject item = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                item.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;
                item.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", info.gold);
            }
            if(info.diamond != 0)
            {
                GameObject item = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                item.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;
                item.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", info.diamond);
            }
            if(info.exp != 0)
            {
                GameObject item = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                item.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;
                item.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", info.exp);
            }
            if(info.item != string.Empty)
            {
                ItemList = new List<PackageInfoVO>();
                // The item string holds entries separated by ';', each of the form id_count or
                // id_count_level, e.g. "1001_5;1002_1_3" gives item 1001 ×5 and item 1002 ×1 at
                // level 3. Empty entries are skipped.
                string[] ss = info.item.Split(new string[]{";"},StringSplitOptions.RemoveEmptyEntries);
                for(int j=0 ; j<ss.Length ;j ++)
                {
                    string[] dataArr = ss[j].Split(new string[] {"_"}, StringSplitOptions.RemoveEmptyEntries);
                    PackageInfoVO itemPack = new PackageInfoVO();
                    // Each entry needs at least two numeric fields, or int.Parse or the index
                    // throws and the rest of the list is not built.
                    itemPack.itemId = int.Parse(dataArr[0]);
                    itemPack.num = int.Parse(dataArr[1]);
                    if(dataArr.Length > 2)
                    {
                        itemPack.level = int.Parse(dataArr[2]);
                    }
                    ItemList.Add(itemPack);
                }
                for(int i = 0 ; i < ItemList.Count ; i++)
                {
                    // The cap counts the currency icons too: with gold, diamond and exp all set,
                    // at most seven items are shown and the rest are dropped.
                    if(ItemListPanel.transform.childCount >= 10)
                    {
                        break;
                    }
                    GameObject item = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    Image image = item.transform.FindChild("Image").GetComponent<Image>();
                    // An item whose icon is "0" gets the generic item_1 sprite in place of its
                    // own.
                    if(ItemList[i].ItemVO.icon == "0")
                    {
                        image.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        image.overrideSprite = Resources.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                    }
                    item.transform.FindChild("Text").GetComponent<Text>().text = string.Format("X{0}",ItemList[i].num);

                    UIUVEffectItem itemEffect = item.GetComponent<UIUVEffectItem>();
                    // The frame starts as icon/0; the switch below replaces it for the four listed
                    // qualities, so any other quality keeps this frame.
                    item.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    if(itemEffect != null)
                    {
                        // Clears any effect left on the prefab, so only the Rare and Legend cases
                        // below end up with one.
                        itemEffect.DestoryEffect();
                    }
                    switch (ItemList[i].ItemVO.quality)
                    {
                        case ItemQuality.Normal:
                            item.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                            break;
                        case ItemQuality.Good:
                            item.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                            break;
                        case ItemQuality.Rare:
                            {
                                    item.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                                    // Rare and Legend also get an animated effect from a 4×4
                                    // texture sheet; the two cases differ only in the frame sprite
                                    // and the texture.
                                    if (itemEffect != null) itemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f), 16, 14, true, false);
                            }
                            break;
                            case ItemQuality.Legend:
                                {
                                    item.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                                    if (itemEffect != null) itemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f), 16, 14, true, false);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the callback before closing, so it runs while the dialog is still open.
        /// </summary>
        private void CloseView()
        {
            if (CallBack != null)
            {
                CallBack();
            }
            this.close();
        }

        /// <summary>
        /// Loads a prefab from Resources, instantiates it under parent (or at the root if parent is
        /// null) and resets its local scale, position and rotation.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object var_Prefab = Resources.Load(prefabPath);
            GameObject var_GameObject = GameObject.Instantiate(var_Prefab) as GameObject;

            if (parent != null)
            {
                var_GameObject.transform.SetParent(parent.transform);
            }
            var_GameObject.transform.localScale = Vector3.one;
            var_GameObject.transform.localPosition = Vector3.zero;
            var_GameObject.transform.localEulerAngles = Vector3.zero;

            // A zero sizeDelta makes the rect exactly the area spanned by its anchors.
            var_GameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return var_GameObject;

        }

        /// <summary>
        /// Removes and destroys every child of the given object.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform var_T = parentGameObject.transform.GetChild(0);
                // Detaching is needed because Destroy is deferred to the end of the frame; without
                // it childCount would not drop and the loop would never end.
                var_T.SetParent(null);
                GameObject.Destroy(var_T.gameObject);
            }
        }
        protected override void Awake()
        {
            base.Awake();
            CachedTransform.FindChild("ItemTips/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog","loginAddTitle");
            CachedTransform.FindChild("ItemTips/backGround/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog","loginAddTips");
            CachedTransform.FindChild("ItemTips/BattlePrice/TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog","loginAddTips2");
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-blue");
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

/*
 * Dialog that lists equipment for the player to pick one item, filled by one of four Init methods
 * that each set a callback, fill the data source and open a grid. The data comes from showList,
 * which holds filtered package items or a list passed in, and, for InitAllWeaponList, from
 * showDictionary, which holds worn gear by slot. ShowList wires a scroll handler that creates
 * WeaponListDetail cells lazily and keeps only a window of about ten active around the scroll
 * position. A click reads the entry under the clicked button, invokes the callback and closes the
 * dialog.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.Controller.WeaponList
{
    [RequirePrefab("GUI/WeaponList/WeaponListView")]
    public class WeaponListView : DialogBase
    {
        /// <summary>
        /// Set by the single-argument Init methods; ChooseItem checks it before callback2.
        /// </summary>
        private Action<PackageInfoVO> callback;
        /// <summary>
        /// Receives the slot as well as the item; only InitAllWeaponList sets it.
        /// </summary>
        private Action<EquipmentPart, PackageInfoVO> callback2;

        /// <summary>
        /// Currently worn item shown in the comparison slot; must be set before SetEquipNow runs.
        /// </summary>
        private PackageInfoVO EquipNow;

        private List<PackageInfoVO> showList = new List<PackageInfoVO>();
        private Dictionary<EquipmentPart, PackageInfoVO> showDictionary = new Dictionary<EquipmentPart, PackageInfoVO>();
        /// <summary>
        /// Created cells in list order; index i holds the cell for data index i, so the hide loops
        /// can address cells by position.
        /// </summary>
        private List<GameObject> PackageGameObjects = new List<GameObject>();

        private GameObject _currentGrid = null;
        /// <summary>
        /// Top index of the window last built; ShowList sets it to -1 so the next DoDealPosition
        /// always rebuilds.
        /// </summary>
        private int _showIndex = 0;
        private bool _isEquip = false;

        /// <summary>
        /// Lists the user's worn gear per slot and reports the slot along with the choice. When the
        /// strengthening or inlay guide is active on the matching forge panel and the grid has a
        /// cell, a guide pointer and tip are placed. With neither guide active, any pointer and tip
        /// are removed.
        /// </summary>
        public void InitAllWeaponList(AttrUserInfoVO User, Action<EquipmentPart, PackageInfoVO> onChoose)
        {
            callback2 = onChoose;
            showDictionary = getUserEquipList(User);

            transform.FindChild("WeaponTips/forge_Choose").gameObject.SetActive(true);

            transform.FindChild("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");

            //初始化物品栏
            GameObject ChooseEquipList = transform.FindChild("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject;
            // false selects the choose marker on every cell.
            ShowList(ChooseEquipList, false);

            if (PackageController.Instance.equip_levelup_guide && ForgeController.Instance.PanelType == ForgeController.ForgePanelType.Streng)
            {
                if (ChooseEquipList.transform.childCount > 0 && ChooseEquipList.transform.GetChild(0) != null)
                {
                    Vector3 vector3 = new Vector3(140f, 200f);
                    NewHandsController.Instance.SetPoint(vector3, false, transform);
                    NewHandsController.Instance.SetTipsDialog(transform, "记住选择最好的装备进行强化！", new Vector3(0f, -260f));
                }
            }
            else if (PackageController.Instance.inlay_guide && ForgeController.Instance.PanelType == ForgeController.ForgePanelType.Mosaic)
            {
                if (ChooseEquipList.transform.childCount > 0 && ChooseEquipList.transform.GetChild(0) != null)
                {
                    Vector3 vector3 = new Vector3(140f, 200f);
                    NewHandsController.Instance.SetPoint(vector3, false, transform);
                    NewHandsController.Instance.SetTipsDialog(transform, "品质越高孔数越多！最多5孔！", new Vector3(0f, -260f));
                }
            }
            else
            {
                NewHandsController.Instance.DestoryPoint();
                NewHandsController.Instance.DestoryTips();
            }

            SetCloseBtn();
        }

        /// <summary>
        /// Lists the package items that pass GetShowList's filter, with no comparison slot.
        /// </summary>
        public void InitWeaponList(PackageInfoVO[] ItemListAll, Action<PackageInfoVO> onChoose)
        {
            callback = onChoose;
            GetShowList(ItemListAll);

            transform.FindChild("WeaponTips/forge_Choose").gameObject.SetActive(true);

            transform.FindChild("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");

            //初始化物品栏
            ShowList(transform.FindChild("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject, false);

            SetCloseBtn();
        }

        /// <summary>
        /// Lists filtered package items next to the currently worn one; EquipNow is stored before
        /// SetEquipNow reads it, and the cells use the equipped marker.
        /// </summary>
        public void InitHasWeaponList(PackageInfoVO[] ItemListAll, PackageInfoVO _EquipNow, Action<PackageInfoVO> onChoose)
        {
            callback = onChoose;
            EquipNow = _EquipNow;
            GetShowList(ItemListAll);

            transform.FindChild("WeaponTips/Attr_Choose").gameObject.SetActive(true);

            transform.FindChild("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");

            //初始化现在的装备
            SetEquipNow();

            //初始化物品栏
            ShowList(transform.FindChild("WeaponTips/Attr_Choose/ChooseAttr/ScrollRect/Grid").gameObject, true);

            SetCloseBtn();
        }

        /// <summary>
        /// Lists the given items without filtering; showList then refers to the caller's list
        /// rather than a copy.
        /// </summary>
        public void InitEquipInBagList(List<PackageInfoVO> ChooseInfos, Action<PackageInfoVO> onChoose)
        {
            callback = onChoose;
            showList = ChooseInfos;

            transform.FindChild("WeaponTips/forge_Choose").gameObject.SetActive(true);

            transform.FindChild("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("WeaponListView", "equip_list");

            //初始化物品栏
            ShowList(transform.FindChild("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject, false);

            SetCloseBtn();
        }

        /// <summary>
        /// Existing scroll listeners are removed first so repeated calls do not stack handlers. The
        /// direct call builds the first window, and only after that are the created buttons wired
        /// to ChooseItem.
        /// </summary>
        private void ShowList(GameObject ListView, bool isEquip)
        {
            _currentGrid = ListView;
            _isEquip = isEquip;
            _showIndex = -1;
            ListView.transform.parent.GetComponent<ScrollRect>().onValueChanged.RemoveAllListeners();
            ListView.transform.parent.GetComponent<ScrollRect>().onValueChanged.AddListener(DoDealPosition);
            DoDealPosition(Vector2.zero);
            this.AddButtonEvent(ListView, ChooseItem);
        }

        /// <summary>
        /// Maps the grid's scrolled offset to a row index, then keeps ten entries active starting
        /// four rows above it.
        /// </summary>
        private void DoDealPosition(Vector2 pos)
        {
            float gridY = _currentGrid.transform.localPosition.y;
            int height = (int)_currentGrid.GetComponent<GridLayoutGroup>().cellSize.y + (int)_currentGrid.GetComponent<GridLayoutGroup>().spacing.y;
            // Example: cell height 100 and spacing 10 give 110, so a grid y of 660 gives index 6,
            // which drops to 2, and entries 2 to 11 are shown.
            int currentShowIndex = (int)Math.Ceiling(gridY / height);

            // Backs off four rows so cells just above the viewport stay active; any result at or
            // below zero clamps to 0.
            currentShowIndex = (currentShowIndex - 4 > 0) ? (currentShowIndex - 4) : 0;

            // Skips all work while the scroll stays within the same row.
            if (currentShowIndex == _showIndex)
                return;

            _showIndex = currentShowIndex;
            int count = showList.Count + showDictionary.Count;
            // The window end is capped at the total entry count, so an empty source builds
            // nothing.
            int showCount = currentShowIndex + 10 < count ? (currentShowIndex + 10) : count;
            for (int i = currentShowIndex; i < showCount; i++)
            {
                // A cell is created only the first time its index is reached; later passes just
                // re-activate its content.
                if (PackageGameObjects.Count <= i)
                {
                    GameObject weaponDetail = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponDetail", _currentGrid.transform);

                    if(i < showList.Count)
                    {
                        // Indices below showList.Count are filled from showList.
                        weaponDetail.transform.GetChild(0).GetComponent<WeaponListDetail>().SetWeapon(showList[i], _isEquip);
                    }else if (i < showDictionary.Count)
                    {
                        // ToList builds a new list on each call; entry i gives both the item and
                        // its slot.
                        weaponDetail.transform.GetChild(0).GetComponent<WeaponListDetail>().SetWeapon(showDictionary.ToList()[i].Value, _isEquip);
                        weaponDetail.transform.GetChild(0).GetComponent<WeaponListDetail>().type = showDictionary.ToList()[i].Key;
                    }
                   
                    // Rewires all grid buttons so the new cell's button also calls ChooseItem.
                    this.AddButtonEvent(_currentGrid, ChooseItem);
                    PackageGameObjects.Add(weaponDetail);
                }
                else if (PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }

            // Cells before the window, and in the next loop after it, get their content hidden
            // while the objects are kept for reuse.
            for (int j = 0; j < currentShowIndex; j++)
            {
                if (PackageGameObjects.Count > j && PackageGameObjects[j] != null)
                {
                    PackageGameObjects[j].transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            for (int j = currentShowIndex + 10; j < showList.Count + showDictionary.Count; j++)
            {
                if (PackageGameObjects.Count > j && PackageGameObjects[j] != null)
                {
                    PackageGameObjects[j].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills the fixed comparison slot the way SetWeapon fills list cells, but always computes
        /// the battle number and shows no strengthening marker.
        /// </summary>
        private void SetEquipNow()
        {
            GameObject equipNowItem = transform.FindChild("WeaponTips/Attr_Choose/EquipNow/WeaponDetail").gameObject;
            EquipVO equip = Singleton<StaticHttpData>.Instance.GetEquip(EquipNow.itemId);

            Image EquipIcon = equipNowItem.transform.FindChild("WeaponBack/Image").GetComponent<Image>();
            //与服务器数据对应
            if (EquipNow.ItemVO.icon == "0")
            {
                //默认icon
                EquipIcon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                EquipIcon.overrideSprite = Resources.Load("icon/" + EquipNow.ItemVO.icon, typeof(Sprite)) as Sprite;
            }

            Text Lv = equipNowItem.transform.FindChild("WeaponBack/Text").GetComponent<Text>();
            Lv.text = string.Format("LV.{0}", EquipNow.ItemVO.level);

            equipNowItem.transform.FindChild("WeaponName").GetComponent<Text>().text = EquipNow.ItemVO.name + " +" + EquipNow.level;

            equipNowItem.transform.FindChild("Battle/BattleNum").GetComponent<Text>().text = BattleNum(equip, EquipNow.level).ToString();

            UIUVEffectItem UIQualityEffect = equipNowItem.transform.FindChild("WeaponBack").GetComponent<UIUVEffectItem>();

            if (UIQualityEffect != null)
            {
                UIQualityEffect.DestoryEffect();
            }
            else
            {
                UIQualityEffect = equipNowItem.transform.FindChild("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            switch (EquipNow.ItemVO.quality)
            {
                case 0:
                    equipNowItem.transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Normal:
                    equipNowItem.transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    equipNowItem.transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    equipNowItem.transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    UIQualityEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    equipNowItem.transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    UIQualityEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }
        }

        private void SetCloseBtn()
        {
            // Assigning onClick replaces any earlier handler, so each Init leaves exactly one
            // close action on the button.
            EventTriggerListener.Get(transform.FindChild("WeaponTips/btns/Close_Btn").gameObject).onClick = delegate (GameObject go) {
                close();
            };
        }

        /// <summary>
        /// The clicked button's WeaponListDetail ancestor supplies the item. callback takes
        /// precedence over callback2, and the dialog closes after the choice even when neither is
        /// set.
        /// </summary>
        private void ChooseItem(GameObject o)
        {
            PackageInfoVO newOne = o.GetComponentInParent<WeaponListDetail>().WeaponInfo;
            if (callback != null)
                callback(newOne);
            else if (callback2 != null)
            {
                EquipmentPart type = o.GetComponentInParent<WeaponListDetail>().type;
                callback2(type, newOne);
            }
            close();
        }

        /// <summary>
        /// Every Button under parent, inactive ones included, shares one click event that passes
        /// EventSystem.current.currentSelectedGameObject to ClickEvent. The handler therefore finds
        /// the clicked button through the current selection rather than through a captured
        /// reference.
        /// </summary>
        private void AddButtonEvent(GameObject parent, Action<GameObject> ClickEvent)
        {
            Button.ButtonClickedEvent myEvent = new Button.ButtonClickedEvent();
            myEvent.AddListener(() => { ClickEvent(EventSystem.current.currentSelectedGameObject); });
            Button[] buttons = parent.transform.GetComponentsInChildren<Button>(true);
            foreach (Button b in buttons)
            {
                b.onClick.RemoveAllListeners();
                b.onClick = myEvent;
            }

            // Buttons on parent itself get the same shared event.
            buttons = parent.transform.GetComponents<Button>();
            foreach (Button b in buttons)
            {
                b.onClick = myEvent;
            }
        }

        /// <summary>
        /// Keeps only Equipment and GodHead items whose required level has been reached, checking
        /// Equipment against the user's level and GodHead against the god head's level. Matches are
        /// appended to showList without clearing it first.
        /// </summary>
        private void GetShowList(PackageInfoVO[] list)
        {
            foreach (PackageInfoVO equip in list)
            {
                if (equip.ItemVO.type != (int)ItemType.Equipment &&
                    equip.ItemVO.type != (int)ItemType.GodHead)
                {
                    continue;
                }
                if (equip.ItemVO.type != (int)ItemType.GodHead &&
                    equip.ItemVO.level > Singleton<UserModel>.Instance.Level)
                {
                    continue;
                }
                if (equip.ItemVO.type == (int)ItemType.GodHead &&
                    equip.ItemVO.level > GodHeadController.Instance.GodHead.godHood.lv)
                {
                    continue;
                }
                showList.Add(equip);
            }
        }

        //获取所有装备
        private Dictionary<EquipmentPart, PackageInfoVO> getUserEquipList(AttrUserInfoVO user)
        {
            // Each non-null slot is added under its own part, so keys never repeat and the
            // dictionary holds at most ten entries.
            Dictionary<EquipmentPart, PackageInfoVO> dictionary = new Dictionary<EquipmentPart, PackageInfoVO>();

            if (user.equip.weapon != null)
            {
                dictionary.Add(EquipmentPart.weapon, user.equip.weapon);
            }
            if (user.equip.helmet != null)
            {
                dictionary.Add(EquipmentPart.helmet, user.equip.helmet);
            }
            if (user.equip.clothe != null)
            {
                dictionary.Add(EquipmentPart.clothe, user.equip.clothe);
            }
            if (user.equip.pant != null)
            {
                dictionary.Add(EquipmentPart.pant, user.equip.pant);
            }
            if (user.equip.shoe != null)
            {
                dictionary.Add(EquipmentPart.shoe, user.equip.shoe);
            }
            if (user.equip.belt != null)
            {
                dictionary.Add(EquipmentPart.belt, user.equip.belt);
            }
            if (user.equip.necklace != null)
            {
                dictionary.Add(EquipmentPart.necklace, user.equip.necklace);

            }
            if (user.equip.ring1 != null)
            {
                dictionary.Add(EquipmentPart.ring1, user.equip.ring1);

            }
            if (user.equip.ring2 != null)
            {
                dictionary.Add(EquipmentPart.ring2, user.equip.ring2);

            }
            if (user.equip.jade != null)
            {
                dictionary.Add(EquipmentPart.jade, user.equip.jade);
            }

            return dictionary;
        }

        /// <summary>
        /// Same formula as WeaponListDetail.BattleNum, used here for the comparison slot.
        /// </summary>
        public int BattleNum(EquipVO info, int level)
        {
            int hp = info.hp + (int)(info.hp * level * 0.1);
            int mp = info.mp + (int)(info.mp * level * 0.1);
            int atk = info.attack + (int)(info.attack * level * 0.2);
            int def = info.armor + (int)(info.armor * level * 0.1);
            int hit = info.hit + (int)(info.hit * level * 0.1);
            int dodge = info.dodge + (int)(info.dodge * level * 0.1);
            int crit = info.crit + (int)(info.crit * level * 0.1);
            int uncrit = info.uncrit + (int)(info.uncrit * level * 0.1);
            return hp + mp + (atk * 5) + (def * 5) + (hit * 20) + (dodge * 20) + (crit * 25) + (uncrit * 25);
        }
    }
}

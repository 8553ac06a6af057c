/*
 * Dialog for feeding items to one god stone to raise its experience. Init loads the stone's static
 * data by id, keeps the caller's exp and callback, and fills a grid of slots from _chooseList, the
 * items picked so far. Slots past the picked items become add buttons that open a bag picker
 * limited to GetCanChooseList. The sacrifice button posts the picked item ids. SetExpChange then
 * applies the returned experience, moves to the next level's data when the threshold is reached,
 * and reports the level data and exp back through the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using Galletor.Framework;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Slider = UnityEngine.UI.Slider;
using Galletor.Hunter.View.Activity;
using DG.Tweening;

namespace Galletor.Hunter.View.Martial
{
    [RequirePrefab("GUI/Martial/GodSacrifactDialog")]
    public class GodSacrificeDialog : DialogBase
    {
        public Text TopNameText;
        public Image GodStoneIcon;
        public Text DescText;
        public Text EffectText;
        public Slider ExpSlider;
        public Text ExpText;
        public GameObject ItemGrid;
        public Button FullButton;
        public Button SacrificeButton;

        private GodSacrificeVO _godSacriInfo;
        /// <summary>
        /// Experience toward the exp threshold of the level currently held in _godSacriInfo.
        /// </summary>
        private int _godSacriExp;
        private Action<GodSacrificeVO, int> _callback;
        private List<PackageInfoVO> _chooseList = new List<PackageInfoVO>();

        public void Init(int sacriId, int exp, Action<GodSacrificeVO, int> callback)
        {
            _godSacriInfo = Singleton<StaticHttpData>.Instance.GetGodSacrificeById(sacriId);
            _godSacriExp = exp;
            _callback = callback;
            
            // Picks left from an earlier opening are dropped before the grid is drawn.
            _chooseList.Clear();
            ShowSacriInfo();
            SetAllGrid();
            FullButton.onClick.RemoveAllListeners();
            FullButton.onClick.AddListener(FullBtnClick);
            SacrificeButton.onClick.RemoveAllListeners();
            SacrificeButton.onClick.AddListener(SacrificeBtnClick);
        }

        private void ShowSacriInfo()
        {
            TopNameText.text = String.Format("{0} <color=#57F10B>Lv.{1}</color>", _godSacriInfo.name, _godSacriInfo.lv);
            GodStoneIcon.overrideSprite =
                Resources.Load<Sprite>("icon/Sacrifice/shenshi_" + _godSacriInfo.data_type);
            if (_godSacriInfo.lv < 1)
            {
                var material = Resources.Load<Material>("Materials/Grey Material");
                GodStoneIcon.material = material;
            }
            else
            {
                GodStoneIcon.material = null;
            }
            // The description stores line breaks as the two characters "/n", which are turned into
            // real newlines here.
            DescText.text = _godSacriInfo.desc.Replace("/n","\n");
            // The cast to float avoids integer division; for example, 30 of 120 gives 0.25.
            ExpSlider.value = (float)_godSacriExp / _godSacriInfo.exp;
            ExpText.text = _godSacriExp + "/" + _godSacriInfo.exp;
        }

        private void SetAllGrid()
        {
            for (int i = 0; i < ItemGrid.transform.childCount; i++)
            {
                SetGridItem(i);
            }
        }

        private void SetGridItem(int i)
        {
            var icon = ItemGrid.transform.GetChild(i).GetComponent<ItemIconView>();
            // For a slot past the picked items, shows an add button if anything is still pickable,
            // otherwise an empty slot.
            if (_chooseList.Count <= i)
            {
                if (GetCanChooseList().Count > 0)
                {
                    icon.InitAddIcon(SetItemClick);
                }
                else
                {
                    icon.SetNoneIcon();
                }
            }
            else
            {
                var chosen = _chooseList[i];
                // Clicking a filled slot removes its item from the selection and reopens the
                // picker for that slot.
                icon.Init(chosen,
                    (info, obj2) =>
                    {
                        _chooseList.Remove(chosen);
                        SetItemClick(obj2);
                    });
            }
            // SetItemClick casts the object it receives to the slot's child index; the slot index
            // is attached to the icon here.
            icon.SetExtraData(i);
        }

        private void SetItemClick(object obj)
        {
            var canChooseList = GetCanChooseList();
            if (canChooseList.Count > 0)
            {
                // The picked item is appended to _chooseList and only this slot's icon is redrawn;
                // other slots keep their current state.
                DialogSystem.Instance.ShowBagWeaponList(canChooseList, choose =>
                {
                    _chooseList.Add(choose);
                    ItemGrid.transform.GetChild((int)obj).GetComponent<ItemIconView>().Init(choose,
                    (info, obj2) =>
                    {
                        _chooseList.Remove(choose);
                        SetItemClick(obj2);
                    });
                });
            }
            else
            {
                // With nothing left to pick, every slot is redrawn, so empty slots switch to the
                // none icon.
                SetAllGrid();
            }
        }

        private void FullBtnClick()
        {
            _chooseList.Clear();
            var list = GetCanChooseList();
            // Takes at most the first 8 candidates, in the order GetCanChooseList returns them.
            int length = list.Count > 8 ? 8 : GetCanChooseList().Count;
            for (int i = 0; i < length; i++)
            {
                _chooseList.Add(list[i]);
            }
            if (length == 0)
            {
                DialogSystem.Instance.ShowConfirmDialog("主宰包内没有符合条件的装备", null);
            }
            SetAllGrid();
        }

        private void SacrificeBtnClick()
        {
            // Nothing is sent without a selection, which also keeps GetSacriString from running on
            // an empty list.
            if (_chooseList.Count < 1)
            {
                return;
            }
            WWWForm wForm = new WWWForm();
            wForm.AddField("id", _godSacriInfo.id);
            wForm.AddField("userItemIds", GetSacriString());
            HTTP.JsonAct("?act=Equip.sacrifice", wForm, (ret) => 
            {
                // After the server replies, the gained exp is applied, the selection is cleared
                // and the grid redrawn. The package model is updated only when the reply has
                // packageChange.
                var addExp = (int) ret.data["addExp"];
                SetExpChange(addExp);
                _chooseList.Clear();
                SetAllGrid();

                if (ret.Data.Contains("packageChange"))
                {
                    var package = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(package);
                }
            }, true);
        }

        private void SetExpChange(int addExp)
        {
            // On reaching the threshold at the last level (next_id 0), the slider is filled and
            // the sacrifice button loses its listener. The stored exp is not changed in that
            // branch.
            if (_godSacriExp + addExp >= _godSacriInfo.exp)
            {
                if (_godSacriInfo.next_id == 0)
                {
                    ExpSlider.DOValue(1, 0.2f);
                    SacrificeButton.onClick.RemoveAllListeners();
                }
                else
                {
                    // The overflow carries into the next level. For example, 100 of 120 plus 50
                    // leaves 30 toward the next level. The slider then animates to full before
                    // moving to 30 over the new threshold.
                    _godSacriExp = _godSacriExp + addExp - _godSacriInfo.exp;
                    _godSacriInfo = Singleton<StaticHttpData>.Instance.GetGodSacrificeById(_godSacriInfo.next_id);
                    ExpSlider.DOValue(1, 0.2f).OnComplete(() => { ExpSlider.DOValue((float)_godSacriExp / _godSacriInfo.exp, 0.2f); });
                }
            }
            else
            {
                _godSacriExp += addExp;
                ExpSlider.DOValue((float) _godSacriExp/_godSacriInfo.exp, 0.4f);
            }
            // Redraws the title, icon, text and slider from the level data, which may have
            // advanced, before the caller is notified.
            ShowSacriInfo();
            // Invoked without a null check, so Init must receive a non-null callback.
            _callback(_godSacriInfo, _godSacriExp);
        }

        private string GetSacriString()
        {
            string str = string.Empty;
            foreach (PackageInfoVO item in _chooseList)
            {
                // Ids are joined by underscores; items 11 and 12 give "11_12" once the trailing
                // underscore is cut.
                str += item.userItemId + "_";
            }
            return str.Substring(0,str.Length-1);
        }

        private List<PackageInfoVO> GetCanChooseList()
        {
            List<PackageInfoVO> list = new List<PackageInfoVO>();
            // Candidates are the sacrifice item, when one is owned, followed by rare-quality
            // equipment.
            var item = Singleton<PackageModel>.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem);
            if (item != null)
            {
                list.Add(Singleton<PackageModel>.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem));
            }
            list.AddRange(Singleton<PackageModel>.Instance.GetItemsByQuality(ItemType.Equipment, ItemQuality.Rare));
            // Items already picked are removed so the same item cannot be picked twice.
            foreach (PackageInfoVO chosen in _chooseList)
            {
                if (list.Contains(chosen))
                {
                    list.Remove(chosen);
                }
            }
            return list;
        }

        protected override void Awake()
        {
            // Set before the base Awake runs.
            isClickMaskClose = true;
            base.Awake();
            CachedTransform.FindChild("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("martial", "godSacrifactTips");
            // The button label images are loaded from paths built by ResourceManager rather than
            // fixed Resources paths.
            string path = ResourceManager.GetPath(false, true, "Martial/GodBody/zi-xianji");
            CachedTransform.Find("Btns/sacrifice_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Martial/GodBody/zi-ziyoutianchong");
            CachedTransform.Find("Btns/full_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

        }
    }
}

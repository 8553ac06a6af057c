/*
 * Shows a dialog that lists the gems in the package so the player can pick one for an equipment
 * slot, then passes the pick back through a callback and closes. Init builds the gem list and
 * picks one of two layouts: an empty-slot grid, or a grid plus a panel for the gem already in the
 * slot. Either layout hooks its ScrollRect to DoDealPosition. That method creates list entries
 * lazily as the grid scrolls and hides entries far from view. Every pick, from the list or from
 * the current-gem panel, goes through ChooseGem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using DG.Tweening;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Manager;
namespace Galletor.Hunter.View.Forge
{
    [RequirePrefab("GUI/Forge/GemListView")]
    public class GemListView : DialogBase
    {
        public Button closeBtn;

        public Text TopName;

        public GameObject hasChoose;

        public GameObject emptyChoose;

        public GameObject hasChooseGrid;

        public GameObject emptyChooseGrid;

        public GameObject currentGem;

        ScrollRect SRect;

        GameObject _currentGrid;

        ItemVO _currentGemInfo;

        /// <summary>
        /// Attribute gems come first, then skill gems when they are allowed; DoDealPosition pairs
        /// GemList[i] with PackageGameObjects[i].
        /// </summary>
        List<PackageInfoVO> GemList;

        Action<PackageInfoVO> _callback;

        /// <summary>
        /// Entries already created, in creation order. They are hidden rather than destroyed when
        /// they leave the visible window, so scrolling back only reactivates them.
        /// </summary>
        List<GameObject> PackageGameObjects = new List<GameObject>();

        bool _compose;

        /// <summary>
        /// First item index of the window built last; -1 means no window yet, so the next
        /// DoDealPosition cannot return early.
        /// </summary>
        int _showIndex;

        /// <summary>
        /// When hasSkillGem is true, skill gems are left out and only attribute gems are offered. A
        /// null current opens the empty-slot layout; otherwise the gem already in the slot is shown
        /// in its own panel.
        /// </summary>
        public void Init(ItemVO current, bool hasSkillGem, Action<PackageInfoVO> callback, bool compose = false)
        {
			_currentGemInfo = current;

            GemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.Gem, (int)GemSubType.AttributeGem);

            if (!hasSkillGem)
            {
                GemList.AddRange(Singleton<PackageModel>.Instance.GetItemsByType(ItemType.Gem, (int)GemSubType.SkillGem));
            }

            _compose = compose;

            if (current == null)
            {
                SetEmptyChoose();
            }
            else {
                SetHasChoose();
            }

		   // The callback is read only when a gem is clicked, so storing it after the layout is
		   // built is enough.
		   _callback = callback;

           closeBtn.onClick.AddListener(close); 

            // While the inlay guide is active, a hint is shown over the list; otherwise any
            // leftover hint is removed.
            if (PackageController.Instance.inlay_guide)
            {
                NewHandsController.Instance.SetTipsDialog(transform, "选择一颗宝石", new Vector3(0, -260));
            }
            else
            {
                NewHandsController.Instance.DestoryTips();
            }
		}

        void SetEmptyChoose()
        {
            emptyChoose.SetActive(true);
            DisplayUtils.DestoryAllChildren(emptyChooseGrid.transform);
            _showIndex = -1;
            _currentGrid = emptyChooseGrid;
            SRect = emptyChooseGrid.transform.parent.GetComponent<ScrollRect>();
            SRect.onValueChanged.RemoveAllListeners();
            SRect.onValueChanged.AddListener(DoDealPosition);
            // Fills the first window right away, before any scroll event fires.
            DoDealPosition(Vector2.zero);
        }

        void SetHasChoose()
        {
            hasChoose.SetActive(true);
            PackageInfoVO tempinfo = new PackageInfoVO();
            tempinfo.itemId = _currentGemInfo.itemId;
            // The current-gem panel gets a PackageInfoVO with only itemId set and no compose mode,
            // and picking it sends that object through ChooseGem.
            currentGem.GetComponent<GemListDetail>().Init(tempinfo, ChooseGem, false);
            DisplayUtils.DestoryAllChildren(hasChooseGrid.transform);
            _showIndex = -1;
            _currentGrid = hasChooseGrid;
            SRect = hasChooseGrid.transform.parent.GetComponent<ScrollRect>();
            SRect.onValueChanged.RemoveAllListeners();
            SRect.onValueChanged.AddListener(DoDealPosition);
            DoDealPosition(Vector2.zero);
        }

        void DoDealPosition(Vector2 pos) {
            float yy = _currentGrid.transform.localPosition.y;
            // One row step in whole pixels: cell height plus vertical spacing, each truncated to
            // int.
            int rowHeight = (int)_currentGrid.GetComponent<GridLayoutGroup>().cellSize.y + (int)_currentGrid.GetComponent<GridLayoutGroup>().spacing.y;
            int index = (int)(Math.Ceiling(yy / rowHeight));
            // The window starts four steps back and never below 0. For example, y 500 with a 120
            // step gives ceil(4.17) = 5, minus 4 = 1; y 300 gives 3 - 4 < 0, so 0.
            index = index - 4 > 0 ? index - 4 : 0;
            if (index == _showIndex)
            {
                return;
            }
            _showIndex = index;
            int max = GemList.Count;

            // The window covers at most 10 items, cut short at the end of GemList.
            max = (index + 10 < max) ? index + 10 : max;

            for (int i = index; i < max; i++)
            {
                //创建Item
                if (PackageGameObjects.Count <= i)
                {
                    //大于最后一个
                    GameObject _temp_go = DisplayUtils.CreateUiToParent("GUI/Forge/GemDetail", _currentGrid.transform);
                    // Each entry is a wrapper whose child 0 holds the GemListDetail.
                    _temp_go.transform.GetChild(0).GetComponent<GemListDetail>().Init(GemList[i], ChooseGem, _compose);
                    PackageGameObjects.Add(_temp_go);
                }
                else if (PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            // Only child 0 is hidden, not the wrapper, so the grid still reserves each cell and
            // the rows don't shift.
            for (int i = 0; i < index; i++)
            {
                if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            for (int i = index + 10; i < GemList.Count; i++)
            {
                if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Reports the pick, if anyone listens, then closes the dialog in every case.
        /// </summary>
        void ChooseGem(PackageInfoVO choose){
            if (_callback != null) {
                _callback(choose);
            }
            close();
        }

        protected override void Awake() {
            base.Awake();
            transform.FindChild("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "gemListTitle");
            // The same sprite is loaded into both the Compose and ChooseIcon images of the current
            // gem's button.
            var labelPath = ResourceManager.GetPath(false, true, "Forge/zi_xiexia"); 
            currentGem.transform.Find("chooseBtn/Compose").GetComponent<Image>().sprite = Resources.Load<Sprite>(labelPath);
            currentGem.transform.Find("chooseBtn/ChooseIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(labelPath);
        }
    }
}

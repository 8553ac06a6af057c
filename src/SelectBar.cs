/*
 * Single-choice bar over the SelectItem components found below this object: each child's Button
 * click is mapped back to its index, and a selection change runs an optional veto, repaints every
 * item, moves one shared background under the chosen item, then raises SelectedChanged. Init must
 * run, either by hand or from Start, before any selection is set, because it fills the item list
 * that the updates index into.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Util;

public class SelectBar : MonoBehaviour {
    public GameObject Prefab_SelectedBg;

    GameObject _selectedBg;
    List<SelectItem> _items;
    bool _isInited;

    public event Action SelectedChanged;
    /// <summary>
    /// With several subscribers only the last handler's return value decides the veto, as with any
    /// multicast delegate.
    /// </summary>
    public event Func<int, bool> ValidateAction;

    int _selectedIndex = -1;
    public bool IsInited {
        get { return _isInited; }
    }

    void Start() {
        if (!_isInited)
            Init();
    }

    public void Init() {
        var items = gameObject.GetComponentsInChildren<SelectItem>();
        _items = new List<SelectItem>(items.Length);
        foreach (var item in items) {
            _items.Add(item);
            // Clicks are resolved through the EventSystem's currently selected object, which
            // OnItemClick turns back into an index.
            item.GetComponent<Button>().onClick.AddListener(() => {
                OnItemClick(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            });
        }
        _isInited = true;
    }

    /// <summary>
    /// Unlike the SelectedIndex setter, this re-applies the selection and raises SelectedChanged
    /// even when index equals the current one.
    /// </summary>
    public void SetSelectIndex(int index) {
        if (ValidateAction != null && !ValidateAction(index))
            return;
        _selectedIndex = index;
        UpdateItems();
        if (SelectedChanged != null)
            SelectedChanged();
    }

    public int SelectedIndex {
        get {
            return _selectedIndex;
        }
        set {
            if (_selectedIndex == value)
                return;
            if (ValidateAction != null && !ValidateAction(value))
                return;

            _selectedIndex = value;
            UpdateItems();
            if (SelectedChanged != null)
                SelectedChanged();
        }
    }

    void UpdateItems() {
        for (int i = 0; i < _items.Count; ++i) {
            _items[i].SetSelected(_selectedIndex == i);
        }
        if (Prefab_SelectedBg != null) {
            // The background is created once and reused; -1 hides it, otherwise it is reparented
            // under the chosen item and made the first sibling so it draws behind that item's
            // other children.
            if (_selectedBg == null)
                _selectedBg = Instantiate(Prefab_SelectedBg) as GameObject;
            _selectedBg.SetActive(_selectedIndex >= 0);
            if (_selectedIndex >= 0) {
                DisplayUtils.SetParentTo(_selectedBg.transform, _items[_selectedIndex].transform);
                _selectedBg.transform.SetAsFirstSibling();
            }
        }
    }

    void OnItemClick(GameObject go) {
        // IndexOf yields -1 for an object not in the list, which clears the selection.
        int index = _items.IndexOf(go.GetComponent<SelectItem>());
        SelectedIndex = index;
    }
}

public class SelectItem : MonoBehaviour {
    public virtual void SetSelected(bool flag) {
    }
}

/*
 * Keeps a row of buff icons in step with one unit's buff collection. Assigning Unit moves the
 * Changed subscription from the old unit to the new one and empties the panel. Icons are then
 * created and destroyed only by Add and Remove events, so buffs the unit already had get no icon.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Events;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
    public class UnitBuffPanel : MonoBehaviour
    {
        public Unit Unit
        {
            get { return mUnit; }
            set
            {
                // Assigning the same unit returns early, so the handler is never subscribed twice.
                if (mUnit == value) return;

                unhook(mUnit);

                if (value == null)
                    clear();
                else
                    hook(value);

                mUnit = value;
            }
        }

        private Unit mUnit;
        private GameObject mIconPrefab;
        private readonly List<UnitBuffIcon> mIcons = new List<UnitBuffIcon>();

        protected void Awake()
        {
            mIconPrefab = Resources.Load<GameObject>("Prefabs/Huds/BuffIcon");
        }

        private void clear()
        {
            DisplayUtils.DestoryAllChildren(transform);
        }

        private void hook(Unit unit)
        {
            clear();
            unit.Buffs.Changed += onUnitBuffChanged;
        }

        private void onUnitBuffChanged(object sender, CollectionChangeEventArgs e)
        {
            var buff = (UnitBuff) e.Item;
            if (e.Method == CollectionChangeMethod.Add)
            {
                // SetParent with false keeps the prefab's local layout under this panel. The name
                // suffix is the list count at creation, so names may repeat after removals.
                var gameObject = (GameObject) Instantiate(mIconPrefab);
                gameObject.transform.SetParent(transform, false);
                var icon = gameObject.AddComponent<UnitBuffIcon>();
                icon.Buff = buff;
                gameObject.name = "BuffIcon_" + mIcons.Count;
                mIcons.Add(icon);
            }
            else if (e.Method == CollectionChangeMethod.Remove)
            {
                // Matches by buff reference and removes only the first matching icon. A buff with
                // no icon is ignored, as are all other change methods.
                for (var i = 0; i < mIcons.Count; i++)
                {
                    var icon = mIcons[i];
                    if (icon.Buff != buff) continue;
                    mIcons.RemoveAt(i);
                    Destroy(icon.gameObject);
                    break;
                }
            }
        }

        private void unhook(Unit unit)
        {
            if (unit == null) return;
            unit.Buffs.Changed -= onUnitBuffChanged;
        }
    }
}

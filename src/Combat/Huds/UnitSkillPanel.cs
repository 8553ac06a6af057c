/*
 * Builds one skill icon for each skill of the assigned unit and keeps the icons in step with its
 * skill collection. Assigning Unit moves the Changed subscription, then init destroys the current
 * icons and recreates one for each skill already on the unit. Later Add and Remove events create
 * or destroy single icons, and mIcons tracks every icon this panel created.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Events;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
    public class UnitSkillPanel : MonoBehaviour
    {
        public Unit Unit
        {
            get { return mUnit; }
            set
            {
                if (mUnit == value) return;

                unhook(mUnit);
                hook(value);
                // init runs after hook, so a null unit just leaves the panel empty.
                init(value);

                mUnit = value;
            }
        }

        private Unit mUnit;
        private GameObject mIconPrefab;
        private readonly List<UnitSkillIcon> mIcons = new List<UnitSkillIcon>();

        protected void Awake()
        {
            mIconPrefab = Resources.Load<GameObject>("Prefabs/Huds/SkillIcon");
        }

        private void clear()
        {
            // Removes icons from the front until the list is empty, destroying each tracked icon's
            // GameObject.
            while (mIcons.Count > 0)
            {
                Destroy(mIcons[0].gameObject);
                mIcons.RemoveAt(0);
            }
        }

        private void createSkillIcon(UnitSkill skill)
        {
            var gameObject = (GameObject) Instantiate(mIconPrefab);
            gameObject.transform.SetParent(transform, false);
            // Skill is set right after AddComponent. On an active object, Unity runs the icon's
            // Awake inside AddComponent, so the child images needed for its sprite are cached by
            // then.
            var icon = gameObject.AddComponent<UnitSkillIcon>();
            icon.Skill = skill;
            gameObject.name = "SkillIcon_" + mIcons.Count;
            mIcons.Add(icon);
        }

        private void hook(Unit unit)
        {
            if (unit == null) return;
            unit.Skills.Changed += onUnitSkillChanged;
        }

        private void init(Unit unit)
        {
            clear();

            if (unit == null) return;

            foreach (var skill in unit.Skills.Items)
            {
                createSkillIcon(skill);
            }
        }

        private void onUnitSkillChanged(object sender, CollectionChangeEventArgs e)
        {
            var skill = (UnitSkill) e.Item;

            if (e.Method == CollectionChangeMethod.Add)
            {
                createSkillIcon(skill);
            }
            else if (e.Method == CollectionChangeMethod.Remove)
            {
                // Destroys only the first icon whose Skill is the removed skill. If none matches,
                // the panel is unchanged.
                for (var i = 0; i < mIcons.Count; i++)
                {
                    var icon = mIcons[i];
                    if (icon.Skill != skill) continue;
                    mIcons.RemoveAt(i);
                    Destroy(icon.gameObject);
                    break;
                }
            }
        }

        private void unhook(Unit unit)
        {
            if (unit == null) return;
            unit.Skills.Changed -= onUnitSkillChanged;
        }
    }
}

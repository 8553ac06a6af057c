/*
 * Builds the visible model for one equipment slot under this object's transform. Weapons come from
 * a prefab picked by the artifact level and wings from a prefab picked by their own level. Each
 * call first clears the slot's existing children and then instantiates the new model. Passing the
 * same info object again does nothing, so the current model stays.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitEquipment : MonoBehaviour
    {
        private GameObject mGameObject;

        public ArtifactVO ArtifactInfo { get; private set; }

        public EquipmentInfo EquipmentInfo { get; private set; }

        /// <summary>
        /// 初始化武器
        /// </summary>
        /// <param name="info"></param>
        public void InitializeWeapon(EquipmentInfo info)
        {
            // Repeat calls with the same info return before any children are destroyed.
            if (info == EquipmentInfo)
            {
                return;
            }

            DisplayUtils.DestoryAllChildren(transform);

            EquipmentInfo = info;

            // With no ArtifactVO the children are still cleared, so the slot ends up empty.
            if (info.ArtifactVO != null)
            {
                // The prefab path ends in the level, so level 3 gives "VFX/weapon_rank3".
                GameObject weaponModelPrefab = Resources.Load<GameObject>("VFX/weapon_rank" + info.ArtifactVO.level);

                mGameObject = Instantiate(weaponModelPrefab) as GameObject;
                mGameObject.transform.SetParent(transform, false);
                // The weapon is turned 90 degrees about X relative to the slot, while the wing
                // below keeps the identity rotation.
                mGameObject.transform.localRotation = Quaternion.Euler(90, 0f, 0f);
                mGameObject.transform.localScale = Vector3.one;
                DisplayUtils.SetGameObjectLayer(mGameObject, transform.gameObject.layer);
            }
        }


        public void Initialize(ArtifactVO info)
        {
            if (info == ArtifactInfo)
            {
                return;
            }

            DisplayUtils.DestoryAllChildren(transform);

            ArtifactInfo = info;

            // As with the weapon, level 2 loads "VFX/wing_rank2".
            GameObject wingModelPrefab = Resources.Load<GameObject>("VFX/wing_rank" + info.level);

            mGameObject = Instantiate(wingModelPrefab) as GameObject;
            mGameObject.transform.SetParent(transform, false);
            mGameObject.transform.localRotation = Quaternion.identity;
            mGameObject.transform.localScale = Vector3.one;
            DisplayUtils.SetGameObjectLayer(mGameObject, transform.gameObject.layer);
        }
    }
}

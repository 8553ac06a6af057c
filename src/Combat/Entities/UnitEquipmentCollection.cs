/*
 * Attaches a unit's weapon and wing slots and can seat the character model on a mount. The first
 * initializer call creates a slot child. Later calls either update that slot or, when given null,
 * destroy it. Once the unit's model root exists, OnUnitModelLoaded moves the slots onto bone
 * dummies found by fixed paths. If the unit has no mount, it parents the model under this object.
 * Otherwise it calls SetupMountDummy, which does nothing until both models are loaded and then
 * seats the rider on the mount's "Dummy_seat". mUnit is shared: the initializers set it, or it is
 * fetched lazily with GetComponent.
 */
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitEquipmentCollection : MonoBehaviour
    {
        /// <summary>
        /// These are paths through the bone hierarchy below the model root. If a bone name does not
        /// match, FindChild returns null and setupDummy leaves that slot where it is.
        /// </summary>
        private const string DUMMY_WING = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Dummy_wing";

        private const string Dummy_weapon =
            "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/" +
            "Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/" +
            "Bip001 R Hand/Dummy_weapon";

        private Unit mUnit;

        public UnitEquipment Weapon { get; private set; }

        public UnitEquipment Wing { get; private set; }

        /// <summary>
        /// The slot is reparented with worldPositionStays false, so it keeps its local offsets
        /// relative to the dummy. It is then activated. A null dummy or a null slot skips both
        /// steps.
        /// </summary>
        private static void setupDummy(Transform dummy, MonoBehaviour entity)
        {
            if (dummy == null)
            {
                return;
            }

            if (entity == null)
            {
                return;
            }

            entity.transform.SetParent(dummy, false);
            entity.gameObject.SetActive(true);
        }


        /// <summary>
        /// 初始化武器
        /// </summary>
        /// <param name="equipment"></param>
        /// <param name="unit"></param>
        public void InitializeWeapon(EquipmentInfo equipment, Unit unit)
        {
            // An existing slot is updated or removed here, and the method returns early. So mUnit
            // is not reset and the slot is not re-attached to a dummy.
            if (Weapon != null)
            {
                if (equipment == null)
                {
                    Destroy(Weapon.gameObject);
                    Weapon = null;
                }
                else
                {
                    Weapon.InitializeWeapon(equipment);
                }
                return;
            }

            // createEquipment already initializes the slot with this info, so the next call
            // returns at once. Passing null creates an empty slot, because the stored info is also
            // null.
            Weapon = createEquipment("Weapon", equipment);

            Weapon.InitializeWeapon(equipment);

            mUnit = unit;
            

            // If the model is not loaded yet, the slot stays under this object until
            // OnUnitModelLoaded runs.
            if(mUnit.Model.Root != null) OnUnitModelLoaded();
        }

        public void InitializeWing(ArtifactVO artifact,Unit unit)
        {
            if(Wing != null)
            {
                if (artifact == null)
                {
                    Destroy(Wing.gameObject);
                    Wing = null;
                }
                else
                {
                    Wing.Initialize(artifact);
                }
                return;
            }

            Wing = createEquipment("Wing",artifact);

            Wing.Initialize(artifact);

            mUnit = unit;

            // Null artifacts behave like null weapons on first creation: an empty Wing child is
            // made.
            if (mUnit.Model.Root != null) OnUnitModelLoaded();
        }

        protected void OnUnitModelLoaded()
        {

            // This covers calls that arrive before either initializer has stored the unit.
            if (mUnit == null)
            {
                mUnit = GetComponent<Unit>();
            }

            // This requires that Model.Root is already set.
            Transform modelRoot= mUnit.Model.Root.transform;

            Transform weaponDummy = modelRoot.FindChild(Dummy_weapon);

            Transform wingDummy = modelRoot.FindChild(DUMMY_WING);

            setupDummy(weaponDummy, Weapon);

            setupDummy(wingDummy, Wing);

            // A mount value of 0 means no mount. For any other value, parenting the model is left
            // to SetupMountDummy.
            if (mUnit.Properties.mount != 0)
            {
                SetupMountDummy();
            }
            else
            {
                mUnit.Model.Root.transform.SetParent(transform,false);
            }
                
        }

        /// <summary>
        /// 坐骑模型加载成功
        /// </summary>
        protected void OnMountModelLoaded()
        {
            SetupMountDummy();
        }

        /// <summary>
        /// 使用坐骑模型上的挂载点
        /// </summary>
        protected void SetupMountDummy()
        {
            if (mUnit == null)
            {
                mUnit = GetComponent<Unit>();
            }
            // If the mount is not loaded yet, this returns, and OnMountModelLoaded tries again
            // later through the same method.
            GameObject mountModelGO = mUnit.Mount.Root;

            if (mountModelGO == null)
            {
                MLogger.Log("坐骑模型未加载完成，跳出");
                return;
            }

            Transform mountModelTF = mUnit.Mount.Root.transform;

            // The seat is found by name anywhere under the mount. Without one, the rider is not
            // seated.
            Transform seatDummy = FindSeatDummy(mountModelTF);

            if (seatDummy == null)
            {
                return;
            }

            if (mUnit.Model.Root == null)
            {
                MLogger.Log("人物模型未加载完成，跳出");
                return;
            }

            // If both roots already have parents, the rider is treated as seated. Returning here
            // keeps the scaling and the relative Rotate below from being applied twice.
            if (mountModelGO.transform.parent != null && mUnit.Model.Root.transform.parent != null)
            {
                MLogger.Log("坐骑人物已挂载，跳出");
                return;
            }
            //处理人物动作，坐骑人物模型缩放比例
            mUnit.Model.Root.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
            // The rider sits under the seat inside a mount root scaled by 2. A local scale of 0.5
            // therefore gives 2 × 0.5 = 1 overall, not counting any scale on the bones in between.
            mUnit.Mount.Root.transform.localScale = new Vector3(2,2,2);
            
            mUnit.Model.Root.transform.SetParent(seatDummy, false);

            // Rotate is relative, so each pass adds another 90 degrees about the model's local
            // down axis.
            mUnit.Model.Root.transform.Rotate(Vector3.down, 90);

            mountModelGO.gameObject.SetActive(true);
        }

        /// <summary>
        /// This is a depth-first search by name that starts with the node itself. Children are
        /// scanned from the last index to the first, so if there are several "Dummy_seat"
        /// transforms, the one in the highest-indexed branch wins.
        /// </summary>
        private Transform FindSeatDummy(Transform tf)
        {
            if (tf.name == "Dummy_seat")
            {
                return tf;
            }
            int childNum = tf.childCount;

            while (childNum-- > 0)
            {
                Transform ret = FindSeatDummy(tf.GetChild(childNum));

                if (ret == null)
                {
                    continue;
                }
                
                return ret;
            }

            return null;
        } 

        /// <summary>
        /// The slot root is a child of this object with identity rotation and unit scale. The two
        /// overloads differ only in which UnitEquipment initializer they call.
        /// </summary>
        private UnitEquipment createEquipment(string rootName, EquipmentInfo equipment)
        {
            GameObject root = new GameObject(rootName);

            UnitEquipment ret = root.AddComponent<UnitEquipment>();

            root.transform.SetParent(transform, false);
            root.transform.localRotation = Quaternion.identity;
            root.transform.localScale = Vector3.one;

            ret.InitializeWeapon(equipment);
            return ret;
        }

        private UnitEquipment createEquipment(string rootName, ArtifactVO artifact)
        {
            GameObject root = new GameObject(rootName);

            UnitEquipment ret = root.AddComponent<UnitEquipment>();

            root.transform.SetParent(transform, false);

            root.transform.localRotation = Quaternion.identity;

            root.transform.localScale = Vector3.one;
            ret.Initialize(artifact);
            return ret;
        }


    }
}

/*
 * Keeps a unit's buffs as a component collection. Each added buff gets its own new GameObject and
 * a fixed Duration of 3, and is then passed to the inherited Add.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitBuffCollection : ComponentCollection<UnitBuff>

    {
        protected override string Name
        {
            get { return "Buffs"; }
        }

        public T Add<T>(int buffId) where T : UnitBuff
        {

            GameObject buffGo = new GameObject("Buff");

            T buff = buffGo.AddComponent<T>();
            buff.Duration = 3.0f;

            Add(buff);

            return buff;
        }
    }

}

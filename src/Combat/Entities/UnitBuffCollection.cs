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

            GameObject buff = new GameObject("Buff");

            T property = buff.AddComponent<T>();
            property.Duration = 3.0f;

            Add(property);

            return property;
        }
    }

}

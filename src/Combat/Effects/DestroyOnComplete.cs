/*
 * Checks its particle system every physics step and destroys the object once no particles remain
 * alive.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class DestroyOnComplete : MonoBehaviour
    {
        private ParticleSystem mParticleSystem;

        protected void Awake()
        {
            mParticleSystem = GetComponent<ParticleSystem>();
            // Being disabled also stops FixedUpdate, so the missing system is never read.
            if (mParticleSystem == null)
            {
                enabled = false;
            }
        }

        protected void FixedUpdate()
        {
            if (!mParticleSystem.IsAlive())
            {
                Destroy(gameObject);
            }
        }
    }
}

/*
 * Destroys the GameObject of a non-looping particle effect once its system's duration has passed.
 */
using UnityEngine;
using System.Collections;

namespace Galletor.Hunter.Combat.Effects
{
    public class DestroyByDuration : MonoBehaviour
    {
        private ParticleSystem mParticleSystem;

        protected void Awake()
        {
            mParticleSystem = GetComponent<ParticleSystem>();
            // Disabling here keeps Unity from calling Start. Looping systems and objects without a
            // particle system therefore are never timed out.
            if (mParticleSystem == null || mParticleSystem.loop)
            {
                enabled = false;
            }
        }

        protected IEnumerator Start()
        {
            yield return new WaitForSeconds(mParticleSystem.duration);
            Destroy(gameObject);
        }
    }
}

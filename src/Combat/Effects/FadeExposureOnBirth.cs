/*
 * On start, ramps the unit's UnitEffect exposure from 1 down to 0 over Duration seconds, one step
 * per frame.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class FadeExposureOnBirth : MonoBehaviour
    {
        private UnitEffect mEffect;
        public float Duration = 0.5f;

        protected void Start()
        {
            mEffect = GetComponent<UnitEffect>();
            if (mEffect == null)
            {
                return;
            }
            StartCoroutine(play());
        }

        private IEnumerator play()
        {
            var beginTime = Time.time;
            while (true)
            {
                // A zero Duration leaves exposure untouched instead of dividing by zero.
                if (Duration == 0)
                {
                    break;
                }

                var percentage = Mathf.Clamp01((Time.time - beginTime)/Duration);
                // Uses the inverted percentage. With Duration 0.5, 0.1 s in gives 0.2 and exposure
                // 0.8.
                mEffect.Exposure = 1f - percentage;
                if (percentage >= 1f)
                {
                    break;
                }
                yield return null;
            }
        }
    }
}

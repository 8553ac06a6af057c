/*
 * Fades a unit out after death by driving UnitEffect.Fade from 0 to 1 over Duration seconds, after
 * a fixed one-second wait. Init makes a reused unit fully visible again and stops any fade that is
 * still running.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class FadeAlphaOnDead : MonoBehaviour
    {
        private UnitEffect mEffect;
        public float Delay = 1f;
        public float Duration = 1f;

        public void Init()
        {
            // Stops a fade left from an earlier death, so it cannot keep raising Fade after the
            // reset.
            StopAllCoroutines();
            mEffect = GetComponent<UnitEffect>();
            if (mEffect == null)
            {
                return;
            }
            mEffect.Fade = 0;
        }

        protected void OnUnitDead()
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
            yield return new WaitForSeconds(1f);
            var beginTime = Time.time;
            while (true)
            {
                // A zero Duration would divide by zero, so the loop exits without changing Fade.
                if (Duration == 0)
                {
                    break;
                }

                // Example: with Duration 1, 0.25 s after beginTime gives 0.25, which UnitEffect
                // writes as alpha 0.75.
                var percentage = Mathf.Clamp01((Time.time - beginTime)/Duration);
                mEffect.Fade = percentage;
                if (percentage >= 1f)
                {
                    break;
                }
                yield return null;
            }
        }
    }
}

/*
 * Draws one buff's countdown. Update polls the assigned UnitBuff each frame, and setProgress turns
 * its remaining time and duration into seconds text and a mask fill; until a buff is set, the icon
 * stays blank.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
    public class UnitBuffIcon : MonoBehaviour
    {
        public UnitBuff Buff { get; set; }

        private Text mRemainTimeText;
        private Image mMaskerImage;

        protected void Awake()
        {
            mRemainTimeText = transform.Find("Text - RemainTime").GetComponent<Text>();
            mMaskerImage = transform.Find("Image - Masker").GetComponent<Image>();
            setProgress(0, 0);
        }

        protected void Update()
        {
            if (Buff == null) return;
            setProgress(Buff.Remain, Buff.Duration);
        }

        private void setProgress(float remainTime, float duration)
        {
            // A negative remain or zero duration blanks the icon and avoids dividing by zero.
            // Example: remain 2.3 of 10 shows "3s" (rounded up) and fill 0.77, so the mask grows
            // as the buff runs out.
            if (remainTime < 0 || duration <= 0)
            {
                mRemainTimeText.text = string.Empty;
                mMaskerImage.fillAmount = 0;
            }
            else
            {
                mRemainTimeText.text = string.Format("{0}s", Mathf.Ceil(remainTime));
                mMaskerImage.fillAmount = 1 - remainTime / duration;
            }
        }
    }
}

/*
 * Makes the gift button open the quick gift dialog and keeps it wiggling while it is enabled. Each
 * wave rocks the transform to +15, -15 and 0 degrees twice, about 0.4 seconds of tweens. It then
 * schedules itself again through M6Main.DelayExecute.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.HUD
{
    public class GiftWaveView : MonoBehaviour
    {
        bool toWave;

        void OnEnable()
        {
            // Clearing listeners before adding keeps repeated enables from opening the dialog
            // several times per click.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.QuickGiftDialog(null);
            });

            toWave = true;
            DOTween.Init();
            WaveGift();
        }

        void OnDisable()
        {
            // A pending scheduled WaveGift sees this flag and stops, which ends the loop without
            // cancelling the tweens.
            toWave = false;
        }

        void WaveGift()
        {
            if (!toWave) return;

            transform.DOLocalRotate(new Vector3(0, 0, 15), 0.05f).OnComplete(() =>
            {
                transform.DOLocalRotate(new Vector3(0, 0, -15), 0.1f).OnComplete(() =>
                {
                    transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f).OnComplete(() =>
                    {
                        transform.DOLocalRotate(new Vector3(0, 0, 15), 0.05f).OnComplete(() =>
                        {
                            transform.DOLocalRotate(new Vector3(0, 0, -15), 0.1f).OnComplete(() =>
                            {
                                // The next wave is scheduled as soon as this last tween starts,
                                // not when it ends.
                                transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f);

                                M6Main.Instance.DelayExecute(1, WaveGift);
                            });
                        });
                    });
                });
            });
        }
    }
}

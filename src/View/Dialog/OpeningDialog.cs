/*
 * Plays the opening story as a typewriter text and then fades it out. Awake builds two paused
 * tweens: the first types the fixed text over 16 seconds and starts the second when it ends, and
 * the second waits 3 seconds, fades the text to transparent in 1 second, runs the callback and
 * closes. OnShow starts the first tween. A Fire1 release completes whichever tween is playing, so
 * players can skip ahead. Init must set the callback before the fade completes, since it is called
 * without a null check.
 */
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using DG.Tweening;
using UnityEngine;
using System;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/OpeningDialog")]
    public class OpeningDialog : DialogBase
    {
        private const string Words = "来自烈焰地狱的大魔王痛苦之王将三大罪恶之源解封，一直被关押在库斯安特的黑暗势力完全被解放！\n\n痛苦之王虽然失去了肉体，但她的灵魂依然附在人类的肉体上，借此继续腐化圣瑞马蒂世界。\n\n一直隐藏在罗斯山脉的圣瑞马蒂守护队早有准备，这一时刻终将来临……";

        public Text Text_Words;
        private Tween tw1;
        private Tween tw2;

        private Action _callback;

        public void Init(Action callback)
        {
            _callback = callback;
        }

        protected override void Awake()
        {
            base.Awake();

            Color fadedColor = Text_Words.color;
            fadedColor.a = 0f;

            // A fully transparent copy of the text color is the target of the fade.
            tw2 = Text_Words.DOColor(fadedColor, 1f)
                .SetAutoKill()
                .OnComplete(() =>
                {
                    _callback();
                    close();
                })
                .SetDelay(3f)
                .Pause();

            // The true argument turns on rich-text parsing while typing; Linear ease gives a
            // constant typing speed.
            tw1 = Text_Words.DOText(Words, 16f, true)
                .SetEase(Ease.Linear)
                .SetAutoKill()
                .OnComplete(() =>
                {
                    tw2.Play();
                })
                .Pause();
        }

        protected override void OnShow()
        {
            base.OnShow();
            tw1.Play();
        }

        /// <summary>
        /// Skips the base show animation: the dialog appears at full size at once and is marked as
        /// shown.
        /// </summary>
        protected override void ShowEffect()
        {
            hasShowComplete = true;
            base.transform.localScale = Vector3.one;
        }

        void Update()
        {
            if (Input.GetButtonUp("Fire1"))
            {
                // The fade is checked first: completing it runs the callback and closes, while
                // completing the typing only starts the fade through tw1's OnComplete.
                if(tw2.IsPlaying())
                {
                    tw2.Complete();
                }
                else if(tw1.IsPlaying())
                {
                    tw1.Complete();
                }
            }
        }

        protected override void OnDispose()
        {
            _callback = null;
            base.OnDispose();
        }
    }
}

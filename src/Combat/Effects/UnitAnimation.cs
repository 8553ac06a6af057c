/*
 * Drives a unit's legacy animations, plus the mount's when the unit rides. Play requests made
 * before the model is ready go through run into a queue. Once the Animation exists, Update replays
 * one queued request per frame, and whenever nothing is playing it falls back to the stand or
 * death pose. The model-loaded message resets the ready flag, wires up the event signal and
 * Animation, and only then lets calls run at once.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Galletor.Hunter.Combat.Data.AnimationEvents;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.Combat.Effects
{
    public class UnitAnimation : MonoBehaviour
    {
        private Unit mUnit;
        private bool mIsInitialized;
        /// <summary>
        /// Holds play requests issued while the model is loading. They are replayed in order, one
        /// per Update.
        /// </summary>
        private readonly Queue<Action> mActionQueue = new Queue<Action>();

        public Animation Root { get; private set; }
        public AnimationEventSignal Signal { get; private set; }

        public void PlayAttack()
        {
            run(() => Root.Play("atk"));
        }

        /// <summary>
        /// PlayQueued with PlayNow starts the clip at once, and the speed is set on the state it
        /// returns.
        /// </summary>
        public void PlayCustom(string clipName, float speed)
        {
            run(() =>
            {
                var state = Root.PlayQueued(clipName, QueueMode.PlayNow);
                state.speed = speed;
            });
        }

        public void PlayDeath()
        {
            run(() =>
            {
                // A nonzero mount means the unit rides. The rider uses its r_ clip, and the mount
                // plays its own clip only if its Animation has loaded.
                if (mUnit.Properties.mount != 0)
                {
                    Root.Play("r_die");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("die");
                    }
                }
                else
                {
                    Root.Play("die");
                }
            });
        }

        public void PlayRun()
        {
            run(() =>
            {
                if (mUnit.Properties.mount != 0)
                {
                    Root.Play("r_std");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("run");
                    }
                }
                else
                {
                    Root.Play("run");
                }
            });
        }

        public void PlaySpell()
        {
        }

        public void PlayStand()
        {
            run(() =>
            {
                if (mUnit.Properties.mount != 0)
                {
                    Root.Play("r_std");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("std");
                    }
                }
                else
                {
                    Root.Play("std");
                }
            });
        }

        public void Stop()
        {
            run(() =>
            {
                Root.Stop();
            });
        }

        protected void Awake()
        {
            mUnit = GetComponent<Unit>();
        }

        protected void OnUnitDead()
        {
            // The death sounds play only for players or monsters while the combat UI view is
            // active. The death animation plays for any unit.
            if (mUnit.Properties.IsPlayer && CombatUIController.Instance.View.isActiveAndEnabled)
            {
                AudioManager.Instance.PlayDie();
            }
            else if (mUnit.Properties.IsMonster && CombatUIController.Instance.View.isActiveAndEnabled)
            {
                AudioManager.Instance.PlayMDie();
            }
            PlayDeath();
        }

        protected void OnUnitModelLoaded()
        {
            // Clearing the flag first sends plays made during setup into the queue rather than to
            // a half-built Animation.
            mIsInitialized = false;

            createAnimations();
            if (mUnit.Properties.IsMonster)
            {
                // Monsters get a random yaw of 0 to 359 whole degrees around the up axis.
                transform.Rotate(Vector3.up, new System.Random().Next(0, 360));
            }

            mIsInitialized = true;
        }

        protected void Update()
        {
            // There is no Animation until the model loads, so queued requests wait and no fallback
            // pose is forced.
            if (Root == null){
                return;
            }

            // Only one queued request runs per frame, so a backlog of three takes three frames to
            // drain.
            if (mActionQueue.Count > 0)
            {
                var action = mActionQueue.Dequeue();
                action();
            }

            // Any clip that has finished, including a one-shot attack, hands back to stand while
            // the unit is alive, or to the death clip otherwise.
            if (!Root.isPlaying)
            {
                if (mUnit.Properties.IsAlive)
                {
                    PlayStand();
                }
                else
                {
                    PlayDeath();
                }
            }
        }

        private void createAnimations()
        {
            // An existing signal component on the model is reused. Only a newly added one loads
            // its JSON config.
            Signal = mUnit.Model.Root.GetComponent<AnimationEventSignal>();
            if (Signal == null)
            {
                Signal = mUnit.Model.Root.AddComponent<AnimationEventSignal>();

                // The config is a TextAsset at the same resource path as the model prefab: id "x"
                // reads Models/Units/x/x.
                var path = string.Format("Models/Units/{0}/{0}", mUnit.Model.ResId);
                var asset = Resources.Load<TextAsset>(path);

                if (asset == null || asset.text == null)
                {
                    Debug.LogWarning("Can't load animation event signal config -> " + mUnit.Model.ResId);
                }
                else
                {
                    Signal.EventInfo = JsonConvert.DeserializeObject<AnimationEventInfo>(asset.text);

                    var scale = Signal.EventInfo.Scale;
                    // A zero or negative scale leaves the model's own scale.
                    if (scale > 0)
                        Signal.gameObject.transform.localScale = new Vector3(scale, scale, scale);
                }
            }

            Root = mUnit.Model.Root.GetComponent<Animation>();
            // Playback is stopped so nothing runs until a Play call or the Update fallback.
            Root.playAutomatically = false;
            Root.Stop();
        }

        /// <summary>
        /// Runs the request at once when ready, otherwise defers it to the queue.
        /// </summary>
        private void run(Action action)
        {
            if (mIsInitialized)
            {
                action();
            }
            else
            {
                mActionQueue.Enqueue(action);
            }
        }
    }
}

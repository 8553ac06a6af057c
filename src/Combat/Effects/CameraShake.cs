/*
 * Shakes the first camera found under this object by playing a generated curve on its vertical
 * local position. Awake must run before Play, since it builds the clip and attaches a legacy
 * Animation to the camera's GameObject.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class CameraShake : MonoBehaviour
    {
        private Animation mAnimation;
        private AnimationClip mCriticalClip;

        public void Play()
        {
            mAnimation.Play(mCriticalClip.name);
        }

        protected void Awake()
        {
            var camera = transform.GetComponentInChildren<Camera>();
            mAnimation = camera.gameObject.AddComponent<Animation>();
            // Keeps the clip idle until Play is called.
            mAnimation.playAutomatically = false;

            var criticalCurve = new AnimationCurve(getCritical());
            mCriticalClip = new AnimationClip
            {
                frameRate = 30,
                wrapMode = WrapMode.Once
            };
            // An empty path targets the GameObject that owns the Animation, which is the camera
            // itself, so only its local y offset moves.
            mCriticalClip.SetCurve(string.Empty, typeof (Transform), "localPosition.y", criticalCurve);
            mCriticalClip.name = "Critical";
            mAnimation.AddClip(mCriticalClip, mCriticalClip.name);
            // The keys run from time 0 to 1, so speed 5 plays the shake in about 0.2 seconds.
            mAnimation[mCriticalClip.name].speed = 5;
        }

        /// <summary>
        /// The listed keys alternate above and below zero, giving a bouncing offset over one
        /// second.
        /// </summary>
        private static Keyframe[] getCritical()
        {
            var keyframes = new Keyframe[10];
            keyframes[0] = new Keyframe(0f, 0f);
            keyframes[1] = new Keyframe(0.057f, 0.248f);
            keyframes[2] = new Keyframe(0.14f, -0.331f);
            keyframes[3] = new Keyframe(0.315f, 0.165f);
            keyframes[4] = new Keyframe(0.846f, -0.124f);
            keyframes[5] = new Keyframe(1f, 0.041f);

            return keyframes;
        }
    }
}

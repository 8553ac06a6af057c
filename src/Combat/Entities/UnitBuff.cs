/*
 * Times a buff attached under a unit. A positive Duration counts from Start, and once that time
 * has passed the buff asks its owner's buff collection to remove it. A Duration of 0 or less never
 * expires.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitBuff : MonoBehaviour
    {
        #region Constants

        #endregion

        #region Enums

        #endregion

        #region Properties

        public bool IsImmortal
        {
            get { return Duration <= 0; }
        }

        public float Elapsed
        {
            get { return Time.time - mStartTime; }
        }

        public float Remain
        {
            // Clamped at zero once the time is used up. For a non-expiring buff, Duration minus
            // Elapsed is negative, so it reads 0.
            get { return Mathf.Clamp(Duration - Elapsed, 0, float.MaxValue); }
        }

        #endregion

        #region Fields

        public float Duration;
        public int Id;

        #endregion

        #region Methods

        #endregion

        #region Unity Events
        protected void Start()
        {
            // GetComponentInParent searches this object and then its ancestors, so a buff placed
            // under a container below the unit still finds it.
            mOwner = GetComponentInParent<Unit>();
            if (mOwner == null)
            {
                Debug.LogWarning("[Combat]Buff attach to nothing!");
            }
            // Elapsed counts from here, the first frame the buff is active.
            mStartTime = Time.time;
        }

        protected void Update()
        {
            // Example: a buff with Duration 5 that started at time 10 is removed on the first
            // frame after time 15.
            if (Duration > 0 && Elapsed > Duration)
            {
                mOwner.Buffs.Remove(this);
            }
        }

        #endregion

        #region Privates

        private Unit mOwner;
        private float mStartTime;

        #endregion
    }
}

/*
 * Steers a unit toward a fixed point or a followed entity each frame. It turns the unit's facing
 * and moves it forward along that facing, playing the run animation. When the unit is within
 * StopDistance and facing the target, it stops and plays the stand animation. A one-off follow
 * drops its target on arrival, while a persistent follow restores the destination from the target
 * on the next frame.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Maps;

namespace Galletor.Hunter.Combat.Movements
{
	public class UnitMovement : MonoBehaviour
	{
		public Vector3? DesiredPosition;
		public Entity Following;
		public float StopDistance;

		public float AngularSpeed = 6;
		public float Speed = 6;

		Unit mUnit;
		bool mIsFollowingOnce;

		public bool IsMoving 
		{
			get { return DesiredPosition.HasValue; }
		}

		public void Follow(Entity entity, bool once)
		{
			Following = entity;
			DesiredPosition = Following.Transform.position;
			mIsFollowingOnce = once;
		}

		public void MoveTo(Vector3 position)
		{
			DesiredPosition = position;
		}

		protected void Awake()
		{
			mUnit = GetComponent<Unit>();
			if(mUnit.Properties.IsGodHead)
				Speed = 4f;
		}

		protected void Update()
		{

			if (Following != null) {
				if(mUnit.Properties.IsGodHead)
				{
					// God heads aim 1.5 units off the target's position on the x and z axes.
					DesiredPosition = new Vector3(Following.Transform.position.x+1.5f,Following.Transform.position.y,Following.Transform.position.z + 1.5f);
				}else{
					DesiredPosition = Following.Transform.position;
				}
			}
			if(!DesiredPosition.HasValue){
				return;
			}
			var rotated = performRotation();
			if(rotated) {
				mUnit.Animation.PlayRun();
			}
			
			// Inside StopDistance, the unit keeps turning until it faces the target. It stops only
			// when no rotation was needed.
			if ((DesiredPosition.Value - mUnit.Transform.position).magnitude <= StopDistance) {

				if (rotated) {
					mUnit.Animation.PlayRun();
					return;
				}
				DesiredPosition = null;
				if (mIsFollowingOnce) {
					Following = null;
					mUnit.Animation.Stop();
				}
				mUnit.Animation.PlayStand();

				return;
			}
			performToward();
			mUnit.Animation.PlayRun();
			mUnit.RefreshHPBarPos();
		}

		/// <summary>
		/// Angles under 10 degrees count as facing the target. Otherwise the forward vector is
		/// lerped toward the target by deltaTime times AngularSpeed, which turns the unit faster
		/// when the target is far.
		/// </summary>
		bool performRotation()
		{
			var forward = mUnit.Transform.forward;
			var direction = DesiredPosition.Value - mUnit.Transform.position;
			if (Mathf.Abs(Vector3.Angle(forward, direction)) < 10) return false;
			var vector3 = Vector3.Lerp(forward, direction, Time.deltaTime * AngularSpeed);
			mUnit.Transform.forward = vector3;
			return true;
		}

		void performToward()
		{
			mUnit.Transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.Self);
		}
	}
}

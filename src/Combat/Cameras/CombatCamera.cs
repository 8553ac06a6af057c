using UnityEngine;
using Galletor.Hunter.Combat.Effects;

namespace Galletor.Hunter.Combat.Cameras
{
	/// <summary>
	/// 战斗摄像机。
	/// </summary>
	[RequireComponent(typeof(CameraShake))]
	public class CombatCamera : MonoBehaviour
	{
		/// <summary>
		/// 默认的摄像机。
		/// </summary>
		public static CombatCamera Main { get; private set; }

		/// <summary>
		/// 镜头震动。
		/// </summary>
		public void Shake()
		{
			mCameraShake.Play();
		}


		/// <summary>
		/// 以下是私有成员。
		/// </summary>
		private CameraShake mCameraShake;


		protected void Awake()
		{
			// The last camera to awaken becomes Main; destroying it does not clear Main.
			Main = this;
			// RequireComponent ensures this component is present.
			mCameraShake = GetComponent<CameraShake>();
		}
	}
}

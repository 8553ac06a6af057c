/*
 * Spins a preview model around its vertical axis while the left mouse button drags horizontally. A
 * press released within about 0.1 seconds counts as a click and runs the parent RoleParent's
 * callback.
 */
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
	public class RoleRotate : MonoBehaviour 
	{
		/// <summary>
		/// Negative, so dragging the mouse right turns the model the opposite way around the up
		/// axis.
		/// </summary>
		private const float RoatedSpeed = -600f;

		private Transform _cachedTransform;

		private bool _roate;
		private void Start () 
		{
			_cachedTransform = transform;
		}
		private void FixedUpdate()
		{

			if (!Input.GetMouseButton(0))
			{
				return;
			}


			// Rotation happens only after OnMouseDown on this model's collider set the flag and
			// while the button is still held.
			if (_roate)
			{
				_cachedTransform.Rotate(Vector3.up * Time.deltaTime * RoatedSpeed * Input.GetAxis("Mouse X"));
			}
		}

		private void OnMouseDown()
		{
			_roate = true;
            // After 0.1 seconds, a flag already cleared by OnMouseUp marks the press as a click
            // rather than a drag.
            M6Main.Instance.DelayExecute(0.1f, () =>
            {
                if (!_roate && _cachedTransform.parent.GetComponent<RoleParent>()!=null)
                _cachedTransform.parent.GetComponent<RoleParent>().InvokeCallback();
            });
		}
		
		private void OnMouseUp()
		{
			_roate = false;
		}

	}
}

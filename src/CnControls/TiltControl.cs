/*
 * Feeds the device's sideways tilt into a named virtual axis, registered with CnInputManager while
 * enabled and removed when disabled.
 */
using UnityEngine;

namespace CnControls
{
	public class TiltControl : MonoBehaviour
	{
		RectTransform rectT;
		Vector2 centerPoint;

		public static float wheelAngle;
		public static float wheelPrevAngle;
		bool wheelBeingHeld = false;
		public static float maximumSteeringAngle = 180f;
		public static float wheelReleasedSpeed = 200f;

		VirtualAxis _virtualAxis;
		private bool pressing = false;
		private float input = 0;
		public string AxisName = "Horizontal";
	
		void OnEnable()
		{
			// Keeps one axis object across disable and enable cycles.
			_virtualAxis = _virtualAxis ?? new VirtualAxis(AxisName);
			CnInputManager.RegisterVirtualAxis(_virtualAxis);
		}
	
		void OnDisable()
		{
			CnInputManager.UnregisterVirtualAxis(_virtualAxis);
		}
	
		void Update()
		{
			// Clamping means a hard tilt reading of 1.4 gives 1.
			_virtualAxis.Value = Mathf.Clamp(Input.acceleration.x,-1,1) ;
		}

	}
}

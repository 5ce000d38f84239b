// Stand-ins for the vehicle-physics package's input and camera components, with the members that
// the level script sets. The vehicle itself is not simulated.
using UnityEngine;

public class VPStandardInput : MonoBehaviour
{
    public enum ControlTypeBasic { Buttons, Steering_Wheel, Tilt_Accelerometer }
    public ControlTypeBasic controlType;
}

public class VPCameraController : MonoBehaviour
{
    public Transform target;
}

// Stand-in for the CN Controls package: the virtual axes that on-screen controls register by name
// and that the vehicle's input reads.
using System.Collections.Generic;

namespace CnControls
{
    public class VirtualAxis
    {
        public string Name { get; }
        public float Value { get; set; }
        public VirtualAxis(string name) { Name = name; }
    }

    public static class CnInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis axis) => axes[axis.Name] = axis;

        public static void UnregisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.TryGetValue(axis.Name, out var registered) && registered == axis) axes.Remove(axis.Name);
        }

        /// <summary>The registered axis of that name, or null.</summary>
        public static VirtualAxis GetVirtualAxis(string name) => axes.TryGetValue(name, out var axis) ? axis : null;
    }
}

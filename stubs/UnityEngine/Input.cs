// Stand-in for the Unity engine's Input (UnityEngine): axes and mouse taps as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool tapPending;
        internal static float tapX, tapY;
        static bool down;

        public static Vector3 mousePosition { get; private set; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
        /// <summary>
        /// A tap is the only thing that moves mousePosition or presses a button here, and only
        /// button 0 is ever pressed; Unity tracks the pointer and every button all the time.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        internal static void BeginFrame()
        {
            down = tapPending;
            if (down)
                mousePosition = new Vector3(tapX, tapY, 0f);
            tapPending = false;
        }

        internal static void Reset()
        {
            axes.Clear();
            tapPending = down = false;
            mousePosition = Vector3.zero;
        }
    }
}

// Stand-in for UnityEngine.Input (Unity engine): reads what the host or a test injects.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys and mouse buttons injected through the internal StandIn* members (UnityEngine.StandIn.Engine
    /// uses them). A press injected between frames belongs to the next frame (Time.frameCount + 1):
    /// GetKeyDown and GetMouseButtonDown are true in that frame.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> keyPressFrames = new Dictionary<KeyCode, int>();
        private static readonly int[] mouseDownFrames = { -1, -1, -1 };
        private static Vector3 mousePositionValue;

        static Input()
        {
            StandIn.Engine.Resetting += Clear;
        }

        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 mousePosition => mousePositionValue;

        /// <summary>Where the pointer is (screen pixels); set by the engine's click and drag entries.</summary>
        internal static Vector3 StandInMousePosition
        {
            get => mousePositionValue;
            set => mousePositionValue = value;
        }

        /// <summary>Presses a key for one frame: the next one.</summary>
        internal static void StandInPressKey(KeyCode key)
        {
            keyPressFrames[key] = NextFrame;
        }

        /// <summary>Presses a mouse button, seen from the next frame.</summary>
        internal static void StandInMouse(int button)
        {
            if (button < 0 || button >= mouseDownFrames.Length)
            {
                return;
            }
            mouseDownFrames[button] = NextFrame;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyPressFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ValidButton(button) && mouseDownFrames[button] == Time.frameCount;
        }

        private static int NextFrame => Time.frameCount + 1;

        private static bool ValidButton(int button) => button >= 0 && button < mouseDownFrames.Length;

        private static void Clear()
        {
            keyPressFrames.Clear();
            for (int i = 0; i < mouseDownFrames.Length; i++)
            {
                mouseDownFrames[i] = -1;
            }
            mousePositionValue = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}

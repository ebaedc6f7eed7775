// Stand-in for UnityEngine.Input (Unity engine): reads what the host or a test injects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys and mouse buttons injected through the internal StandIn* members (UnityEngine.StandIn.Engine
    /// uses them). A press injected between frames belongs to the next frame (Time.frameCount + 1):
    /// GetKeyDown/GetKey are true in that frame, GetKeyUp in the frame after. The first mouse button
    /// also shows as one touch (Began, Stationary while held, Ended).
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> keyPressFrames = new Dictionary<KeyCode, int>();
        private static readonly bool[] mouseHeld = new bool[3];
        private static readonly int[] mouseDownFrames = { -1, -1, -1 };
        private static readonly int[] mouseUpFrames = { -1, -1, -1 };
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

        /// <summary>Presses (down = true) or releases a mouse button, seen from the next frame.</summary>
        internal static void StandInMouse(int button, bool down)
        {
            if (button < 0 || button >= mouseHeld.Length)
            {
                return;
            }
            if (down)
            {
                mouseDownFrames[button] = NextFrame;
            }
            else
            {
                mouseUpFrames[button] = NextFrame;
            }
            mouseHeld[button] = down;
        }

        public static bool anyKey
        {
            get
            {
                foreach (KeyValuePair<KeyCode, int> press in keyPressFrames)
                {
                    if (press.Value == Time.frameCount)
                    {
                        return true;
                    }
                }
                return GetMouseButton(0) || GetMouseButton(1) || GetMouseButton(2);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyPressFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetKey(KeyCode key) => GetKeyDown(key);

        public static bool GetKeyUp(KeyCode key)
        {
            return keyPressFrames.TryGetValue(key, out int frame) && frame + 1 == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ValidButton(button) && mouseDownFrames[button] == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return ValidButton(button) && mouseUpFrames[button] == Time.frameCount;
        }

        /// <summary>Held now, or pressed this frame (a click injected as down + up still shows for its frame).</summary>
        public static bool GetMouseButton(int button)
        {
            if (!ValidButton(button))
            {
                return false;
            }
            return mouseHeld[button] || mouseDownFrames[button] == Time.frameCount;
        }

        public static int touchCount => CurrentTouch(out _) ? 1 : 0;

        public static Touch[] touches => CurrentTouch(out Touch touch) ? new[] { touch } : Array.Empty<Touch>();

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !CurrentTouch(out Touch touch))
            {
                throw new ArgumentException("Index out of bounds.", nameof(index));
            }
            return touch;
        }

        private static bool CurrentTouch(out Touch touch)
        {
            touch = default;
            TouchPhase phase;
            if (mouseDownFrames[0] == Time.frameCount)
            {
                phase = TouchPhase.Began;
            }
            else if (mouseUpFrames[0] == Time.frameCount)
            {
                phase = TouchPhase.Ended;
            }
            else if (mouseHeld[0])
            {
                phase = TouchPhase.Stationary;
            }
            else
            {
                return false;
            }
            touch.fingerId = 0;
            touch.position = mousePositionValue;
            touch.phase = phase;
            touch.tapCount = 1;
            return true;
        }

        private static int NextFrame => Time.frameCount + 1;

        private static bool ValidButton(int button) => button >= 0 && button < mouseHeld.Length;

        private static void Clear()
        {
            keyPressFrames.Clear();
            for (int i = 0; i < mouseHeld.Length; i++)
            {
                mouseHeld[i] = false;
                mouseDownFrames[i] = -1;
                mouseUpFrames[i] = -1;
            }
            mousePositionValue = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}

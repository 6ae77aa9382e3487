// Stand-in for the Unity engine's API (UnityEngine.Input, Touch, TouchPhase, KeyCode): input state the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }

    public static class Input
    {
        // Per key or mouse button: held now, the frame it went down, the frame it went up.
        private sealed class State
        {
            public bool held;
            public int downFrame = -1;
            public int upFrame = -1;
        }

        private static readonly Dictionary<int, State> s_states = new Dictionary<int, State>();
        private static Touch[] s_touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get { return s_touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return Get((int)KeyCode.Mouse0 + button).held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Get((int)KeyCode.Mouse0 + button).downFrame == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Get((int)KeyCode.Mouse0 + button).upFrame == Time.frameCount;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Get((int)key).downFrame == Time.frameCount;
        }

        // Host API (stand-in only)
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        // Host API (stand-in only): GetMouseButtonDown/Up report the change in the next frame.
        public static void SetMouseButton(int button, bool down)
        {
            SetKey((KeyCode)((int)KeyCode.Mouse0 + button), down);
        }

        // Host API (stand-in only): GetKeyDown/Up report the change in the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            State s = Get((int)key);
            if (s.held != down)
            {
                s.held = down;
                if (down)
                {
                    s.downFrame = Time.frameCount + 1;
                }
                else
                {
                    s.upFrame = Time.frameCount + 1;
                }
            }
        }

        // Host API (stand-in only)
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        private static State Get(int code)
        {
            if (!s_states.TryGetValue(code, out State s))
            {
                s_states[code] = s = new State();
            }
            return s;
        }

        internal static void Reset()
        {
            s_states.Clear();
            s_touches = new Touch[0];
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}

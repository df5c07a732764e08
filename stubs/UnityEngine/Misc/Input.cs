// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode: keys, mouse and touches the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The host sets the state before a frame (PressKey, SetMouse, SetTouches); Engine calls NextFrame
    /// at the end of each frame. As on a phone, the first touch also drives the mouse (button 0).
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouseHeld;
        private static bool mouseDown;
        private static bool mouseUp;
        private static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static int touchCount => currentTouches.Length;

        public static Touch[] touches => (Touch[])currentTouches.Clone();

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }

        /// <summary>Host: the key goes down during the next frame (and is released after it).</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>Host: moves the mouse; a change of held gives a button-down or button-up for the next frame.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            if (held && !mouseHeld)
            {
                mouseDown = true;
            }
            if (!held && mouseHeld)
            {
                mouseUp = true;
            }
            mouseHeld = held;
        }

        /// <summary>
        /// Host: the touches seen from the next frame on. After each frame Began and Moved become
        /// Stationary, and Ended or Canceled touches are gone.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            if (currentTouches.Length > 0)
            {
                TouchPhase phase = currentTouches[0].phase;
                SetMouse(currentTouches[0].position, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
            }
        }

        /// <summary>Engine: a new run starts with no key, button or touch held.</summary>
        public static void Reset()
        {
            keysDown.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            currentTouches = new Touch[0];
        }

        /// <summary>Engine: called at the end of every frame to clear the one-frame state.</summary>
        public static void NextFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
            List<Touch> left = new List<Touch>();
            foreach (Touch touch in currentTouches)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    continue;
                }
                Touch next = touch;
                next.phase = TouchPhase.Stationary;
                left.Add(next);
            }
            currentTouches = left.ToArray();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}

// Plain stand-in for the Unity engine, so the scene's scripts build and run here; it is not the engine.
// Input, time and the application answer from state that the host sets, frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        LeftShift,
        RightShift,
        P,
        Mouse0,
        Mouse1,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode>();
        private static float scrollWheel;

        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressedThisFrame.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        // What the host calls, as the player's devices would.
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
                pressedThisFrame.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
        }

        public static void Scroll(float amount)
        {
            scrollWheel += amount;
        }

        /// <summary>After a frame: a key is "down" only in the first frame it is held, and the scroll is spent.</summary>
        public static void EndFrame()
        {
            pressedThisFrame.Clear();
            scrollWheel = 0f;
        }

        public static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = new Vector3(0f, 0f, 0f);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>The host's frame time, before the time scale.</summary>
        public static float unscaledDeltaTime = 1f / 60f;

        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class RenderSettings
    {
        public static float fogDensity;
    }
}

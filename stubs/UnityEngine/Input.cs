// Stand-in for Unity's UnityEngine.Input and Touch: one mouse pointer that the host drives through Engine (EngineInput.cs).
using System;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; }
    }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool held;
        internal static bool downThisFrame;
        internal static bool upThisFrame;

        public static Vector3 mousePosition => pointer;

        // The host plays a mouse, so there are no touches.
        public static int touchCount => 0;

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && downThisFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && upThisFrame;

        public static bool GetKey(string name) => false;
    }
}

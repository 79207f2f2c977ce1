// Stand-in for UnityEngine.Input (Unity engine): pointer position and key state set by the caller through static setters; no mouse button is down and no finger touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 mMousePosition;
        private static readonly HashSet<KeyCode> mKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mKeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mKeysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return mMousePosition; } }
        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int pButton) { return false; }
        public static bool GetKeyDown(KeyCode pKey) { return mKeysDown.Contains(pKey); }
        public static bool GetKeyUp(KeyCode pKey) { return mKeysUp.Contains(pKey); }

        public static void SetMousePosition(Vector3 pPosition)
        {
            mMousePosition = pPosition;
        }

        // Down/Up read true until the end of the next frame after the change.
        public static void SetKey(KeyCode pKey, bool pPressed)
        {
            if (mKeys.Contains(pKey) != pPressed)
            {
                if (pPressed)
                {
                    mKeys.Add(pKey);
                    mKeysDown.Add(pKey);
                }
                else
                {
                    mKeys.Remove(pKey);
                    mKeysUp.Add(pKey);
                }
            }
        }

        internal static void EndFrame()
        {
            mKeysDown.Clear();
            mKeysUp.Clear();
        }

        internal static void ResetInput()
        {
            EndFrame();
            mKeys.Clear();
            mMousePosition = Vector3.zero;
        }
    }
}

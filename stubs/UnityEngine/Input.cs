// Stand-in for UnityEngine.Input (Unity engine): pointer and key state set by the caller through static setters.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 sMousePosition;
        private static readonly bool[] sMouse = new bool[3];
        private static readonly bool[] sMouseDown = new bool[3];
        private static readonly bool[] sMouseUp = new bool[3];
        private static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
        private static int sTouchCount;

        public static Vector3 mousePosition { get { return sMousePosition; } }
        public static int touchCount { get { return sTouchCount; } }

        public static bool GetMouseButton(int pButton) { return sMouse[pButton]; }
        public static bool GetMouseButtonDown(int pButton) { return sMouseDown[pButton]; }
        public static bool GetMouseButtonUp(int pButton) { return sMouseUp[pButton]; }
        public static bool GetKey(KeyCode pKey) { return sKeys.Contains(pKey); }
        public static bool GetKeyDown(KeyCode pKey) { return sKeysDown.Contains(pKey); }
        public static bool GetKeyUp(KeyCode pKey) { return sKeysUp.Contains(pKey); }

        public static void SetMousePosition(Vector3 pPosition)
        {
            sMousePosition = pPosition;
        }

        // Down/Up read true until the end of the next frame after the change.
        public static void SetMouseButton(int pButton, bool pPressed)
        {
            if (sMouse[pButton] != pPressed)
            {
                sMouse[pButton] = pPressed;
                (pPressed ? sMouseDown : sMouseUp)[pButton] = true;
            }
        }

        public static void SetKey(KeyCode pKey, bool pPressed)
        {
            if (sKeys.Contains(pKey) != pPressed)
            {
                if (pPressed)
                {
                    sKeys.Add(pKey);
                    sKeysDown.Add(pKey);
                }
                else
                {
                    sKeys.Remove(pKey);
                    sKeysUp.Add(pKey);
                }
            }
        }

        public static void SetTouchCount(int pCount)
        {
            sTouchCount = pCount;
        }

        internal static void EndFrame()
        {
            System.Array.Clear(sMouseDown, 0, 3);
            System.Array.Clear(sMouseUp, 0, 3);
            sKeysDown.Clear();
            sKeysUp.Clear();
        }

        internal static void ResetInput()
        {
            EndFrame();
            System.Array.Clear(sMouse, 0, 3);
            sKeys.Clear();
            sMousePosition = Vector3.zero;
            sTouchCount = 0;
        }
    }
}

// Stand-in for Lean Touch's LeanTouch (touch plug-in): one mouse pointer; put one in the scene so it reads the mouse each frame.
using UnityEngine;

namespace Lean
{
    public class LeanTouch : MonoBehaviour
    {
        static Vector3 mLastMouse;

        // The mouse move of the last frame while the left button was held (zero on the frame it went down).
        public static Vector2 SoloDragDelta { get; private set; }

        // The ratio of a two-finger pinch; a mouse has no pinch.
        public static float PinchScale
        {
            get { return 1f; }
        }

        void Update()
        {
            Vector3 mouse = Input.mousePosition;
            if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
                SoloDragDelta = new Vector2(mouse.x - mLastMouse.x, mouse.y - mLastMouse.y);
            else
                SoloDragDelta = Vector2.zero;
            mLastMouse = mouse;
        }
    }
}

/*
 * Static helpers that turn mouse input and touch input into the same questions: whether a single
 * touch began, is held, moved or ended, plus zoom, drag and raycasts. Mobile builds read Input
 * touches. Windows and macOS players and the editor read mouse button 0. A held touch is told
 * apart from a moving one by whether SoloDragDelta is zero. Zoom uses the mouse scroll wheel first
 * and LeanTouch's pinch scale otherwise.
 */
using Lean;
using UnityEngine;

namespace com.quavalia.vroom
{
    // 触摸管理器.
    public static class TouchManager
    {
        // 触摸到的UI.
        public static Transform TouchedUIObject
        {
            get
            {
				// The ray comes from the camera UICamera is currently handling and is limited to
				// the layer named "UI"; a miss gives null.
				RaycastHit? hit = GetRaycastHit(UICamera.currentCamera, "UI");
                if (hit.HasValue)
                {
                    return hit.Value.collider.transform;
                }

                return null;
            }
        }

        // 是否碰撞到UI.
        public static bool IsOverUI
        {
            get
            {
                return UICamera.Raycast(Input.mousePosition);
            }
        }

        // 是否单点触摸开始（点击时).
        public static bool IsSingleTouchBegan
        {
            get
            {
                // On mobile this is true only when exactly one finger is down, so a second finger
                // makes every single-touch check false.
                return (Application.isMobilePlatform && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
                    || ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButtonDown(0));
            }
        }

        // 是否单点触控开始（按住).
        public static bool IsSingleTouchStationary
        {
            get
            {
                // With the mouse, holding the button counts as stationary only while the scaled
                // drag delta is exactly zero; any movement makes IsSingleTouchMoved true instead.
                return (Application.isMobilePlatform && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Stationary)
                    || ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButton(0) && SoloDragDelta == default(Vector2));
            }
        }

        // 是否单点触摸移动开始.
        public static bool IsSingleTouchMoved
        {
            get
            {
                return (Application.isMobilePlatform && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
                    || ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButton(0) && SoloDragDelta != default(Vector2));
            }
        }

        // 是否单点触摸结束.
        public static bool IsSingleTouchEnded
        {
            get
            {
                return (Application.isMobilePlatform && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended)
                    || ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButtonUp(0));
            }
        }

        // 是否有缩放.
        public static bool HasScale
        {
            get
            {
                // A pinch scale of 1 means no pinch, so zoom counts as active when the wheel moved
                // or the scale differs from 1.
                return Input.GetAxis("Mouse ScrollWheel") != 0 || LeanTouch.PinchScale != 1;
            }
        }

        // 屏幕缩放大小.
        public static float PinchScale
        {
            get
            {
                // The wheel wins over a pinch when both are present in the same frame.
                if (Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    return Input.GetAxis("Mouse ScrollWheel");
                }
                // Subtracting 1 turns the ratio into a change, so a pinch scale of 1.1 gives 0.1
                // and 0.9 gives -0.1, the same sign as the wheel.
                return LeanTouch.PinchScale - 1;
            }
        }

        // 屏幕拖拽偏移量.
        public static Vector2 SoloDragDelta
        {
            get
            {
                // The drag is scaled to a tenth, so a delta of (20, 0) becomes (2, 0).
                return LeanTouch.SoloDragDelta * 0.10f;
            }
        }

        // 获取摄影机射线碰撞点.
		public static RaycastHit? GetRaycastHit(Camera camera, string layerName = "Default")
        {
            // The layer name becomes a one-bit mask; for example, layer 5 gives 1 << 5 = 32.
            return GetRaycastHit(camera, 1 << LayerMask.NameToLayer(layerName));
        }

        // 获取摄影机射线碰撞点.
        public static RaycastHit? GetRaycastHit(Camera camera, int layerMask)
        {
            if (camera != null)
            {
                // The ray starts at the mouse position, which for a touch is wherever Unity places
                // its mouse emulation.
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // The ray has no length limit and returns only the nearest hit on the mask.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
                {
                    // The debug line appears only in the editor's scene view.
                    Debug.DrawLine(ray.origin, hit.point, Color.blue);

                    return hit;
                }
            }
            else
            {
                // A null camera logs an error and gives null, the same result as a miss.
                DebugLog.LogError("Camera is Null !");
            }

            return null;
        }
    }
}

// Stand-in for UnityEngine's colliders, Physics.Raycast, RaycastHit, Renderer and Camera (Unity engine): rays against oriented box colliders, the camera's real projection; Render fills the target grey, no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        // Box centre and size in the object's local space.
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;
        internal Vector2 m_UV;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } }
        // The hit across the box's two largest sides (by world length), each 0..1 from the box's
        // minimum corner; u runs along the lower-numbered local axis of the two.
        public Vector2 textureCoord { get { return m_UV; } }
    }

    public class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        // Against every enabled BoxCollider on an active object whose layer is in layerMask; the nearest hit wins.
        // A ray that starts inside a box does not hit that box, as in Unity.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy) continue;
                if (((1 << box.gameObject.layer) & layerMask) == 0) continue;
                RaycastHit hit;
                if (HitBox(box, ray, out hit) && hit.m_Distance <= best)
                {
                    best = hit.m_Distance;
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        private static bool HitBox(BoxCollider box, Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Matrix4x4 toWorld = box.transform.localToWorldMatrix;
            Matrix4x4 toLocal = toWorld.inverse;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = box.center - box.size * 0.5f;
            Vector3 max = box.center + box.size * 0.5f;

            double tNear = double.NegativeInfinity, tFar = double.PositiveInfinity;
            int nearAxis = -1;
            for (int i = 0; i < 3; i++)
            {
                double oi = Get(o, i), di = Get(d, i), lo = Get(min, i), hi = Get(max, i);
                if (Math.Abs(di) < 1e-12)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                double t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                if (t1 > tNear) { tNear = t1; nearAxis = i; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (nearAxis < 0 || tNear < 0) return false;

            Vector3 local = o + d * (float)tNear;
            Vector3 world = toWorld.MultiplyPoint3x4(local);
            // The two sides with the largest world length give u (lower axis) and v.
            float[] len = new float[3];
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Vector3.zero;
                Set(ref axis, i, Get(box.size, i));
                len[i] = toWorld.MultiplyVector(axis).magnitude;
            }
            int skip = 0;
            for (int i = 1; i < 3; i++) if (len[i] < len[skip]) skip = i;
            int ua = skip == 0 ? 1 : 0;
            int va = skip == 2 ? 1 : 2;

            hit.m_Collider = box;
            hit.m_Point = world;
            hit.m_Distance = (world - ray.origin).magnitude;
            hit.m_UV = new Vector2(Across(local, min, box.size, ua), Across(local, min, box.size, va));
            return true;
        }

        private static float Across(Vector3 p, Vector3 min, Vector3 size, int axis)
        {
            float s = Get(size, axis);
            return s == 0f ? 0f : Mathf.Clamp01((Get(p, axis) - Get(min, axis)) / s);
        }

        private static float Get(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }

        private static void Set(ref Vector3 v, int i, float value)
        {
            if (i == 0) v.x = value; else if (i == 1) v.y = value; else v.z = value;
        }
    }

    public class Renderer : Component
    {
        private Material m_Shared;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return m_Shared; }
            set { m_Shared = value; }
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Every enabled camera on an active object.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy)
                        list.Add(c);
                return list.ToArray();
            }
        }

        // Pixel rectangle the camera draws into: its viewport rect on the target texture or the screen.
        private Rect pixelRect
        {
            get
            {
                float sw = targetTexture != null ? targetTexture.width : Screen.width;
                float sh = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * sw, rect.y * sh, rect.width * sw, rect.height * sh);
            }
        }

        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        // No drawing: fills the target texture with plain grey.
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(RenderTexture.Grey);
        }

        // A ray from the near plane through the screen point (pixels, origin at the bottom left); the camera looks along its local +Z.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = pixelRect;
            float nx = p.width > 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height > 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
            Quaternion rot = transform.rotation;
            Vector3 pos = transform.position;
            if (orthographic)
            {
                Vector3 local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
                return new Ray(pos + rot * local, rot * Vector3.forward);
            }
            float tanHalf = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            Vector3 dir = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
            return new Ray(pos + rot * (dir * nearClipPlane), rot * dir);
        }
    }
}

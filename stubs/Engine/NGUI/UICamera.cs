// Stand-in for NGUI's UICamera (UI kit): the event statics the scripts read, message sending and the UI raycast.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The state of one pointer (the console drives the left mouse button).
    public class MouseOrTouch
    {
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public GameObject last;
        public Vector2 totalDelta;
    }

    static List<UICamera> mList = new List<UICamera>();
    static GameObject mSelected;

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;
    // -1 left button, -2 right, -3 middle, 0.. touches.
    public static int currentTouchID = -1;

    public static GameObject hoveredObject { get; set; }

    // Changing the selection sends OnSelect(false) to the old object and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    // The camera of the first enabled UI camera.
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera cam in mList)
            {
                Camera c = cam.GetComponent<Camera>();
                if (c != null) return c;
            }
            return null;
        }
    }

    void OnEnable()
    {
        if (!mList.Contains(this)) mList.Add(this);
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    // Sends the message to every script on the object, like Unity's SendMessage: private methods
    // count, a method without a parameter takes the call too, objects that are inactive get nothing.
    // An exception in one receiver is printed and the others still run.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        foreach (MonoBehaviour mb in go.transform.GetComponents<MonoBehaviour>())
        {
            if (mb == null) continue;
            MethodInfo method = FindMessage(mb.GetType(), funcName, obj);
            if (method == null) continue;
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { obj });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    static MethodInfo FindMessage(Type type, string name, object arg)
    {
        MethodInfo parameterless = null;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) return m;
                }
                else if (ps.Length == 0 && parameterless == null)
                {
                    parameterless = m;
                }
            }
        }
        return parameterless;
    }

    // True when a collider on a UI camera's layers lies under the screen point; the object hit
    // becomes hoveredObject (null when nothing is hit).
    public static bool Raycast(Vector3 inPos)
    {
        foreach (UICamera cam in mList.ToArray())
        {
            Camera c = cam.GetComponent<Camera>();
            if (c == null || !cam.enabled) continue;
            currentCamera = c;
            Ray ray = c.ScreenPointToRay(inPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, c.cullingMask))
            {
                hoveredObject = hit.collider.gameObject;
                return true;
            }
        }
        hoveredObject = null;
        return false;
    }
}

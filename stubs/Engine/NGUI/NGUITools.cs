// Stand-in for NGUI's NGUITools and NGUIText (UI kit): the helpers the scripts call.
using UnityEngine;

public static class NGUITools
{
    // A copy of the prefab under the parent, on the parent's layer, at the parent's origin.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A Transform stands for its GameObject. A GameObject leaves its parent at once (so lists and
    // tables no longer count it) and is destroyed at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is Transform) obj = ((Transform)obj).gameObject;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // NGUI re-finds the panel that draws the widgets; nothing is drawn here.
    public static void MarkParentAsChanged(GameObject go)
    {
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
    }
}

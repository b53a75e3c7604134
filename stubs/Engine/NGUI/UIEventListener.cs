// Stand-in for NGUI's UIEventListener (UI kit): delegates called when the matching NGUI message reaches the object.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onSelect;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnSelect(bool selected)
    {
        if (onSelect != null) onSelect(gameObject, selected);
    }

    // The listener on the object, added when missing.
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

// Stand-in for NGUI's UIRoot (UI kit): the root of the UI, its reference height and the list of active roots.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    // The UI's height in its own units, whatever the screen's height.
    public int manualHeight = 720;

    // UI units per screen pixel.
    public float pixelSizeAdjustment
    {
        get { return Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; }
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}

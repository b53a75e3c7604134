// Stand-in for NGUI's UIScrollView, UIDragScrollView, SpringPanel and SpringPosition (UI kit): scrolling parts; nothing scrolls or springs over time.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

// Enabled, it moves its object to the target in one step, then switches itself off.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;

    void Update()
    {
        transform.localPosition = target;
        enabled = false;
    }
}

public class SpringPosition : MonoBehaviour
{
}

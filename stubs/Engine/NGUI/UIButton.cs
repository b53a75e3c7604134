// Stand-in for NGUI's UIButtonColor and UIButton (UI kit): the button's normal colour and whether it takes clicks.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    [SerializeField] Color mDefaultColor = Color.white;

    // The normal colour; it is given to the widget on the same object.
    public Color defaultColor
    {
        get { return mDefaultColor; }
        set
        {
            mDefaultColor = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.color = value;
        }
    }
}

public class UIButton : UIButtonColor
{
    [SerializeField] bool mIsEnabled = true;

    // A disabled button's collider is switched off, so it takes no clicks.
    public bool isEnabled
    {
        get { return mIsEnabled; }
        set
        {
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
        }
    }
}

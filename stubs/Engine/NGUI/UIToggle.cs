// Stand-in for NGUI's UIToggle (UI kit): an on/off state; toggles of one group (group != 0) exclude each other.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static List<UIToggle> mList = new List<UIToggle>();

    // The toggle whose onChange is running.
    public static UIToggle current;

    public int group = 0;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;

    // Turning one on turns the enabled others of its group off; a change fires onChange.
    public bool value
    {
        get { return mIsActive; }
        set
        {
            bool old = this.value;
            mIsActive = value;
            if (old == value) return;
            if (value && group != 0)
            {
                foreach (UIToggle other in mList.ToArray())
                {
                    if (other != this && other.group == group && other.value) other.value = false;
                }
            }
            if (current == null)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    void OnEnable()
    {
        if (!mList.Contains(this)) mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    // A click flips the state, except for the right button, and except that a toggle of a group
    // that must keep one option on does not turn itself off.
    void OnClick()
    {
        if (!enabled || UICamera.currentTouchID == -2) return;
        if (value && group != 0) return;
        value = !value;
    }
}

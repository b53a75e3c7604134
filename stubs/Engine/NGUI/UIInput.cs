// Stand-in for NGUI's UIInput (UI kit): a text field; setting the value fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = "";

    // Null is stored as "". A new value fires onChange.
    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = "";
            if (mValue == value) return;
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }

    // Selected means it is UICamera.selectedObject; changing it sends OnSelect to the object.
    public bool isSelected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
        }
    }

    // NGUI calls the onSubmit list here; the scripts register nothing on it, so submitting only
    // confirms the value that onChange has already reported.
    public void Submit()
    {
    }
}

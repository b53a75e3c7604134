// Stand-in for NGUI's UIDragDropRoot and UIDragDropContainer (UI kit): markers for where dragged items go.
using UnityEngine;

// While enabled, its transform is where dragged items are held.
public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    void OnEnable()
    {
        root = transform;
    }

    void OnDisable()
    {
        if (root == transform) root = null;
    }
}

// A drop target: items dropped on it (or on its children) move under reparentTarget, else under it.
public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

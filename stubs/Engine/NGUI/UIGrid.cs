// Stand-in for NGUI's UIGrid and UITable (UI kit): lay out the active children in name order when asked.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells per row; 0 puts every child in one row.
    public int maxPerLine = 0;

    bool mReposition;

    // Lays the children out on the next update.
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (mReposition) Reposition();
    }

    // Active children in name order, row by row: x = column * cellWidth, y = -row * cellHeight.
    public void Reposition()
    {
        mReposition = false;
        List<Transform> children = UITable.ActiveChildrenByName(transform);
        for (int i = 0; i < children.Count; i++)
        {
            int col = maxPerLine > 0 ? i % maxPerLine : i;
            int row = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 pos = children[i].localPosition;
            children[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, pos.z);
        }
    }
}

public class UITable : MonoBehaviour
{
    bool mReposition;

    // Lays the children out on the next update.
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    // The active children in name order.
    public List<Transform> GetChildList()
    {
        return ActiveChildrenByName(transform);
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (mReposition) Reposition();
    }

    // One column in name order, each child below the previous one by its widget's height.
    public void Reposition()
    {
        mReposition = false;
        float y = 0f;
        foreach (Transform child in GetChildList())
        {
            Vector3 pos = child.localPosition;
            child.localPosition = new Vector3(pos.x, y, pos.z);
            UIWidget widget = child.GetComponent<UIWidget>();
            if (widget != null) y -= widget.height;
        }
    }

    internal static List<Transform> ActiveChildrenByName(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.gameObject.activeSelf) children.Add(child);
        }
        return children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
    }
}

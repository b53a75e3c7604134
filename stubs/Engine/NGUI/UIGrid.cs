// Stand-in for NGUI's UIGrid and UITable (UI kit): lay out the active children in name order when asked.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// What UIGrid and UITable share: they lay out their children at start and, when asked, on the next update.
public abstract class UIWidgetContainer : MonoBehaviour
{
    bool mReposition;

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
        mReposition = false;
        Reposition();
    }

    void Update()
    {
        if (mReposition)
        {
            mReposition = false;
            Reposition();
        }
    }

    protected abstract void Reposition();

    protected List<Transform> ActiveChildrenByName()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf) children.Add(child);
        }
        return children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
    }
}

public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells per row; 0 puts every child in one row.
    public int maxPerLine = 0;

    // Active children in name order, row by row: x = column * cellWidth, y = -row * cellHeight.
    protected override void Reposition()
    {
        List<Transform> children = ActiveChildrenByName();
        for (int i = 0; i < children.Count; i++)
        {
            int col = maxPerLine > 0 ? i % maxPerLine : i;
            int row = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 pos = children[i].localPosition;
            children[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, pos.z);
        }
    }
}

public class UITable : UIWidgetContainer
{
    // The active children in name order.
    public List<Transform> GetChildList()
    {
        return ActiveChildrenByName();
    }

    // One column in name order, each child below the previous one by its widget's height.
    protected override void Reposition()
    {
        float y = 0f;
        foreach (Transform child in GetChildList())
        {
            Vector3 pos = child.localPosition;
            child.localPosition = new Vector3(pos.x, y, pos.z);
            UIWidget widget = child.GetComponent<UIWidget>();
            if (widget != null) y -= widget.height;
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List content that reuses a pool of item children (SingleWrapContent, MultipleWrapContent). The pool is the item
/// children present in the layout; when there are more entries than items, copies of the first item are added, so
/// every entry is shown, in order, as a grid of itemsPerLine columns.
/// </summary>
public class WrapContentBase : MonoBehaviour
{
	/// <summary>
	/// Scroll range as in NGUI's wrap content: the callers set it from the entry count (min negative, max 0).
	/// </summary>
	public int minIndex = 0;
	public int maxIndex = 0;

	/// <summary>
	/// Re-binds an item to the entry -realIndex when the list recycles it (realIndex runs from 0 down to minIndex, as
	/// in NGUI's vertical wrap content); this list shows every entry at once, so it does not recycle items after
	/// InstantiateItems has bound them.
	/// </summary>
	public OnInitializeItem onInitializeItem;

	/// <summary>
	/// Distance between items, and the number of items per line.
	/// </summary>
	[SerializeField]
	protected float itemWidth = 200f;
	[SerializeField]
	protected float itemHeight = 200f;
	[SerializeField]
	protected int itemsPerLine = 1;

	protected List<Transform> mItems = new List<Transform>();

	/// <summary>
	/// Takes the children present now as the pool, before anything (e.g. a dragged copy) is added under it. The
	/// items stay hidden until InstantiateItems binds them to entries.
	/// </summary>
	protected virtual void Awake()
	{
		mItems.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform item = transform.GetChild(i);
			mItems.Add(item);
			item.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows count items: each is prepared by SetItemValue, placed and then bound with onItem(item, index),
	/// index 0 to count-1; surplus items are hidden. callback (may be null) runs at the end.
	/// </summary>
	protected void InstantiateItems(int count, Action<Transform, int> onItem, Action callback)
	{
		// The first item is the template of the added ones.
		while (mItems.Count < count && mItems.Count > 0)
		{
			GameObject go = GameUtility.CreatItem(gameObject, mItems[0].gameObject);
			go.name = ItemName(mItems[0].name, mItems.Count);
			mItems.Add(go.transform);
		}

		for (int i = 0; i < mItems.Count; i++)
		{
			Transform item = mItems[i];
			if (i < count)
			{
				SetItemValue(item);
				item.localPosition = new Vector3((i % itemsPerLine) * itemWidth, -(i / itemsPerLine) * itemHeight, 0f);
				if (onItem != null)
					onItem(item, i);
			}
			else if (item.gameObject.activeSelf)
			{
				item.gameObject.SetActive(false);
			}
		}

		if (callback != null)
			callback();
	}

	/// <summary>
	/// Prepares an item before it takes a new entry: it is shown again if it was hidden.
	/// </summary>
	protected virtual void SetItemValue(Transform t)
	{
		if (!t.gameObject.activeSelf)
			t.gameObject.SetActive(true);
	}

	// "SceneItem_0" as template and index 8 give "SceneItem_8".
	private static string ItemName(string templateName, int index)
	{
		return templateName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9') + index;
	}

	public delegate void OnInitializeItem(Transform go, int realIndex);
}

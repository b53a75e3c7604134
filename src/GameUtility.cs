/*
 * Static helpers for Unity scene objects and NGUI widgets. They find descendants by name, reparent
 * objects with reset transforms and layers, and instantiate prefabs under a parent. They also
 * reuse a parent's children as list items, destroy objects, fit a UITexture to an image and
 * truncate label text. The generic FindChild builds on the name search, InstantiatePrefabList
 * creates missing items through CreatItem, and GetPanelDepthMaxMin relies on GetPanelSorted
 * ordering panels by depth.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameUtility : MonoBehaviour {

    /// <summary>
    /// Depth-first search: the direct Find on each level runs before descending, and the first
    /// match in child order wins; null when nothing matches.
    /// </summary>
    public static GameObject FindChild(Transform trans,string childName) 
    {
        Transform target = trans.Find(childName);
        if (target != null)
            return target.gameObject;

        int childCount = trans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            target = trans.GetChild(i);
            GameObject obj = FindChild(target, childName);
            if (obj != null)
                return obj;
        }

        return null;
    }

    /// <summary>
    /// Returns null both when no object has the name and when the object lacks a T component.
    /// </summary>
    public static T FindChild<T>(Transform trans,string childName) where T : Component
    {
        GameObject obj = FindChild(trans, childName);
        if (obj == null)
            return null;
        return obj.GetComponent<T>();
    }

    /**
    *\g target:parent transform
    *\g child :child transform
    */
    public static void AddChildToTarget(Transform target, Transform child)
    {
        // Local values are reset after parenting, so the child sits at the parent's origin with
        // unit scale and no rotation.
        child.parent = target;
        child.localScale = Vector3.one;
        child.localPosition = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
        ChangeChildLayer(child, target.gameObject.layer);
    }

    /// <summary>
    /// Sets the layer on t and all its descendants; each child is assigned here and again by its
    /// own recursive call.
    /// </summary>
    public static void ChangeChildLayer(Transform t,int layer) 
    {
        t.gameObject.layer = layer;

        for (int i = 0; i < t.childCount; i++)
        {
            Transform target = t.GetChild(i);
            target.gameObject.layer = layer;
            ChangeChildLayer(target, layer);
        }
    }

    public static GameObject CreatItem(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.name = prefab.name;
        if (go != null)
        {
            Transform tr = go.transform;
            // Parent is set before the local values so they are relative to the parent; only this
            // object gets the parent's layer, not its children.
            tr.parent = parent.transform;
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static GameObject CreatItem(GameObject parent, GameObject prefab, Vector3 pos, Vector3 scale)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.name = prefab.name;
        if (go != null)
        {
            Transform tr = go.transform;
            tr.parent = parent.transform;
            tr.localPosition = pos;
            tr.localRotation = Quaternion.identity;
            tr.localScale = scale;
            go.layer = parent.layer;
        }
        return go;
    }
    public static GameObject CreatItemInWorld(GameObject parent, GameObject prefab, Vector3 pos)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.name = prefab.name;
        if (go != null)
        {
            Transform tr = go.transform;
            tr.parent = parent.transform;
            // Position is given in world space, while rotation and scale are reset locally.
            tr.position = pos;
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
    /// <summary>
    /// Reuses the parent's children by index as list items and creates the rest from the prefab.
    /// For example, with 3 children and dataCount 5, children 0 to 2 are reused and items 3 and 4
    /// are created; with 5 children and dataCount 2, items 0 and 1 are initialized and 2 to 4 are
    /// deactivated.
    /// </summary>
    public static void InstantiatePrefabList(int dataCount, Transform parentTrans, GameObject prefab, Action<GameObject, int> initializePrefab, Action complete = null)
    {
        int childCount = parentTrans.childCount;


        // The parent is activated even when dataCount is 0.
        if (!parentTrans.gameObject.activeSelf)
        {
            parentTrans.gameObject.SetActive(true);
        }

        if (childCount <= dataCount)
        {
            for (int i = 0; i < dataCount; i++)
            {
                if (i < childCount)
                {
                    var go = parentTrans.GetChild(i).gameObject;
                    if (!go.activeSelf)
                    {
                        go.SetActive(true);
                    }
                    if (initializePrefab != null)
                    {
                        initializePrefab(go, i);
                    }
                }
                else
                {
                    var go = GameUtility.CreatItem(parentTrans.gameObject, prefab);
                    if (initializePrefab != null)
                    {
                        initializePrefab(go, i);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < childCount; i++)
            {
                var go = parentTrans.GetChild(i).gameObject;
                if (i < dataCount)
                {
                    if (!go.activeSelf)
                    {
                        go.SetActive(true);
                    }
                    if (initializePrefab != null)
                    {
                        initializePrefab(go, i);
                    }
                }
                else
                {
                    if (go.activeSelf)
                    { 
                        go.SetActive(false);
                    }
                }
            }
        }
        if (complete != null)
        {
            complete();
        }
    }
    public static void SaveDestory(Transform target)
    {
        if (target != null)
        {
           SaveDestory(target.gameObject);
        }
    }

	/// <summary>
	/// Unloads unused assets and forces a collection on every call, even when target is null.
	/// </summary>
	public static void SaveDestory (GameObject target)
	{
		if (target != null) {
			GameObject.Destroy (target);
		}
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}

    // 删除列表中的项
    public static void DestroyList(List<Transform> list) 
    {
        foreach (Transform trans in list)
        {
            if (trans != null)
            {
                NGUITools.Destroy(trans);
            }
        }
    }
    /// <summary>
    /// The longer side becomes standard and the shorter is scaled by the aspect ratio using integer
    /// division, e.g. standard 200 with a 400x300 texture gives 200x150.
    /// </summary>
    public static void AdjustImageSize(int standard, Texture2D originTex, UITexture mTex)
    {
        if (originTex.width > originTex.height)
        {
            mTex.width = standard;
            mTex.height = standard * originTex.height / originTex.width;
        }
        else if (originTex.width < originTex.height)
        {
            mTex.width = standard * originTex.width / originTex.height;
            mTex.height = standard;
        }
        else
        {
            mTex.width = standard;
            mTex.height = standard;
        }
        mTex.mainTexture = originTex;
    }

    /// <summary>
    /// When the text does not fit the label height, the fitted text loses its last character and
    /// gains "..."; when it fits, label.text is not assigned here.
    /// </summary>
    public static void LabelWarp(UILabel label, string strContent, Action<bool> callback = null)
    {
        string fill;
        bool fit = label.Wrap(strContent, out fill, label.height);
        if (!fit)
        {
            fill = fill.Substring(0, fill.Length - 1);
            fill += "...";
            label.text = fill;
        }

        if (callback != null)
        {
            callback(fit);
        }
    }

    public static GameObject GetPanelDepthMaxMin(GameObject target, bool maxDepth, bool includeInactive)
    {
        var list = GetPanelSorted(target, includeInactive);
        if (list == null)
        {
            return null;
        }
        // The list is in ascending depth order, so the last entry is the deepest panel.
        return maxDepth ? list[list.Count - 1].gameObject : list[0].gameObject;
    }

    class CompareSubPanels : IComparer<UIPanel>
    {
        public int Compare(UIPanel left, UIPanel right)
        {
            // Subtraction orders panels by ascending depth.
            return left.depth - right.depth;
        }
    }
		
	static List<UIPanel> GetPanelSorted (GameObject target, bool includeInactive = false)
	{
		var subPanels = target.transform.GetComponentsInChildren<UIPanel> (includeInactive);
		// Returns null when there are no panels, so callers get null instead of an empty list.
		if (0 < subPanels.Length) {
			var list = new List<UIPanel> (subPanels);
			list.Sort (new CompareSubPanels ());
			return list;
		}
		return null;
	}
}

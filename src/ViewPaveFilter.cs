/*
 * Lets the user pick a paving method for a product and reports the choice to ViewMain.SetCurPave.
 * Assigning Product runs InitWindow, which asynchronously fetches paving categories, then the
 * paving types of the first category, then that type's thumbnail. With exactly one category
 * holding exactly one type, the type is applied with a false flag and no lists are built.
 * Otherwise, the category toggles and the type toggles are built, and each row keeps a single
 * selection through _currentCategory and _currentPave. SwitchTweeners animates the panel in and
 * out; close clicks reverse it and schedule OnCloseWindow half a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using com.quavalia.vroom;
using ViewFrame;


public class ViewPaveFilter : BaseView
{

    public static ViewPaveFilter Instance;
    TweenAlpha _blackTween;
    TweenAlpha _alphTween;
    TweenPosition _posTween;
    ViewWidget _blackBg;
    ViewWidget _close;
    Transform _pavemethodTrans;
    Transform _paveCategoryGridTrans;

    /// <summary>
    /// Found in the type table's parents and used to scroll that panel back to a fixed position
    /// after each rebuild.
    /// </summary>
    SpringPanel _pavemethodSpring;

    GoodsCommonItemModel _product;
    /// <summary>
    /// Every assignment reruns InitWindow, even with the same product, so the lists are rebuilt
    /// each time.
    /// </summary>
    public GoodsCommonItemModel Product {
        get {
            return _product;
        }
        set {
            _product = value;
            InitWindow ();

        }
    }

    PaveCategoriesToggle _currentCategory;
    PaveToggle _currentPave;


    protected override void SetWindowID ()
    {
        ID = ViewID.ViewID_PaveFilter;
    }

    protected override void InitWindowOnAwake ()
    {
        base.InitWindowOnAwake ();
        Type = ViewType.Normal;
        // Widgets are found in Awake, so Product can be set right after creation without touching
        // unset fields.
        InitWidgets ();
        Instance = this;
    }

    void InitWidgets ()
    {
        _blackTween = GameUtility.FindChild (transform, "BlackBg").GetComponent<TweenAlpha> ();
        _alphTween = GameUtility.FindChild (transform, "PaveFilter").GetComponent<TweenAlpha> ();
        _posTween = GameUtility.FindChild (transform, "PaveFilter").GetComponent<TweenPosition> ();

        _blackBg = GetWidget ("BlackBg");
        if (_blackBg != null) {
            _blackBg.OnMouseClick = OnBlackButtonClick;
        }
        _close = GetWidget ("Close");
        if (_close != null) {
            _close.OnMouseClick = OnCloseButtonClick;
        }
        _paveCategoryGridTrans = GameUtility.FindChild (transform, "Pave_Category_Grid").transform;
        _pavemethodTrans = GameUtility.FindChild (transform, "Pavemethods_Table").transform;

        _pavemethodSpring = _pavemethodTrans.GetComponentInParent<SpringPanel> ();

    }

    public void SwitchTweeners (bool isForward)
    {
        if (isForward) {
            _blackTween.PlayForward ();
            _alphTween.PlayForward ();
            _posTween.PlayForward ();
        }
        else {
            _blackTween.PlayReverse ();
            _alphTween.PlayReverse ();
            _posTween.PlayReverse ();
        }
    }

    void OnBlackButtonClick (ViewWidget eventObj)
    {
        SwitchTweeners (false);
        // Invoked by name after 0.5 s so the reverse tweens can finish first; renaming
        // OnCloseWindow would break this call silently.
        Invoke ("OnCloseWindow", 0.5f);
    }

    void OnCloseButtonClick (ViewWidget eventObj)
    {
        SwitchTweeners (false);
        Invoke ("OnCloseWindow", 0.5f);
    }

    void InitWindow ()
    {
        // 第一个对应的铺贴方式(如果有1个或2个)
        ModelManager.GetPavingCategory (_product, delegate (List<PavingCategoryItemModel> categories) {
            if (categories != null && categories.Count > 0) {
                // Cases: one category with one type applies it directly; one category with several
                // types builds both lists; two or more categories always build both lists from the
                // first category's types.
                if (categories.Count == 1) {
                    // 如果只有一个，获得它的所有铺贴方式
                    ModelManager.GetPavingTypes (categories [0], delegate (List<PavingTypeItemModel> pavemethods) {
                        // An empty or null type list stops here, so nothing is applied and no type
                        // list is built.
                        if (pavemethods == null || pavemethods.Count <= 0) {
                            return;
                        }
                        if (pavemethods.Count == 1) {
                            pavemethods [0].GetThumbnail (delegate (Texture2D tex) {
                                // This is the only path that passes false to SetCurPave, the one
                                // where no lists are shown.
                                ViewMain.Instance.SetCurPave (tex, pavemethods [0], false);

                            });
                        }
                        else {
                            InitCategories (categories);
                            pavemethods [0].GetThumbnail (delegate (Texture2D tex) {
                                ViewMain.Instance.SetCurPave (tex, pavemethods [0], true);

                                // The type list is built only once the first thumbnail has arrived
                                // and been applied.
                                InsPavemethods (pavemethods);
                            });
                        }

                    });
                }
                else {
                    InitCategories (categories);
                    // 初始化UI信息
                    ModelManager.GetPavingTypes (categories [0], delegate (List<PavingTypeItemModel> pavemethods) {
                        if (pavemethods == null || pavemethods.Count <= 0) {
                            return;
                        }
                        pavemethods [0].GetThumbnail (delegate (Texture2D tex) {
                            ViewMain.Instance.SetCurPave (tex, pavemethods [0], true);

                            InsPavemethods (pavemethods);
                        });
                    });

                }
            }
        });
    }

    void InitCategories (List<PavingCategoryItemModel> categories)
    {
        // The prefab path is ItemDir joined with this item's entry in the item path table.
        string ItemPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath [ItemID.ItemID_PaveCategoriesToggle];
        GameObject item = Resources.Load<GameObject> (ItemPath);
        int count = categories.Count;
        // Called once per index; the first toggle is switched on and recorded as current, and any
        // other toggle that starts on is switched off.
        GameUtility.InstantiatePrefabList (count, _paveCategoryGridTrans, item, (GameObject obj, int index) => {
            PaveCategoriesToggle toggle = obj.GetComponent<PaveCategoriesToggle> ();
            toggle.Category = categories [index];
            toggle.OnMouseClick = OnCategoryToggleClick;

            if (index == 0) {
                toggle.Value = true;
                _currentCategory = toggle;
            }
            else if (toggle.Value)
                toggle.Value = false;
            
        }, null);
        _paveCategoryGridTrans.GetComponent<UIGrid> ().repositionNow = true;
    }

    void InsPavemethods (List<PavingTypeItemModel> pavemethods)
    {
        string BlockPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath [ItemID.ItemID_PaveToggle];
        GameObject item = Resources.Load<GameObject> (BlockPath);
        int count = pavemethods.Count;
        GameUtility.InstantiatePrefabList (count, _pavemethodTrans, item, (GameObject obj, int index) => {
            PaveToggle toggle = obj.GetComponent<PaveToggle> ();
            // Every type toggle starts unselected, even though the first type has already been
            // applied to ViewMain.
            if (toggle.Value) 
                toggle.Value = false;
            toggle.Pave = pavemethods [index];
            toggle.OnMouseClick = OnPaveToggleClick;

        }, null);
        _pavemethodTrans.GetComponent<UITable> ().repositionNow = true;
        // Resets the scroll panel to the fixed target (10, -50, 0), and enabling the spring makes
        // it move there.
        _pavemethodSpring.target = new Vector3 (10f, -50f, 0);
        _pavemethodSpring.enabled = true;
    }

    void OnCategoryToggleClick (PaveCategoriesToggle eventObj)
    {
        // Turns off the previous category only when a different one is clicked, so re-clicking the
        // same toggle keeps it on.
        if (_currentCategory != null && _currentCategory != eventObj) {
            _currentCategory.Value = false;
        }
        _currentCategory = eventObj;
        ModelManager.GetPavingTypes (eventObj.Category, delegate (List<PavingTypeItemModel> pavemethods) {
            // An empty category clears the previous types.
            InsPavemethods (pavemethods ?? new List<PavingTypeItemModel> ());
        });
    }

    void OnPaveToggleClick (PaveToggle eventObj)
    {
        // Keeps a single type selected, just as the category row does.
        if (_currentPave != null && _currentPave != eventObj)
            _currentPave.Value = false;
        _currentPave = eventObj;
        // Thumbnails arrive asynchronously, so ViewMain is updated only once the texture is ready.
        eventObj.Pave.GetThumbnail (delegate (Texture2D tex) {
            ViewMain.Instance.SetCurPave (tex, eventObj.Pave, true);
        });
    }

    void OnCloseWindow ()
    {
    }

    void OnDestroy ()
   {
        ModelManager.onLogoutEvent -= OnCloseWindow; 
    }
}

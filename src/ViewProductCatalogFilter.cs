/*
 * Shows a two-level product category filter that drives ViewMain.CatalogButtonAction. Start finds
 * the widgets and requests the class tree through ModelInfo.GetGoodsClass. A successful, non-empty
 * reply builds the first-level toggles and selects the first one in code. That selection rebuilds
 * the second-level table from its children. Each level keeps one selected toggle and sends the
 * chosen category to ViewMain. The panel slides in on Start and OnEnable, and the backdrop and
 * close button only play the tweens in reverse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.quavalia.vroom;
using ViewFrame;


public class ViewProductCatalogFilter : BaseView
{
    public static ViewProductCatalogFilter Instance;

    ViewWidget _blackBgButton;
    ViewWidget _closeButton;

    UITable _second_Category_Table;
    UIGrid _frist_Category_Grid;

    ProductSecondCategoriesToggle _currentSecondToggle;
    ProductFristCategoriesToggle _currentFristToggle;

    string _back;
    string _productCenter;

    TweenAlpha _blackBgAlphaTween;
    TweenAlpha _productFilterBgAlphaTween;
    TweenPosition _productFilterBgPositionTween;

    protected override void SetWindowID ()
    {
        ID = ViewID.ViewID_ProductCatalogFilter;
    }

    protected override void InitWindowOnAwake ()
    {
        base.InitWindowOnAwake ();
        Type = ViewType.Normal;
        Instance = this;
        // Subscribed in Awake and removed in OnDestroy, so logout closes the view for as long as
        // it exists.
        ModelManager.onLogoutEvent += OnCloseWindow;
    }

    void Start ()
    {
        InitWidgets ();
        // Unity calls OnEnable before Start, so on first activation the tweens are still
        // unassigned there; the null checks in SwitchTweeners skip them, and this call plays them
        // once they exist.
        SwitchTweeners (true);
    }

    void InitWidgets ()
    {
        _blackBgAlphaTween = GameUtility.FindChild (transform, "BlackBg").GetComponent<TweenAlpha > ();
        _productFilterBgAlphaTween = GameUtility.FindChild (transform, "ProductCatalogBg").GetComponent<TweenAlpha > ();
        _productFilterBgPositionTween = GameUtility.FindChild (transform, "ProductCatalogBg").GetComponent<TweenPosition > ();

        _blackBgButton = GetWidget ("BlackBg");
        if (_blackBgButton != null) {
            _blackBgButton.OnMouseClick = OnBlackBgButtonClick;
        }
        _closeButton = GetWidget ("Close");
        if (_closeButton != null) {
            _closeButton.OnMouseClick = OnCloseButtonClick;
        }
        _frist_Category_Grid = GameUtility.FindChild (transform, "Frist_Category_Grid").GetComponent<UIGrid> ();
        _second_Category_Table = GameUtility.FindChild (transform, "Seceond_Category_Table").GetComponent<UITable> ();

        InitFirstCatalogList ();
    }

    public void SwitchTweeners (bool isForward)
    {
        if (isForward) {
            if(_blackBgAlphaTween != null) 
                _blackBgAlphaTween.PlayForward ();
            if (_productFilterBgAlphaTween != null)
                _productFilterBgAlphaTween.PlayForward ();
            if (_productFilterBgPositionTween != null)
                _productFilterBgPositionTween.PlayForward ();
        }
        else {
            if (_blackBgAlphaTween != null)
                _blackBgAlphaTween.PlayReverse ();
            if (_productFilterBgAlphaTween != null)
                _productFilterBgAlphaTween.PlayReverse ();
            if (_productFilterBgPositionTween != null)
                _productFilterBgPositionTween.PlayReverse ();
        }
    }

    void OnBlackBgButtonClick (ViewWidget eventObj)
    {
       // Only reverses the animation; the view is not closed or destroyed here.
       SwitchTweeners(false);
    }

    void OnCloseButtonClick (ViewWidget eventObj)
    {
        SwitchTweeners (false);
    }

    void InitFirstCatalogList ()
    {
        // A first-level list is built only if the request succeeds and returns at least one class;
        // otherwise the grid stays empty.
        ModelInfo.GetGoodsClass (delegate (KeyValuePair<bool,GoodsClassResponseModel> goodClassKV) {
            if(goodClassKV.Key && goodClassKV.Value.body != null && goodClassKV.Value.body.Count > 0)
                InitFristCatalogSeries(goodClassKV.Value.body);
            
        },false);
    }

    /// <summary>
    /// The level defaults to 0; the first-level click handler passes 1.
    /// </summary>
    public void InitSecondCatalogSeries (List<GoodsClassItemModel> categories, int level = 0)
    {
        // Old second-level entries are destroyed first, so each first-level choice replaces the
        // table's contents.
        GameUtility.DestroyList (_second_Category_Table.GetChildList ());
        string ItemPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath [ItemID.ItemID_Second_ProductCategory];
        GameObject item = Resources.Load<GameObject> (ItemPath);
        int count = categories.Count;
        GameUtility.InstantiatePrefabList (count, _second_Category_Table.transform, item, (GameObject obj, int index) => {
            ProductSecondCategoriesToggle toggle = obj.GetComponent<ProductSecondCategoriesToggle> ();
            toggle.SetToggle (categories [index], level);
            toggle.OnMouseClick = OnSecondCategoriesToggleClick;


        }, null);
        _second_Category_Table.repositionNow = true;
    }

    public void InitFristCatalogSeries (List<GoodsClassItemModel> categories, int level = 0)
    {
        string ItemPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath [ItemID.ItemID_Frist_ProductCategory];
        GameObject item = Resources.Load<GameObject> (ItemPath);
        int count = categories.Count;
        GameUtility.InstantiatePrefabList (count, _frist_Category_Grid.transform, item, (GameObject obj, int index) => {
            ProductFristCategoriesToggle toggle = obj.GetComponent<ProductFristCategoriesToggle> ();
            toggle.SetToggle (categories [index], level);
            toggle.OnMouseClick = OnFristCategoriesToggleClick;
            if (index == 0) {
                // Clicking the first entry in code applies it at once, so opening the filter
                // already sends the first category to ViewMain and fills the second level.
                OnFristCategoriesToggleClick(toggle);
                toggle.Value = true;
            }

        }, null);
        _frist_Category_Grid.repositionNow = true;
    }
        

    void OnFristCategoriesToggleClick (ProductFristCategoriesToggle eventObj)
    {
        // Only a different previous toggle is cleared; the clicked toggle is set on explicitly,
        // whatever state it was in.
        if(_currentFristToggle != null && _currentFristToggle != eventObj) {
            _currentFristToggle.Value = false;
        }

        _currentFristToggle = eventObj;

        _currentFristToggle.Value = true;

        _currentFristToggle.Categories = eventObj.Categories;

        ViewMain.Instance.CatalogButtonAction (_currentFristToggle.Categories);

        // A first-level entry with no children is a final choice, so the old second level goes and
        // the panel closes; with children, the second-level selection resets.
        if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0) {
            InitSecondCatalogSeries (eventObj.Categories.stc_children,1);
            _currentSecondToggle = null;
        } else {
            InitSecondCatalogSeries (new List<GoodsClassItemModel> (), 1);
            _currentSecondToggle = null;
            SwitchTweeners (false);
        }
    }

    public void OnSecondCategoriesToggleClick (ProductSecondCategoriesToggle eventObj)
    {
        // The same single-selection rule as the first level; choosing a second-level entry does
        // not close the panel.
        if (_currentSecondToggle != null && _currentSecondToggle != eventObj) {
            _currentSecondToggle.Value = false;
        }

        _currentSecondToggle = eventObj;

        _currentSecondToggle.Value = true;

        ViewMain.Instance.CatalogButtonAction (_currentSecondToggle.Categories);
        
       
    }

    void OnCloseWindow ()
    {
        // Closing goes through ViewManager, and OnDestroy then removes the logout subscription.
        ViewManager.Instance.CloseView (ID, null);
    }

    void OnDestroy ()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }

    void OnEnable ()
    {
        SwitchTweeners (true);
    }

}

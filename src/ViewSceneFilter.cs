/*
 * Controls a scene filter panel with four parent toggles (space, style, download, sort) above a
 * shared category table. Clicking a toggle empties the table, gives that toggle back its stored
 * index and filter standard, and switches the other three off, so only one stays open. The panel
 * fades and slides in and out through three tweens played together. A static Instance lets other
 * code show the panel, change the space toggle's standard, reveal the download and sort toggles,
 * or refresh the room and style lists.
 */
using UnityEngine;
using System.Collections.Generic;
using ViewFrame;
using ViewFrame.Command;
using com.quavalia.vroom;

public class ViewSceneFilter : BaseView
{
    #region Var
    public static ViewSceneFilter Instance;
    private TweenAlpha _blackTween;
    private TweenAlpha _alphTween;
    private TweenPosition _posTween;
    private ViewWidget _blackBg;
    private ViewWidget _close;
    private SceneFilterCategoryToggle _currentSceneFilterCategory;
    private UITable _categoryTable;
	private FilterParentToggle _Space_Toggle;
	/// <summary>
	/// These public indexes are only read here: each toggle's click copies its index into the
	/// toggle's CurrentIndex.
	/// </summary>
	public int Space_Toggle_Current_Index = 0;
	private FilterParentToggle _Style_Toggle;
	public int Style_Toggle_Current_Index = 0;
	private FilterParentToggle _Download_Toggle;
	public int Download_Toggle_Current_Index = 0;
	private FilterParentToggle _Sort_Toggle;
	public int Sort_Toggle_Current_Index = 0;
    #endregion

    #region MonoBehaviour
    protected override void SetWindowID()
    {
        ID = ViewID.ViewID_SceneFilter;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = ViewType.Normal;
        Instance = this;
        // Logout hides this view through HideView rather than closing it. The handler is removed
        // in OnDestroy.
        ModelManager.onLogoutEvent += OnCloseWindow;
    }
    #endregion

    #region Interface
    void Start()
    {
        InitWidgets();
    }

    private void InitWidgets()
    {
        _blackBg = GetWidget("BlackBg");
        if (_blackBg != null)
        {
            _blackBg.OnMouseClick = OnCloseClick;
            // The background's alpha tween is played alongside the panel's tweens in
            // ShowOrHideWindow.
            _blackTween = _blackBg.GetComponent<TweenAlpha>();
        }
        _close = GetWidget("Close");
        if (_close != null) _close.OnMouseClick = OnCloseClick;
        // The panel's fade and slide tweens both live on the SceneFilter child.
        _alphTween = GameUtility.FindChild(transform, "SceneFilter").GetComponent<TweenAlpha>();
        _posTween = GameUtility.FindChild(transform, "SceneFilter").GetComponent<TweenPosition>();
        _categoryTable = GameUtility.FindChild(transform, "Category_Table").GetComponent<UITable>();
        _Space_Toggle = GameUtility.FindChild(transform, "Space_Toggle").GetComponent<FilterParentToggle>();
        if (_Space_Toggle != null)
        {
            // Space starts switched on with the Room standard, making it the default filter.
            _Space_Toggle.Standard=FilterStandard.Room;
            _Space_Toggle.SwitchToggleStatus(true);
            // All four toggles share one reposition callback, so any of them can make the category
            // table lay out again after changing its rows.
            _Space_Toggle.OnTableRepositionNow = OnTableRepositionNow;
            _Space_Toggle.OnMouseClick = OnSpaceButtonClick;
        }
        _Style_Toggle = GameUtility.FindChild(transform, "Style_Toggle").GetComponent<FilterParentToggle>();
        if (_Style_Toggle != null)
        {
            _Style_Toggle.OnTableRepositionNow = OnTableRepositionNow;
            _Style_Toggle.OnMouseClick = OnStyleButtonClick;
        }
         	_Download_Toggle = GameUtility.FindChild(transform, "Download_Toggle").GetComponent<FilterParentToggle>();
		if (_Download_Toggle != null) 
		{
			_Download_Toggle.OnTableRepositionNow = OnTableRepositionNow;
			_Download_Toggle.OnMouseClick = OnDownloadButtonClick;
		}
		_Sort_Toggle = GameUtility.FindChild(transform, "Sort_Toggle").GetComponent<FilterParentToggle>();
		if (_Sort_Toggle != null) 
		{
			_Sort_Toggle.OnTableRepositionNow = OnTableRepositionNow;
			_Sort_Toggle.OnMouseClick = OnSortButtonClick;
		}
    }

    private void OnCloseClick(ViewWidget eventObj)
    {
        ShowOrHideWindow(false);
    }

    private void OnSpaceButtonClick(FilterParentToggle eventObj) {
		// Old category rows are destroyed before the toggle fills in its own, and the other three
		// toggles are set off so only this one is open.
		ResetUITable();
		_Space_Toggle.CurrentIndex = Space_Toggle_Current_Index;
        _Space_Toggle.Standard=FilterStandard.Room;
        _Style_Toggle.Value = false;
        _Sort_Toggle.Value = false;
        _Download_Toggle.Value = false;
    }

    private void OnStyleButtonClick(FilterParentToggle eventObj) {
        ResetUITable();
		_Style_Toggle.CurrentIndex = Style_Toggle_Current_Index;
        _Style_Toggle.Standard=FilterStandard.Style;
        _Space_Toggle.Value = false;
        _Sort_Toggle.Value = false;
        _Download_Toggle.Value = false;
    }

	private void OnDownloadButtonClick(FilterParentToggle eventObj) {
		ResetUITable();
		_Download_Toggle.CurrentIndex=Download_Toggle_Current_Index;
		_Download_Toggle.Standard=FilterStandard.Cached;
		_Style_Toggle.Value = false;
		_Space_Toggle.Value = false;
		_Sort_Toggle.Value = false;
	}
	
	private void OnSortButtonClick(FilterParentToggle eventObj) {
		ResetUITable();
		_Sort_Toggle.CurrentIndex=Sort_Toggle_Current_Index;
		_Sort_Toggle.Standard=FilterStandard.Sort;
		_Style_Toggle.Value = false;
		_Space_Toggle.Value = false;
		_Download_Toggle.Value = false;
	}
    
	

    /// <summary>
    /// True plays all three tweens forward to show the panel, false plays them in reverse to hide
    /// it. Both close controls pass false.
    /// </summary>
    public void ShowOrHideWindow(bool isForward)
    {
        if (isForward)
        {
            _blackTween.PlayForward();
            _alphTween.PlayForward();
            _posTween.PlayForward();
        }
        else
        {
            _blackTween.PlayReverse();
            _alphTween.PlayReverse();
            _posTween.PlayReverse();
        }
    }


    private void ResetUITable()
    {
        // Every child of the category table is destroyed, whichever toggle created it.
        List<Transform> childList = _categoryTable.GetChildList();
        foreach (var child in childList)
        {
            NGUITools.Destroy(child.gameObject);
        }
    }

    private void OnTableRepositionNow()
    {
        _categoryTable.repositionNow = true;
    }

    /// <summary>
    /// Sets the space toggle's standard from standardA. The download and sort toggles are shown
    /// only when active is true, and the default hides them.
    /// </summary>
    public void OnSceneCategoryToggleAction(FilterStandard standardA, FilterStandard standardB, bool active = false)
    {
        _Space_Toggle.Standard = standardA;
        _Download_Toggle.gameObject.SetActive(active);
        _Sort_Toggle.gameObject.SetActive(active);
    }

	public void OnSingleRefresh()
	{
		// Only the room and style lists are refreshed here; the download and sort toggles are left
		// as they are.
		_Space_Toggle.OnRefreshRoom ();
		_Style_Toggle.OnRefreshStyle ();
	}

	private void OnCloseWindow() {
		Singleton<ViewManager>.Instance.HideView (ID, null);
	}

	void OnDestroy()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}

	void OnEnable(){
	}
    #endregion
}

/*
 * Home screen that shows room scenes in a wrapping list, with search, filter, sync and exit
 * controls. `Start` wires the widgets, then calls `InitializeScenes`. That call asks
 * `ModelManager` for rooms matching the current room type, style, cache type, sort and search
 * text, feeds the result into `MultipleWrapContent`, and creates the scene filter view if it does
 * not exist. The public filter fields are read each time the query runs, so changes take effect on
 * the next `InitializeScenes` or `RefreshViewHome`. Sync shows a blocking background and a
 * spinning button until `ModelManager.OnSync` calls back, then reloads the list.
 */
using com.quavalia.vroom;
using System;
using System.Collections.Generic;
using ViewFrame;
using UnityEngine;
using System.Runtime.InteropServices;

public class ViewHome : BaseView
{
	public static ViewHome Instance;
	[DllImport("__Internal", EntryPoint = "unityToIOS")]
	private static extern void unityToIOS(string str);
	#region controls

	private ViewWidget mFiltrateButton;

	private ViewWidget mWindowButton;

	private ViewWidget mSyncButton;

	private ViewWidget mExitButton;

	[SerializeField]
	private UIInput mSearchInput;
	[SerializeField]
	private TweenPosition mSearchTween;
	[SerializeField]
	private ViewWidget mSearchCancelButton;

	[SerializeField]
	private MultipleWrapContent mScenesContent;

	/// <summary>
	/// The `SceneItem` children of the wrap content, collected in `Start`; `ShowScenesTexture`
	/// calls `SetItems` on each.
	/// </summary>
	private SceneItem[] mSceneItems;

	public GameObject BlackBg { get; private set; }

	#endregion

	#region variants

	// use data by network
	private List<RoomSceneItemModel> mCurRooms;

	/// <summary>
	/// The list last given to `InsRoomSceneList`; `InitializeScenes` replaces a null result with an
	/// empty list before passing it on.
	/// </summary>
	public List<RoomSceneItemModel> CurRooms
	{
		get { return mCurRooms; }
	}

	/// <summary>
	/// "quavalia" means no room-type filter (ModelManager.GetRoomScenes skips it); the style id uses the same value.
	/// </summary>
	public string CurrentRoomTypeId = "quavalia";
	public string CurrentStyleId = "quavalia";
	/// <summary>
	/// `CacheType.All` and `SortType.None` are also the values `ResetCurrentSceneCondition`
	/// restores.
	/// </summary>
	public CacheType CurrentCacheType = CacheType.All;
	public SortType CurrentSortType = SortType.None;
	/// <summary>
	/// Written by `OnSearch`; the query reads `mSearchInput.value` directly, and this field only
	/// decides whether a reset or refresh treats a search as active.
	/// </summary>
	public string CurrentSearchStr = string.Empty;

	private SceneItem mCurSceneItem;
	public SceneItem CurSceneItem { get { return mCurSceneItem; } set { mCurSceneItem = value; } }
	private RoomSceneItemModel mCurrentRoomScene;

	public RoomSceneItemModel CurrentRoomScene
	{
		get
		{
			return mCurrentRoomScene;
		}

		set
		{
			mCurrentRoomScene = value;
		}
	}

	private GameObject mLabelSearchInit;

	#endregion

	#region life cycle

	protected override void SetWindowID()
	{
		ID = ViewFrame.ViewID.ViewID_Home;
	}

	protected override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		Instance = this;
		// Removed again in OnDestroy.
		ModelManager.onLogoutEvent += OnCloseWindow;
	}

	/// <summary>
	/// Runs after `InitWindowOnAwake`, so the widgets and search handlers are wired before the
	/// first query.
	/// </summary>
	void Start()
	{
		InitMainPageWidgets();

		InitializeScenes();
	}

	#endregion

	#region inilization

	private void InitMainPageWidgets()
	{
		mSyncButton = GetWidget("Sync_Button");
		if (null != mSyncButton)
		{
			mSyncButton.OnMouseClick = OnSyncButtonClick;
		}

		mSceneItems = mScenesContent.GetComponentsInChildren<SceneItem>();

		mExitButton = GetWidget("Exit_Button");
		if (null != mExitButton)
		{
			mExitButton.OnMouseClick = OnExitButtonClick;
		}

		BlackBg = GameUtility.FindChild(transform, "BlackBg");
		if (null != BlackBg)
		{
			// Hidden until a sync starts.
			BlackBg.SetActive(false);
		}

		// for hide label
		mLabelSearchInit = GameUtility.FindChild(transform, "Label_SearchInit");

		mFiltrateButton = GetWidget("Filter_Button");
		if (null != mFiltrateButton)
		{
			mFiltrateButton.OnMouseClick = OnFilterButtonClick;
		}

		if (null != mSearchInput)
		{
			// `onSelect` fires with true when the input gains focus and false when it loses it.
			UIEventListener.Get(mSearchInput.gameObject).onSelect += SearchInputSelectStatus;
			EventDelegate.Add(mSearchInput.onChange, OnSearch);
		}

		mSearchCancelButton = GetWidget("SearchCancel_Button");
		if (null != mSearchCancelButton)
		{
			mSearchCancelButton.gameObject.SetActive(false);
			mSearchCancelButton.OnMouseClick = OnSearchCancelButtonClick;
		}
	}

	/// <summary>
	/// Acts only while the input is empty. Focus slides the search bar open, shows cancel and hides
	/// the placeholder label; losing focus undoes all three. Once text is typed, the bar stays
	/// open.
	/// </summary>
	private void SearchInputSelectStatus(GameObject go, bool state)
	{
		if (string.IsNullOrEmpty(mSearchInput.value))
		{
			if (!state)
			{
				mSearchTween.PlayReverse();
			}
			else
			{
				mSearchTween.PlayForward();
			}
			mSearchCancelButton.gameObject.SetActive(state);
			mLabelSearchInit.SetActive(!state);
		}
	}

	/// <summary>
	/// Collapses the search bar. If text is present, the input is emptied and submitted; otherwise
	/// only `CurrentSearchStr` is cleared.
	/// </summary>
	private void OnSearchCancelButtonClick(ViewWidget eventObj)
	{

		mSearchTween.PlayReverse();

		mSearchCancelButton.gameObject.SetActive(false);
		mLabelSearchInit.SetActive(true);

		if (!string.IsNullOrEmpty(mSearchInput.value))
		{
			mSearchInput.value = null;
			mSearchInput.Submit();
		}
		else
		{
			CurrentSearchStr = string.Empty;
		}
	}

	public void OnSyncButtonClick(ViewWidget eventObj)
	{
		mSyncButton.GetComponent<TweenRotation>().enabled = true;
		// The black background covers the screen while the sync runs.
		BlackBg.gameObject.SetActive(true);
		ModelManager.OnSync(() =>
		{
			mSyncButton.GetComponent<TweenRotation>().enabled = false;
			// A quaternion's z is zero only with no rotation about z, so a button left mid-spin is
			// snapped back upright.
			if (mSyncButton.transform.localRotation.z != 0)
			{
				mSyncButton.transform.localRotation = Quaternion.Euler(0, 0, 0);
			}
			BlackBg.gameObject.SetActive(false);
			RefreshViewHome();
		});
	}

	public void RefreshViewHome()
	{
		InitializeScenes();

		// `ViewSceneFilter.Instance` comes from the filter view that `InitializeScenes` creates
		// when it is missing.
		ViewSceneFilter.Instance.OnSingleRefresh();
	}

	public void InitializeScenes()
	{

		ModelManager.GetRoomScenes(
			(List<RoomSceneItemModel> roomScenes) =>
			{
				if (null == roomScenes)
				{
					InsRoomSceneList(new List<RoomSceneItemModel>());
				}
				else
				{
					InsRoomSceneList(roomScenes);
				}
			}
			, CurrentRoomTypeId,
			CurrentStyleId,
			CurrentCacheType,
			CurrentSortType,
			mSearchInput.value, SceneSearchType.SceneName
			);

		// Creates the scene filter view only once; later calls find it already present.
		if (Singleton<ViewManager>.Instance.GetGameView(ViewID.ViewID_SceneFilter) == null)
		{
			Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_SceneFilter);
		}
	}

	/// <summary>
	/// Clears an active search through the cancel path, then restores the default filters without
	/// rerunning the query.
	/// </summary>
	public void ResetCurrentSceneCondition()
	{
		if (!string.IsNullOrEmpty(CurrentSearchStr))
		{
			OnSearchCancelButtonClick(mSearchCancelButton);
		}

		CurrentRoomTypeId = "quavalia";
		CurrentStyleId = "quavalia";
		CurrentCacheType = CacheType.All;
		CurrentSortType = SortType.None;
	}

	public void InsRoomSceneList(List<RoomSceneItemModel> roomScenes)
	{
		mCurRooms = roomScenes;

		// The list indexes run from -(Count-1) to 0, e.g. 5 rooms give -4..0.
		mScenesContent.minIndex = -mCurRooms.Count + 1;
		mScenesContent.maxIndex = 0;
		mScenesContent.InitializeRooms(roomScenes);
		mScenesContent.onInitializeItem = InitializeItem;
	}

	private void InitializeItem(Transform go, int realIndex)
	{
		// realIndex runs from 0 down to minIndex, so room -realIndex is shown.
		go.GetComponent<SceneItem>().InitRoomScene(mCurRooms[-realIndex], false);
	}

	#endregion

	#region button events

	private void OnFilterButtonClick(ViewWidget eventObj)
	{
		ViewSceneFilter.Instance.ShowOrHideWindow(true);
	}

	private void SwitchTweener(UITweener tweener, bool show, Action<bool> callback)
	{
		if (show)
		{
			tweener.PlayForward();
		}
		else
		{
			tweener.PlayReverse();
		}
		mWindowButton.gameObject.SetActive(show);

		if (null != callback)
		{
			callback(show);
		}
	}

	private void OnSearch()
	{
		CurrentSearchStr = mSearchInput.value;
		DebugLog.Log("search = " + CurrentSearchStr);
		// A lone newline is stored in `CurrentSearchStr` but does not start a query.
		if (mSearchInput.value.Equals("\n"))
		{
			return;
		}
		InitializeScenes();
	}

	/// <summary>
	/// Creates the target view first, then hides this one; the callback is passed on to `HideView`.
	/// </summary>
	private void OpenNewWindow(ViewID id, Action callback = null)
	{
		Singleton<ViewManager>.Instance.CreateView(id);
		Singleton<ViewManager>.Instance.HideView(this.ID, callback);
	}

	#endregion

	#region manager data

	/// <summary>
	/// Needs `CurSceneItem` to be set. It re-focuses the search input when a search is active.
	/// </summary>
	public void Refresh()
	{
		CurSceneItem.RefreshUseLabel();

		if (!string.IsNullOrEmpty(CurrentSearchStr))
		{
			mSearchInput.isSelected = true;
		}
	}

	#endregion

	public void ShowScenesTexture()
	{
		for (int i = 0, count = mSceneItems.Length; i < count; i++)
		{
			mSceneItems[i].SetItems();
		}
	}

	private void OnCloseWindow()
	{
		Singleton<ViewManager>.Instance.CloseView(ID);
	}

	private void OnDestroy()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}

	public void Update()
	{
		// On Android, Unity maps the back button to `Escape`, so back also opens the exit
		// confirmation.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnExitButtonClick(null);
		}
	}

	private void OnExitButtonClick(ViewWidget eventObj)
	{
		// The confirm callback quits and closes the popup; the cancel callback only closes the
		// popup.
		PopupsManager.ShowConfirm("亲，要退出示例虚拟间吗？", "是", "取消", () =>
		{
			OnExit();
			PopupsManager.Close();
		}, () =>
		{
			PopupsManager.Close();
		});
	}

	private void OnExit()
	{
		Application.Quit();
		// Restores the system screen-sleep setting.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
}

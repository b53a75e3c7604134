/*
 * Builds and drives one row of filter options. Setting Standard picks room, style, download-state
 * or sort options, creates one FilterToggle per option under the category table, and turns on the
 * one at CurrentIndex. Room and style options arrive through ModelInfo callbacks, while
 * download-state and sort options are fixed three-item lists. Clicking a child turns the previous
 * child off and the clicked one on, writes the chosen value into ViewHome.Instance, reruns
 * InitializeScenes and stores the index in ViewSceneFilter.Instance. The component is also a
 * selectable header of its own, raising OnMouseClick when it is clicked.
 */
using System;
using System.Collections.Generic;
using com.quavalia.vroom;
using UnityEngine;

public class FilterParentToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;
	public onTableRepositionNow OnTableRepositionNow;

	/// <summary>
	/// Position of the option to turn on. SetToggle compares against it while the children are
	/// built, so it must be set before Standard. A value that matches no position leaves every
	/// child off.
	/// </summary>
	public int CurrentIndex;

	private FilterToggle _currentToggle;

	private UISprite _icon;

	private UISprite _icon_select;

	private UILabel _name;

	private UISprite _press_bg;

	[SerializeField]
	private Transform _category_Table;

	[SerializeField]
	private GameObject _filterPrefab;

	private FilterStandard _standard;

	private bool _isRefresh;

	private bool _value;

	private bool _isInit = true;

	private Color32 _inactiveColor = Color.black;

	private Color32 _activeColor = new Color32(223, 61, 63, 255);

	/// <summary>
	/// Assigning rebuilds the children at once through InitToggle, even when the value is
	/// unchanged. A value outside the four handled standards builds nothing.
	/// </summary>
	public FilterStandard Standard
	{
		get
		{
			return _standard;
		}
		set
		{
			_standard = value;
			InitToggle();
		}
	}

	public FilterToggle CurrentToggle
	{
		get
		{
			return _currentToggle;
		}
		set
		{
			_currentToggle = value;
		}
	}

	/// <summary>
	/// Setting updates the flag and the visuals but raises no event. Awake must have run first,
	/// because the visuals use the widgets found in InitView.
	/// </summary>
	public bool Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
			SwitchToggleStatus(_value);
		}
	}

	private void Awake()
	{
		InitView();
	}

	/// <summary>
	/// Expects children named Name, Icon, Icon_Select and Press_Bg under this transform, each with
	/// the component read here.
	/// </summary>
	private void InitView()
	{
		_name = GameUtility.FindChild(transform, "Name").GetComponent<UILabel>();
		_icon = GameUtility.FindChild(transform, "Icon").GetComponent<UISprite>();
		_icon_select = GameUtility.FindChild(transform, "Icon_Select").GetComponent<UISprite>();
		_press_bg = GameUtility.FindChild(transform, "Press_Bg").GetComponent<UISprite>();
	}

	private void InitToggle()
	{
		switch (_standard)
		{
		case FilterStandard.Room:
			InitRoomsToggles();
			break;
		case FilterStandard.Style:
			InitStyleToggles();
			break;
		case FilterStandard.Cached:
			InitCacheToggles();
			break;
		case FilterStandard.Sort:
			InitSortToggles();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Clicks with touch id -2 are ignored. Only an unselected header that has a listener reacts:
	/// it turns itself on before raising OnMouseClick. Clicking it again does nothing, so turning
	/// it off is left to whoever handles the event.
	/// </summary>
	private void OnClick()
	{
		if (UICamera.currentTouchID == -2)
		{
			return;
		}
		if (!_value && OnMouseClick != null)
		{
			SwitchToggleStatus(true);
			_value = true;
			OnMouseClick(this);
		}
	}

	/// <summary>
	/// When on, the plain icon is hidden, the selected icon and press background are shown, and the
	/// name takes the active colour. When off, it is the reverse, with a black name.
	/// </summary>
	public void SwitchToggleStatus(bool isToggle)
	{
		if (isToggle)
		{
			_icon.gameObject.SetActive(!isToggle);
			_icon_select.gameObject.SetActive(isToggle);
			_name.color = _activeColor;
			_press_bg.gameObject.SetActive(isToggle);
		}
		else
		{
			_icon.gameObject.SetActive(!isToggle);
			_icon_select.gameObject.SetActive(isToggle);
			_name.color = _inactiveColor;
			_press_bg.gameObject.SetActive(isToggle);
		}
	}

	private void InitRoomsToggles()
	{
		// The list arrives asynchronously, so the children appear only once ModelInfo calls back.
		// A failed request (Key false) leaves the table as it was.
		ModelInfo.GetRoomType(delegate(KeyValuePair<bool, RoomTypeResponseModel> roomsKV)
		{
			if (roomsKV.Key)
			{
				List<RoomTypeItemModel> rooms = roomsKV.Value.body;
				GameUtility.InstantiatePrefabList(rooms.Count, _category_Table, _filterPrefab, delegate(GameObject obj, int index)
				{
					FilterToggle toggle = obj.GetComponent<FilterToggle>();
					toggle.RoomType = rooms[index];
					toggle.Index = index;
					// Scenes are initialized once the last room is bound, before that toggle's own
					// selection is applied. With an empty list no index is the last one, so this
					// call is never reached.
					if (index == rooms.Count - 1)
					{
						ViewHome.Instance.InitializeScenes();
					}
					SetToggle(index, toggle);
				}, delegate
				{
					// The second callback asks the listener to reposition the table after the
					// items are created.
					if (OnTableRepositionNow != null)
					{
						OnTableRepositionNow();
					}
				});
			}
		}, false);
	}

	private void InitStyleToggles()
	{
		ModelInfo.GetStyleType(delegate(KeyValuePair<bool, StyleTypeResponseModel> stylesKV)
		{
			if (stylesKV.Key)
			{
				List<StyleTypeItemModel> styles = stylesKV.Value.body;
				GameUtility.InstantiatePrefabList(styles.Count, _category_Table, _filterPrefab, delegate(GameObject obj, int index)
				{
					FilterToggle toggle = obj.GetComponent<FilterToggle>();
					toggle.Style = styles[index];
					toggle.Index = index;
					SetToggle(index, toggle);
				}, delegate
				{
					if (OnTableRepositionNow != null)
					{
						OnTableRepositionNow();
					}
				});
			}
		}, false);
	}

	private void InitCacheToggles()
	{
		// Fixed options in display order: position 0 is All, 1 is Not_Download and 2 is Cached.
		// CurrentIndex and Download_Toggle_Current_Index refer to these positions.
		List<CachedTypeItemModel> cachesList = new List<CachedTypeItemModel>();
		cachesList.Add(new CachedTypeItemModel(CacheType.All, "inc_filter_all", "全部"));
		cachesList.Add(new CachedTypeItemModel(CacheType.Not_Download, "inc_fitler_unload", "未下载"));
		cachesList.Add(new CachedTypeItemModel(CacheType.Cached, "inc_filter_downloaded", "已下载"));
		GameUtility.InstantiatePrefabList(cachesList.Count, _category_Table, _filterPrefab, delegate(GameObject obj, int index)
		{
			FilterToggle toggle = obj.GetComponent<FilterToggle>();
			toggle.CacheType = cachesList[index];
			toggle.Index = index;
			SetToggle(index, toggle);
		}, delegate
		{
			if (OnTableRepositionNow != null)
			{
				OnTableRepositionNow();
			}
		});
	}

	private void InitSortToggles()
	{
		// Positions 0 to 2 map to Recent, Newest and Popularity, in the same order that
		// Sort_Toggle_Current_Index uses.
		List<SortTypeItemModel> sortTypeList = new List<SortTypeItemModel>();
		sortTypeList.Add(new SortTypeItemModel(SortType.Recent, "inc_fitler_recently", "最近"));
		sortTypeList.Add(new SortTypeItemModel(SortType.Newest, "inc_filter_newest", "最新"));
		sortTypeList.Add(new SortTypeItemModel(SortType.Popularity, "inc_filter_pop", "人气"));
		GameUtility.InstantiatePrefabList(sortTypeList.Count, _category_Table, _filterPrefab, delegate(GameObject obj, int index)
		{
			FilterToggle toggle = obj.GetComponent<FilterToggle>();
			toggle.SortType = sortTypeList[index];
			toggle.Index = index;
			SetToggle(index, toggle);
		}, delegate
		{
			if (OnTableRepositionNow != null)
			{
				OnTableRepositionNow();
			}
		});
	}

	/// <summary>
	/// Wires each child to OnFilterToggleClick and sets its Value, so every child ends explicitly
	/// on or off. The child at CurrentIndex also becomes the current toggle. Example: CurrentIndex
	/// 1 with three options gives off, on, off.
	/// </summary>
	private void SetToggle(int index, FilterToggle toggle)
	{
		toggle.OnMouseClick = OnFilterToggleClick;
		if (index == CurrentIndex)
		{
			_currentToggle = toggle;
			toggle.Value = true;
		}
		else
		{
			toggle.Value = false;
		}
	}

	/// <summary>
	/// Turning the old current toggle off before turning the new one on keeps a single child lit.
	/// The standard then decides which ViewHome field gets the chosen value.
	/// </summary>
	private void OnFilterToggleClick(FilterToggle eventObj)
	{
		if (UICamera.currentTouchID == -2)
		{
			return;
		}
		if (_currentToggle != null)
		{
			_currentToggle.Value = false;
		}
		eventObj.Value = true;
		_currentToggle = eventObj;
		switch (_standard)
		{
		case FilterStandard.Room:
			OnRoomToggleClick(eventObj);
			break;
		case FilterStandard.Style:
			OnStyleToggleClick(eventObj);
			break;
		case FilterStandard.Cached:
			OnCachedToggleClick(eventObj);
			break;
		case FilterStandard.Sort:
			OnSortToggleClick(eventObj);
			break;
		}
	}

	/// <summary>
	/// Every handler follows the same order: store the chosen value on ViewHome, rebuild the scenes
	/// with it, then record the index in ViewSceneFilter.
	/// </summary>
	private void OnRoomToggleClick(FilterToggle eventObj)
	{
		ViewHome.Instance.CurrentRoomTypeId = eventObj.RoomType.id;
		ViewHome.Instance.InitializeScenes();
		ViewSceneFilter.Instance.Space_Toggle_Current_Index = eventObj.Index;
	}

	private void OnStyleToggleClick(FilterToggle eventObj)
	{
		ViewHome.Instance.CurrentStyleId = eventObj.Style.id;
		ViewHome.Instance.InitializeScenes();
		ViewSceneFilter.Instance.Style_Toggle_Current_Index = eventObj.Index;
	}

	private void OnCachedToggleClick(FilterToggle eventObj)
	{
		ViewHome.Instance.CurrentCacheType = eventObj.CacheType.type;
		ViewHome.Instance.InitializeScenes();
		ViewSceneFilter.Instance.Download_Toggle_Current_Index = eventObj.Index;
	}

	private void OnSortToggleClick(FilterToggle eventObj)
	{
		ViewHome.Instance.CurrentSortType = eventObj.SortType.type;
		ViewHome.Instance.InitializeScenes();
		ViewSceneFilter.Instance.Sort_Toggle_Current_Index = eventObj.Index;
	}

	/// <summary>
	/// Fetches room types again and rebinds only the data onto the table items. It sets no Index,
	/// click handler or selection, and passes no reposition callback.
	/// </summary>
	public void OnRefreshRoom()
	{
		ModelInfo.GetRoomType(delegate(KeyValuePair<bool, RoomTypeResponseModel> roomsKV)
		{
			if (roomsKV.Key)
			{
				List<RoomTypeItemModel> rooms = roomsKV.Value.body;
				GameUtility.InstantiatePrefabList(rooms.Count, _category_Table, _filterPrefab, delegate(GameObject obj, int index)
				{
					FilterToggle toggle = obj.GetComponent<FilterToggle>();
					toggle.RoomType = rooms[index];
				}, null);
			}
		}, false);
	}

	public void OnRefreshStyle()
	{
		// Works like OnRefreshRoom, but for styles. On a failed request, a toast shows the reply's
		// message when a reply exists.
		ModelInfo.GetStyleType(delegate(KeyValuePair<bool, StyleTypeResponseModel> stylesKV)
		{
			if (stylesKV.Key)
			{
				List<StyleTypeItemModel> styles = stylesKV.Value.body;
				GameUtility.InstantiatePrefabList(styles.Count, _category_Table, _filterPrefab, delegate(GameObject obj, int index)
				{
					FilterToggle toggle = obj.GetComponent<FilterToggle>();
					toggle.Style = styles[index];
				}, null);
			}
			else if (null != stylesKV.Value)
			{
				// A request without an endpoint fails with no reply, so there is no message.
				PopupsManager.ShowToastShortTime(stylesKV.Value.respMessage);
			}
		}, false);
	}

	public delegate void onMouseClick(FilterParentToggle eventObj);

	public delegate void onTableRepositionNow();
}

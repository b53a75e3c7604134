/*
 * Popup that lists brick areas as toggles beside a set of colour buttons. Picking an area selects
 * the colour button that matches that area's brick colour, and clicking a colour ties it to the
 * selected area's model. On awake it finds its widgets, wires the click handlers, subscribes to
 * logout and requests the area list, whose callback builds the toggles. Show and hide animations
 * run three tweens together. Both close buttons reverse the tweens and close the view half a
 * second later. `_curSceneAreaItemToggle` and `_curColor` hold the single current area and colour;
 * each handler clears the previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.quavalia.vroom;
using ViewFrame;

public class ViewBrickFilter : BaseView
{
	/// <summary>
	/// Set to this view on awake.
	/// </summary>
	public static ViewBrickFilter Instance;

	private TweenAlpha _blackTween;
	private TweenAlpha _alphTween;
	private TweenPosition _posTween;
	private ViewWidget _blackBg;
	private ViewWidget _close;

	private Transform _brickGridTrans;
	private Transform _brickScrollViewTrans;
	private SpringPanel _springPanel;

	private FilterSceneAreaItemToggle _curSceneAreaItemToggle;
	private BrickColorToggle _curColor;

	/// <summary>
	/// Every `ViewWidget` under `Check_Container`; the handlers expect each one to also carry a
	/// `BrickColorToggle`.
	/// </summary>
	private ViewWidget[] CheckColors = null;

	protected override void SetWindowID()
	{
		ID = ViewID.ViewID_BrickFilter;
	}

	protected override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		Type = ViewType.Normal;
		InitWidgets();
		Instance = this;
		// Removed again in `OnDestroy`.
		ModelManager.onLogoutEvent += OnCloseWindow;
		InitWindow();
	}

	private void InitWindow()
	{
		// The list arrives through a callback, so the toggles are built whenever it is delivered,
		// not necessarily during awake.
		PavingAreaUtility.GetBrickAreaList(delegate (List<SceneAreaItemModel> sceneAreaList)
		{
			if (null != sceneAreaList && sceneAreaList.Count > 0)
			{
				// With a null or empty list no toggles are built, and _curSceneAreaItemToggle
				// stays null, so a colour click then applies to no area.
				InitBricks(sceneAreaList);
			}
		});
	}

	private void InitWidgets()
	{
		_blackTween = GameUtility.FindChild(transform, "BlackBg").GetComponent<TweenAlpha>();
		_alphTween = GameUtility.FindChild(transform, "BrickFilter").GetComponent<TweenAlpha>();
		_posTween = GameUtility.FindChild(transform, "BrickFilter").GetComponent<TweenPosition>();

		GameObject check_ContainerGo = GameUtility.FindChild(transform, "Check_Container");
		CheckColors = check_ContainerGo.GetComponentsInChildren<ViewFrame.ViewWidget>();
		if (null != CheckColors)
		{
			foreach (ViewWidget btn in CheckColors)
			{
				btn.OnMouseClick = OnCheckColorButtonClick;
			}
		}

		_blackBg = GetWidget("BlackBg");
		if (null != _blackBg)
		{
			_blackBg.OnMouseClick = OnBlackButtonClick;
		}
		_close = GetWidget("Close");
		if (null != _close)
		{
			_close.OnMouseClick = OnCloseButtonClick;
		}

		_brickGridTrans = GameUtility.FindChild(transform, "Brick_Grid").transform;
		_brickScrollViewTrans = GameUtility.FindChild(transform, "Brick_ScorllView").transform;
		// The `SpringPanel` is searched for from the scroll view upward through its parents.
		_springPanel = _brickScrollViewTrans.GetComponentInParent<SpringPanel>();
	}

	/// <summary>
	/// Forward plays the background fade, the panel fade and the panel slide together to show the
	/// popup; false reverses all three to hide it.
	/// </summary>
	public void SwitchTweeners(bool isForward)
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

	/// <summary>
	/// Loads the toggle prefab and creates one instance per area under the grid. For three areas,
	/// index 0 is selected and becomes current, while indexes 1 and 2 start off.
	/// </summary>
	private void InitBricks(List<SceneAreaItemModel> sceneAreaList)
	{
		var path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.ItemID_BrickToggle];
		GameObject original = Resources.Load<GameObject>(path);

		var count = sceneAreaList.Count;
		GameUtility.InstantiatePrefabList(count, _brickGridTrans, original, delegate (GameObject obj, int index)
		{
			var script = obj.GetComponent<FilterSceneAreaItemToggle>();
			if (index == 0)
			{
				_curSceneAreaItemToggle = script;
				script.Value = true;
			}
			else
			{
				script.Value = false;
			}

			script.SceneAreaItemModel = sceneAreaList[index];
			script.OnMouseClick = OnSceneAreaItemToggleClick;
		});

		// Asks `UIGrid` to lay out the new children on its next update; the spring panel then
		// scrolls the view to (0, -50, 0).
		_brickGridTrans.GetComponent<UIGrid>().repositionNow = true;
		_springPanel.target = new Vector3(0, -50, 0);
		_springPanel.enabled = true;
	}

	/// <summary>
	/// Clicking the already-current toggle skips the deselect, so it stays selected.
	/// </summary>
	private void OnSceneAreaItemToggleClick(FilterSceneAreaItemToggle eventObj)
	{
		if (null != _curSceneAreaItemToggle && _curSceneAreaItemToggle != eventObj)
		{
			_curSceneAreaItemToggle.Value = false;
		}
		_curSceneAreaItemToggle = eventObj;

		if (null != CheckColors)
		{
			foreach (ViewWidget btn in CheckColors)
			{
				BrickColorToggle cpColor = btn.gameObject.GetComponent<BrickColorToggle>();
				Color cur = cpColor.CurBrickColor;
				// Selects the colour button whose colour equals the area's current brick colour and
				// clears the others.
				if (cur == eventObj.GetSceneAreaBrickColor())
				{
					_curColor = cpColor;
					_curColor.Value = true;
					_curColor.SceneAreaItemModel = _curSceneAreaItemToggle.SceneAreaItemModel;
				}
				else
				{
					cpColor.Value = false;
				}
			}
		}
	}

	/// <summary>
	/// Same single-selection rule as the area toggles: the previous colour is cleared unless it is
	/// the one clicked.
	/// </summary>
	private void OnCheckColorButtonClick(ViewWidget eventObj)
	{
		var col = eventObj.GetComponent<BrickColorToggle>();
		if (null != _curColor && _curColor != col)
		{
			_curColor.Value = false;
		}

		_curColor = col;
		_curColor.Value = true;
		// Ties the chosen colour to the selected area, when there is one.
		if (null != _curSceneAreaItemToggle)
		{
			_curColor.SceneAreaItemModel = _curSceneAreaItemToggle.SceneAreaItemModel;
		}
	}

	private void OnBlackButtonClick(ViewFrame.ViewWidget eventObj)
	{
		SwitchTweeners(false);
		// The 0.5 s delay lets the reverse tweens play before the view closes. `Invoke` finds the
		// method by name, so renaming `OnCloseWindow` silently stops the close.
		Invoke("OnCloseWindow", 0.5f);
	}

	private void OnCloseButtonClick(ViewFrame.ViewWidget eventObj)
	{
		SwitchTweeners(false);
		Invoke("OnCloseWindow", 0.5f);
	}

	/// <summary>
	/// Also runs on logout through the event subscribed on awake.
	/// </summary>
	private void OnCloseWindow()
	{
		Singleton<ViewManager>.Instance.CloseView(ID);
	}

	private void OnDestroy()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}
}

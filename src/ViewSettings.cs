/*
 * Builds the settings window and links its controls to scene state. On Start it finds its child
 * widgets by name and wires the light and reflection sliders and the close and reset buttons. It
 * then fills itself from two lists that arrive through callbacks. The light slider reads and
 * writes ShaderUtility.GlobalLightIntensity directly, while the reflection slider follows
 * whichever reflection area toggle is current, so _currentReflectionAreaToggle ties the toggles,
 * the slider and AdjustReflect together. The pave-area list decides whether the hide-area section
 * is shown and how tall the whole panel becomes.
 */
using System;
using System.Collections.Generic;
using com.quavalia.vroom;
using ViewFrame;
using ViewFrame.Engine;
using UnityEngine;

public class ViewSettings : ViewFrame.BaseView
{
    private UISprite _background;
    private UIWidget _settingPanel;
    private UIWidget _topContainer;
    private UIWidget _lightContainer;
    private UIWidget _reflectionContainer;
    private UIWidget _resetContainer;
    private UIWidget _hideAreaContainer;
    private UISlider _lightSlider;
    private UISlider _reflectionSlider;
    private UIGrid _areaGrid;
    private UIGrid _reflectionAreaGrid;
    private HidePaveAreaToggle[] _paveAreaToggles;
    private ReflectionAreaToggle _currentReflectionAreaToggle;
    private ViewWidget _closeButton;
    private ViewWidget _resetButton;

    protected override void SetWindowID()
    {
        ID = ViewID.ViewID_Settings;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = ViewType.Normal;
        // Subscribed here and removed in OnDestroy, so a logout closes this view through the view
        // manager even if the close button is never pressed.
        ModelManager.onLogoutEvent += OnCloseWindow;
    }

    private void Start()
    {
        // Widgets must be found before InitSettingsState sets the light slider and builds toggles
        // into the two grids.
        InitSettingsWidgets();
        InitSettingsState();
    }

    private void InitSettingsWidgets()
    {
        _settingPanel = GameUtility.FindChild(transform, "SettingPanel").GetComponent<UIWidget>();
        _background = GameUtility.FindChild(transform, "Bg").GetComponent<UISprite>();
        _resetContainer = GameUtility.FindChild(transform, "ResetContainer").GetComponent<UIWidget>();
        _topContainer = GameUtility.FindChild(transform, "TopContainer").GetComponent<UIWidget>();
        _lightContainer = GameUtility.FindChild(transform, "LightContainer").GetComponent<UIWidget>();
        _reflectionContainer = GameUtility.FindChild(transform, "ReflectionContainer").GetComponent<UIWidget>();
        _reflectionAreaGrid = GameUtility.FindChild(_reflectionContainer.transform, "ReflectionAreaGrid").GetComponent<UIGrid>();
        _hideAreaContainer = GameUtility.FindChild(transform, "HideAreaContainer").GetComponent<UIWidget>();

        // The hide-area section starts hidden and is only shown by InitPaveAreaPage once a
        // non-empty list arrives.
        if (_hideAreaContainer != null)
        {
            _areaGrid = _hideAreaContainer.GetComponentInChildren<UIGrid>();
            _hideAreaContainer.gameObject.SetActive(false);    
        }

        _lightSlider = GameUtility.FindChild(_lightContainer.transform, "LightSlider").GetComponent<UISlider>();

        if (_lightSlider != null)
        {
            // Every change of the slider is written straight back to the global light intensity by
            // AdjustLight.
            EventDelegate.Add(_lightSlider.onChange, AdjustLight);
        }

        _reflectionSlider = GameUtility.FindChild(_reflectionContainer.transform, "ReflectionSlider").GetComponent<UISlider>();
        if (_reflectionSlider)
        {
            EventDelegate.Add(_reflectionSlider.onChange, AdjustReflect);
        }

        _closeButton = GetWidget("Close");
        if (_closeButton != null)
        {
            _closeButton.OnMouseClick = OnCloseButtonClick;
        }

        _resetButton = GetWidget("ResetButton");
        if (_resetButton != null)
        {
            _resetButton.OnMouseClick = OnResetButtonClick;
        }
    }

    private void InitSettingsState()
    {
        // Starts the slider at the current global intensity, so opening the window shows the value
        // already in use.
        _lightSlider.value = ShaderUtility.GlobalLightIntensity;

        // Both area lists arrive through callbacks; a null or empty result leaves its section as
        // InitSettingsWidgets set it up.
        PavingAreaUtility.GetAreaList(list =>
        {
            if (list != null && list.Count > 0)
            {
                InitPaveAreaPage(list);
            }
        });

        //加载天空盒反射区域列表
        SkyBoxAreaUtility.GetSkyBoxReflectAreaList(list =>
        {
            if (list != null && list.Count > 0)
            {
                InitSkyBoxReflectAreaList(list);
            }
        });
    }

    private void InitPaveAreaPage(List<KeyValuePair<string, PavingAreaType>> list)
    {
        var dataCount = list.Count;

        if (dataCount < 1)
        {
            if (_hideAreaContainer.gameObject.activeSelf)
            {
                _hideAreaContainer.gameObject.SetActive(false);
            }

            return;
        }

        if (!_hideAreaContainer.gameObject.activeSelf)
        {
            _hideAreaContainer.gameObject.SetActive(true);
        }

        // Sizing uses the grid's maxPerLine and cellHeight and happens after the container is made
        // active.
        SetBackground(dataCount);

        Instantiation(list, dataCount);

    }

    private void InitSkyBoxReflectAreaList(List<RoomSceneReflectionAreaItem> list)
    {
        var path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.ItemID_ReflectionAreaToggle];
        var reflectionAreaToggle = Resources.Load<GameObject>(path); 

        var dataCount = list.Count;
        // Each toggle is bound to its list item. The first becomes current through the same click
        // handler, which also loads its alpha into the reflection slider, and the others start
        // switched off.
        GameUtility.InstantiatePrefabList(dataCount, _reflectionAreaGrid.transform, reflectionAreaToggle, (obj, index) =>
        {
            var areaToggle = obj.GetComponent<ReflectionAreaToggle>();
            areaToggle.RoomSceneReflectionAreaItem = list[index];
            areaToggle.OnMouseClick = OnReflectionAreaToggleClick;

            if (index == 0)
            {
                OnReflectionAreaToggleClick(areaToggle);
            }
            else
            {
                areaToggle.Value = false;
            }
        });

        // Asks the grid to lay out the newly added children.
        _reflectionAreaGrid.repositionNow = true;
    }

    private void OnReflectionAreaToggleClick(ReflectionAreaToggle eventObj)
    {
        // Keeps a single toggle on: the previous one is switched off unless the same toggle was
        // clicked again.
        if (_currentReflectionAreaToggle != null && _currentReflectionAreaToggle != eventObj)
        {
            _currentReflectionAreaToggle.Value = false;
        }

        _currentReflectionAreaToggle = eventObj;
        _currentReflectionAreaToggle.Value = true;

        // The slider takes the stored alpha of the chosen area once the callback delivers it.
        SkyBoxAreaUtility.GetReflectionAreaColorAlpha(_currentReflectionAreaToggle.RoomSceneReflectionAreaItem.transform, alpha =>
        {
            _reflectionSlider.value = alpha;
        });

    }

    private void Instantiation(List<KeyValuePair<string, PavingAreaType>> list,int dataCount)
    {
        var path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.ItemID_HidePaveArea];
        var prefab = Resources.Load<GameObject>(path); 

        GameUtility.InstantiatePrefabList(dataCount, _areaGrid.transform, prefab, (obj, index) =>
        {
            var setting = obj.GetComponent<HidePaveAreaToggle>();
            setting.SetPaveArea(list[index].Key, list[index].Value);
        });

        _areaGrid.repositionNow = true;
    }


    private void SetBackground(int dataCount)
    {
        // Ceiling division on the number of rows. With 7 areas and maxPerLine 3, rows = (7 + 3 -
        // 1) / 3 = 3, so the container becomes 3 * cellHeight + 100, and the background and panel
        // take the sum of all five section heights.
        int rows = (dataCount + _areaGrid.maxPerLine - 1) / _areaGrid.maxPerLine;
        _hideAreaContainer.height = (int)(rows*_areaGrid.cellHeight + 100);
        _background.height = _topContainer.height + _lightContainer.height + _hideAreaContainer.height + _reflectionContainer.height + _resetContainer.height;
        _settingPanel.height = _background.height;
    }

    private void AdjustLight()
    {
        ShaderUtility.GlobalLightIntensity =  _lightSlider.value;
    }

    private void AdjustReflect()
    {
        // No reflection area is chosen before the area list has been loaded, or when it is empty.
        if (_currentReflectionAreaToggle == null)
        {
            return;
        }
        // Writes the slider value as the alpha of the current area's transform.
        SkyBoxAreaUtility.ChangeReflectionAreaColorAlpha(_currentReflectionAreaToggle.RoomSceneReflectionAreaItem.transform, _reflectionSlider.value);
    }

    private void OnCloseButtonClick(ViewWidget eventObj)
    {
        ViewMain.Instance.CloseSettingsWindow();
    }

    private void OnResetButtonClick(ViewWidget eventObj)
    {
        // Closes the window through ViewMain first, then resets the current room scene.
        OnCloseButtonClick(_closeButton);
        AppConfig.CurrentRoomSceneInstance.Reset();
    }

    private void OnCloseWindow()
    {
        // The logout path closes the view by its ID through the view manager rather than through
        // ViewMain.
        Singleton<ViewManager>.Instance.CloseView(this.ID, null);
    }

    private void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}

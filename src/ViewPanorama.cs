/*
 * Runs the panorama screen: a back button, three share actions, a product-list panel, a QR save
 * panel, a VR button and a collapsible toolbox. Start reads the current panorama from Global,
 * wires each button it finds, and sizes the button backdrop to the number of active buttons in the
 * grid. Back closes this view, reopens LastViewID, closes the panorama and clears the global, so
 * the screen depends on that global being set before it starts. The logout subscription made in
 * Start is removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quavalia.vroom;
using ViewFrame;

public class ViewPanorama : BaseView
{

    /// <summary>
    /// Assigned in InitWindowOnAwake, so it points at the most recently awakened panorama view.
    /// </summary>
    public static ViewPanorama Instance;

    PanoramaItemModel _panorama;

    ViewWidget _backButton;

    TweenPosition _toolPosTween;
    TweenAlpha _toolAlphTween;

    UISprite _bgBorderSprite;
    UISprite _bgSprite;
    UIGrid _buttonsGrid;
    ViewWidget _listButton;
    ViewWidget _weChatSessionButton;
    ViewWidget _weChatTimelineButton;
    ViewWidget _qqButton;
    ViewWidget _qrButton;
    ViewWidget _vrButton;

    ViewWidget _moreTogggle;
    UISprite _moreSprite;

    GameObject _list;
    GameObject _save;

    /// <summary>
    /// Starts false, so the first More click plays the toolbox tweens forward and shows the close
    /// icon.
    /// </summary>
    bool _isShowTool;

    // 返回此界面会返回的界面
    public ViewID LastViewID;
    protected override void SetWindowID ()
    {
        ID = ViewID.ViewID_Panorama;
    }

    protected override void InitWindowOnAwake ()
    {
        base.InitWindowOnAwake ();
        Instance = this;
        this.Type = ViewType.Normal;
    }

    void Start ()
    {
        ModelManager.onLogoutEvent += OnCloseWindow;
        // Read once in Start; the back button later sets the global to null, so a reopened view
        // needs it assigned again first.
        _panorama = Global.sCurrentPanorama;
        InitWidgets ();
    }

    void InitWidgets ()
    {
        _backButton = GetWidget ("Back_Button");
        if (_backButton != null) {
            _backButton.OnMouseClick = OnBackButtonClick;
        }
        // Position and alpha tweens live on the same container and are always played in the same
        // direction together.
        _toolPosTween = GameUtility.FindChild (transform, "Toolbox_Container").GetComponent<TweenPosition> ();
        _toolAlphTween = GameUtility.FindChild (transform, "Toolbox_Container").GetComponent<TweenAlpha> ();
        _bgBorderSprite = GameUtility.FindChild (transform, "UpBorder_Sprite").GetComponent<UISprite> ();
        _bgSprite = GameUtility.FindChild (transform, "UpBg_Sprite").GetComponent<UISprite> ();
        _buttonsGrid = GameUtility.FindChild (transform, "Buttons_Grid").GetComponent<UIGrid> ();
        _listButton = GetWidget ("List_Button");
        if (_listButton != null) {
            _listButton.OnMouseClick = OnListButtonClick;
        }
        _weChatSessionButton = GetWidget ("WeChatSession_Button");
        if (_weChatSessionButton != null) {
            _weChatSessionButton.OnMouseClick = OnWeChatSessionButtonClick;
        }
        _weChatTimelineButton = GetWidget ("WeChatTimeline_Button");
        if (_weChatTimelineButton != null) {
            _weChatTimelineButton.OnMouseClick = OnWeChatTimelineButtonClick;
        }
        _qqButton = GetWidget ("QQ_Button");
        if (_qqButton != null) {
            _qqButton.OnMouseClick = OnQQButtonClick;
        }
        _qrButton = GetWidget ("QR_Button");
        if (_qrButton != null) {
            _qrButton.OnMouseClick = OnQRButtonClick;
        }
        _vrButton = GetWidget ("VR_Button");
        if (_vrButton != null) {
            _vrButton.OnMouseClick = OnVRButtonClick;
        }
        // Runs after the list button is wired because it may deactivate that button and shrink the
        // backdrop.
        HideUselessButtons ();
        _moreTogggle = GetWidget ("More_Toggle");
        if (_moreTogggle != null) {
            _moreTogggle.OnMouseClick = OnMoreToggleClick;
        }
        _moreSprite = _moreTogggle.GetComponent<UISprite> ();
        _list = GameUtility.FindChild (transform, "List");
        _save = GameUtility.FindChild (transform, "SaveQR");
    }

    void HideUselessButtons ()
    {
        // The product list can arrive later, so the list button may disappear after the backdrop
        // height has already been set below; its cell is then taken off the backdrop.
        _panorama.GetProductList (delegate (List<GoodsCommonItemModel> products) {
            if (products == null || products.Count < 1) {
                _listButton.gameObject.SetActive (false);
                _bgBorderSprite.height -= (int)_buttonsGrid.cellHeight;
                _bgSprite.height = _bgBorderSprite.height;
                _buttonsGrid.repositionNow = true;
            }
        });

        // If the product callback has already run, the list button is inactive and is not counted
        // here, so the height set below overwrites its earlier subtraction with the right value.
        List<GameObject> buttons = new List<GameObject> ();
        for (int i = 0; i < _buttonsGrid.transform.childCount; i++) {
            GameObject button = _buttonsGrid.transform.GetChild (i).gameObject;
            if (button.activeSelf) {
                buttons.Add (button);
            }
        }
        // Example: five active buttons with a cellHeight of 80 give a backdrop of 400; if the list
        // button is removed later, it drops to 320.
        _bgBorderSprite.height = (int)_buttonsGrid.cellHeight * buttons.Count;
        _bgSprite.height = _bgBorderSprite.height;
        _buttonsGrid.repositionNow = true;
    }

    void OnBackButtonClick (ViewWidget eventObj)
    {
        // This view is closed and the previous one created before the panorama model is released.
        ViewManager.Instance.CloseView (ID, null);
        ViewManager.Instance.CreateView (LastViewID);
        _panorama.Close (null);
        Global.sCurrentPanorama = null;
    }

    void OnListButtonClick (ViewWidget eventObj)
    {
        _list.SetActive (true);
    }

    void OnWeChatSessionButtonClick (ViewWidget eventObj)
    {
        _panorama.ShareToWeChat ();
    }

    void OnWeChatTimelineButtonClick (ViewWidget eventObj)
    {
        _panorama.ShareToWeChatMoment ();
    }

    void OnQQButtonClick (ViewWidget eventObj)
    {
        _panorama.ShareToQQ ();
    }

    void OnQRButtonClick (ViewWidget eventObj)
    {
        _save.SetActive (true);
    }

    void OnVRButtonClick (ViewWidget eventObj)
    {
        // Only hides this view, with an empty completion callback; unlike Back, it leaves
        // _panorama and the global panorama set.
        ViewManager.Instance.HideView (ID, delegate {
        });
    }

    void OnMoreToggleClick (ViewWidget eventObj)
    {
        // Flips between open and closed, swapping the icon between Icon_X (open) and Icon_More
        // (closed) to match.
        if (_isShowTool) {
            _toolPosTween.PlayReverse ();
            _toolAlphTween.PlayReverse ();
            _moreSprite.spriteName = "Icon_More";
            _isShowTool = false;
        }
        else {
            _toolPosTween.PlayForward ();
            _toolAlphTween.PlayForward ();
            _moreSprite.spriteName = "Icon_X";
            _isShowTool = true;
        }
    }

    void OnCloseWindow ()
    {
        // Fired by the logout event, so logging out removes this screen wherever the user is.
        ViewManager.Instance.CloseView (ID, null);
    }

    void OnDestroy ()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}

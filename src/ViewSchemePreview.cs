/*
 * Previews the current design and shares a cropped screenshot of it. Start shows the stored
 * thumbnail at once, then replaces it with a fresh capture taken without UI, closing the view if
 * that fails. Each share button records a target and schedules Share after 0.3 s. CatchPicture
 * hides the top bar, captures the screen region between two marker transforms and hands the image
 * to ShareManager; the view closes one second after a share is handed off.
 */
using UnityEngine;
using ViewFrame;
using ViewFrame.Command;
using com.quavalia.vroom;
using System;

public class ViewSchemePreview : BaseView
{
	#region Var
	public static ViewSchemePreview Instance;
	private GameObject _top;
	private UIScrollView _scrollView;
	private ViewWidget _backButton;
	private ViewWidget _shareButton;
	private UITexture _schemeTexture;
	private UISprite _background;
	private UISprite _grayground;
	private GameObject _schemeParent;
	private int _basicWriteHeight;
	private int _basicGrayHeight;
	private Transform _leftTop;
	private Transform _rightBottom;
	private ShareType _shareTo;
	private int _spacing = 20;
	[SerializeField] private bool IsHD;
    private ViewWidget _weChatMomentButton;
    private ViewWidget _weChatButton;
    private ViewWidget _QQButton;
	private ViewWidget _AlbumButton;
	#endregion

	#region MonoBehaviour
	protected override void SetWindowID()
	{
		ID = ViewID.ViewID_SchemePreview;
	}

	protected override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		Type = ViewType.Normal;
		Instance = this;
	}
	#endregion

	#region Interface
	void Start()
	{
		InitWidgets();
		// The thumbnail fills the texture while the asynchronous capture runs, so the preview
		// isn't blank in the meantime.
		_schemeTexture.mainTexture = Global.Thumbnail;
		ScreenshotUtility.CaptureScreenWithoutUI((Texture2D tex) =>{
			if (tex == null) {
				PopupsManager.ShowToastShortTime("获取图片失败");
				OnCloseWindow();
				return;
			}
			_schemeTexture.mainTexture = tex;
		} , false);
	}

	private void InitWidgets()
	{
		_top = GameUtility.FindChild(transform, "Top_Panel");
		_backButton = GetWidget("Back_Button");
		if (_backButton != null) _backButton.OnMouseClick = OnBackButtonClick;

        _weChatButton = GetWidget("WeChat_Button");
        if (_weChatButton != null) _weChatButton.OnMouseClick = OnWeChatButtonClick;
        _weChatMomentButton = GetWidget("WeChatMoment_Button");
        if (_weChatMomentButton != null) _weChatMomentButton.OnMouseClick = OnWeChatMomentButtonClick;
        _QQButton = GetWidget("QQ_Button");
        if (_QQButton != null) _QQButton.OnMouseClick = OnQQButtonClick;
		_AlbumButton = GetWidget ("Album_Button");
		if (_AlbumButton != null)_AlbumButton.OnMouseClick = OnAlbumButtonClick;
        _schemeTexture = GameUtility.FindChild(transform, "Scheme_Texture").GetComponent<UITexture>();
        // LeftTop and RightBottom are children of the scheme texture; their positions mark the
        // corners of the region that CatchPicture captures.
        _leftTop = GameUtility.FindChild(_schemeTexture.transform, "LeftTop").transform;
        _rightBottom = GameUtility.FindChild(_schemeTexture.transform, "RightBottom").transform;
		_background = GameUtility.FindChild(transform, "Background").GetComponent<UISprite>();
		_basicWriteHeight = _background.height;
		_grayground = GameUtility.FindChild(transform, "Grayground").GetComponent<UISprite>();
		_basicGrayHeight = _grayground.height;
		_schemeParent = GameUtility.FindChild(transform, "SchemeParent");
	}

	private void OnBackButtonClick(ViewWidget eventObj)
	{
        Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_SchemePreview);
		ViewMain.Instance.CancelSave();
	}
	
	private void OnAlbumButtonClick(ViewWidget eventObj)
	{
		_shareTo = ShareType.ToAlbum;
		// Sharing waits 0.3 s, presumably so the tap feedback clears before the screen is
		// captured. Share takes its target from _shareTo, so a second tap inside that window
		// changes the target, and the share runs once.
		Invoke("Share", 0.3f);
	}
	private void OnShareButtonClick(ViewWidget eventObj)
	{
		Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_Share);
	}

	private void OnWeChatButtonClick(ViewWidget eventObj)
	{
		_shareTo = ShareType.ToWeChatFriend;
		// Invoke finds Share by its name string, so renaming Share breaks every share button
		// without a compile error.
		Invoke("Share", 0.3f);
	}

	private void OnWeChatMomentButtonClick(ViewWidget eventObj)
	{
		_shareTo = ShareType.ToWeChatMoment;
		Invoke("Share", 0.3f);
	}

	private void OnQQButtonClick(ViewWidget eventObj)
	{
		_shareTo = ShareType.ToQQ;
		Invoke("Share", 0.3f);
	}
	#endregion


	#region Interface
	private void Share()
	{
		// Two taps inside the 0.3 s both call Share; the top bar, hidden by the first until it
		// fails, keeps the second from sharing again.
		if (!_top.activeSelf) return;
		// Called through the static Instance with detail off and HD on. Once a share is handed
		// off, the view closes one second later.
		Instance.CatchPicture(_shareTo, false, true, () => {
			CoroutineManager.WaitExcute(1f, OnCloseWindow);
		});
	}

	public void CatchPicture(ShareType type, bool isDetail, bool isHD, Action callback)
	{
		// Hiding the top bar first keeps its buttons out of the capture; it is shown again only
		// when the capture fails.
		_top.SetActive(false);
		// The corner markers are converted into UIRoot local space and passed as the start and end
		// of the captured region.
		Vector3 start = Global.UIRoot.InverseTransformPoint(_leftTop.position);
		Vector3 end = Global.UIRoot.InverseTransformPoint(_rightBottom.position);
		ScreenshotUtility.CaptureScreenWithUICamera(start, end, (string str, Texture2D tex) =>
            {
                // On failure the top bar returns with a toast and the callback doesn't run, so the
                // view stays open for another try.
                if (tex == null) {
                    _top.SetActive(true);
                    PopupsManager.ShowToastShortTime("保存图片失败，请重新分享!");
                    return;
                }
                // The album share receives the texture itself, while the WeChat and QQ calls
                // receive str from the capture as a local image.
                switch (type)
                {
                    case ShareType.ToAlbum:
                        Singleton<ShareManager>.Instance.ShareImageToAlbum(tex, null, true);
                        break;
                    case ShareType.ToWeChatFriend:
                        Singleton<ShareManager>.Instance.ShareLocalImageToWeChatFriend(str);
                        break;
                    case ShareType.ToWeChatMoment:
                        Singleton<ShareManager>.Instance.ShareLocalImageToWeChatMoment(str);
                        break;
                    case ShareType.ToQQ:
                        Singleton<ShareManager>.Instance.ShareLocalImageToQQ(str);
                        break;
                }
                // Runs after the switch for any type, including one without a case, so the view
                // still closes even though nothing was shared.
                if (callback != null) callback();
            }, isHD);
	}

	private void OnCloseWindow()
	{
		// Closes this view and cancels the save, the same as Back. It is used when the initial
		// capture fails and after a share.
		Singleton<ViewManager>.Instance.CloseView(ID);
		ViewMain.Instance.CancelSave();
	}

	void OnDestroy()
	{
	}
	#endregion
}

/*
 * Runs the save dialog over the room view. Its select panel offers either a 720 panorama or a
 * picture-and-text preview. The panorama path moves from a naming panel to a progress panel and
 * then to a share panel. Start wires the buttons and fills the name field once the scene's style
 * arrives asynchronously. ModelManager decides whether a panorama may be created and then
 * generates it through three callbacks: captured image, progress and finished panorama. Only a
 * successful result stores the panorama that the share buttons use.
 */
using UnityEngine;
using ViewFrame;
using ViewFrame.Command;
using com.quavalia.vroom;
using System;

public class ViewSave : BaseView {

    #region Var
    [SerializeField] private GameObject _saveContainer;
    [SerializeField] private GameObject _selectContainer;
    [SerializeField] private GameObject _createPanoramaContainer;
    [SerializeField] private GameObject _creatingContainer;
    [SerializeField] private GameObject _shareContainer;

    private ViewWidget _blackBg;
    private UITexture _captureTexture;
    // select container
    private ViewWidget _closeButton;
    private ViewWidget _720Button;
    private ViewWidget _pictextButton;
    // create panorama container
    private UIInput _nameInput;
    private ViewWidget _cancelButton;
    // creating panorama container
    private ViewWidget _creatingPanoramaCloseButton;
    private ViewWidget _sureButton;
    private ViewWidget _reminderCancelButton;
    private ViewWidget _reminderSureButton;
    private UISlider _progressSlider;
    // share container
    private UILabel _shareTitleLabel;
    private ViewWidget _shareCloseButton;
    private ViewWidget _checkButton;
    private UIGrid _buttonsGrid;
    private ViewWidget _weChatButton;
    private ViewWidget _weChatMomentButton;
    private ViewWidget _QQButton;
    private ViewWidget _albumButton;
    private ViewWidget _browserButton;

    private PanoramaItemModel _panorama;
    private string _style;
    private string _name;
    private string _scene_id;
    #endregion 

    #region MonoBehaviour
    protected override void SetWindowID()
    {
        ID = ViewID.ViewID_Save;
    }

    protected override void InitWindowOnAwake()
    {
        // Set UI type
        Type = ViewType.Normal;
        // Logout closes this view. The handler is removed again in OnDestroy, so a later logout
        // doesn't reach a destroyed view.
        ModelManager.onLogoutEvent += OnCloseWindow;
    }

    void Start()
    {
        InitWidgets();
        // The scene name and id are read at once, but the style comes back through a callback, so
        // the name field is filled only when it arrives. For example, style "Modern" and name
        // "Room1" give "ModernRoom1".
        _name = AppConfig.CurrentRoomSceneInstance.GetSceneName();
        _scene_id = AppConfig.CurrentRoomSceneInstance.GetSceneId(); 
        AppConfig.CurrentRoomSceneInstance.GetStyleType((string style) => { 
			_style = style;
            _nameInput.value = _style + _name; 
		});
    }
    #endregion

    #region Interface
    private void InitCreateContainer()
    {
        _nameInput = GameUtility.FindChild(_createPanoramaContainer.transform, "Name_Input").GetComponent<UIInput>();
        _cancelButton = GetWidget("Cancel_Button");
        if (_cancelButton != null) _cancelButton.OnMouseClick = OnCancelButtonClick;
        _sureButton = GetWidget("Sure_Button");
        if (_sureButton != null) _sureButton.OnMouseClick = OnSureButtonClick;
    }

    private void InitCreatingPanoramaContainer()
    {
        _progressSlider = GameUtility.FindChild(_creatingContainer.transform, "PanoramaProgress").GetComponent<UISlider>();
        _creatingPanoramaCloseButton = GetWidget("CreatingPanoramaCloseButton");
        if (_creatingPanoramaCloseButton != null) _creatingPanoramaCloseButton.OnMouseClick = OnCancelButtonClick;
    }

    private void InitShareContainer()
    {
        _shareCloseButton = GetWidget("ShareClose_Button");
        if (_shareCloseButton != null) _shareCloseButton.OnMouseClick = OnShareCloseButtonClick;
        _buttonsGrid = GameUtility.FindChild(_shareContainer.transform, "Buttons_Grid").GetComponent<UIGrid>();
        _weChatButton = GetWidget("WeChat_Button");
        if (_weChatButton != null) _weChatButton.OnMouseClick = OnWeChatButtonClick;
        _weChatMomentButton = GetWidget("WeChatMoment_Button");
        if (_weChatMomentButton != null) _weChatMomentButton.OnMouseClick = OnWeChatMomentButtonClick;
        _QQButton = GetWidget("QQ_Button");
        if (_QQButton != null) _QQButton.OnMouseClick = OnQQButtonClick;
        // Sets fixed 200-unit cells; repositionNow makes the grid lay the buttons out again at
        // that width.
        _buttonsGrid.cellWidth = 200;
        _buttonsGrid.repositionNow = true;
    }
    #endregion

    #region Interface
    private void InitWidgets()
    {
        // get background texture
        _captureTexture = GameUtility.FindChild(transform, "Capture_Texture").GetComponent<UITexture>();
        // select container
        _blackBg = GetWidget("BlackBg");
        if (_blackBg != null) _blackBg.OnMouseClick = OnBackgroundButtonClick;
        _closeButton = GetWidget("Close_Button");
        if (_closeButton != null) _closeButton.OnMouseClick = OnCloseButtonClick;
        _720Button = GetWidget("720_Button");
        if (_720Button != null) _720Button.OnMouseClick = On720ButtonClick;
        _pictextButton = GetWidget("PicText_Button");
        if (_pictextButton != null) _pictextButton.OnMouseClick = OnTeletextButtonClick;
        InitCreateContainer();
        InitCreatingPanoramaContainer();
        InitShareContainer();
    }

    private void OnCloseButtonClick(ViewWidget eventObj)
    {
        Singleton<ViewManager>.Instance.CloseView(ID);
        ViewMain.Instance.CancelSave();
    }

    private void OnBackgroundButtonClick(ViewWidget eventObj)
    {
        Singleton<ViewManager>.Instance.CloseView(ID);
        ViewMain.Instance.CancelSave();
    }

    private void On720ButtonClick(ViewWidget eventObj)
    {
        // The permission check is asynchronous. When allowed, the select panel gives way to the
        // naming panel. When refused, a confirm popup appears: confirming takes the same
        // transition through SureAction, and cancelling returns to the select panel.
        ModelManager.IsAllowCreatePanorama(_scene_id, (allow) => {
            if (allow)
            {
                _selectContainer.SetActive(false);
                _createPanoramaContainer.SetActive(true);
                // Clearing the background handler stops a tap outside from closing the dialog
                // while naming or generating. OnCancelButtonClick puts it back.
                _blackBg.OnMouseClick = null;
            }
            else { 
                PopupsManager.ShowConfirm("当前设备已经创建过全景，需要重新生成全景。", "是", "取消", () => {
                    SureAction();
                }, ()=> {
                    CancelAction();
                });
            }
        });
    }

    private void CancelAction() {
        OnCancelButtonClick(null); 
    }

    private void SureAction() {
        // OnCheckButtonClick ignores its argument and makes the same switch to the naming panel as
        // an allowed check.
        OnCheckButtonClick(_checkButton);
    }

    private void OnTeletextButtonClick(ViewWidget eventObj)
    {
        // Opens the preview before closing this view; unlike the close buttons, this path does not
        // call CancelSave.
        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_SchemePreview);
        Singleton<ViewManager>.Instance.CloseView(ID);
    }

	/// <summary>
	/// Shared reset for the cancel button, the creating panel's close button and a failed capture.
	/// It hides both panorama panels, shows the select panel and restores the background close
	/// handler.
	/// </summary>
	private void OnCancelButtonClick(ViewWidget eventObj)
	{
		_createPanoramaContainer.SetActive(false);
		_creatingContainer.SetActive(false);
		_selectContainer.SetActive(true);
		_blackBg.OnMouseClick = OnBackgroundButtonClick;
	}

	private void OnSureButtonClick(ViewWidget eventObj)
	{
		// An empty name stops here with a toast and leaves the naming panel open.
		if (string.IsNullOrEmpty(_nameInput.value))
		{
			PopupsManager.ShowToastShortTime("全景名称为空!");
			return;
		}
		_createPanoramaContainer.SetActive(false);
		_creatingContainer.SetActive(true);
		CreatePanorama();
	}
	#endregion

	#region Interface
	private void CreatePanorama()
	{
		string name = _nameInput.value;
		// The name is read once here, so edits made after this point don't reach the panorama
		// being generated.
		ModelManager.OnGeneratePanorama(name, (Texture2D capture) => {
			// A null capture logs an error and drops back to the select panel; otherwise the
			// captured image becomes the dialog's background texture.
			if (capture == null)
			{
				DebugLog.LogError(" Failed to get picture");
				OnCancelButtonClick(null);
			}
			else _captureTexture.mainTexture = capture;
		}, (float progress) => {
			_progressSlider.value = progress;
			// The capture preview is destroyed only when progress equals exactly 1.
			if (progress == 1 && _captureTexture != null) GameUtility.SaveDestory(_captureTexture.gameObject);
		}, (panorama) => {
			// Success hides the save panel, shows the share panel and stores the panorama. A null
			// result closes the view, cancels the save and shows a failure toast.
			if (panorama != null)
			{
				_saveContainer.SetActive(false);
				_shareContainer.SetActive(true);
				_panorama = panorama;
			}
			else
			{
			    Singleton<ViewManager>.Instance.CloseView(ID);
			    ViewMain.Instance.CancelSave();
				PopupsManager.ShowToastShortTime("创建失败");
			}
		});
	}

	private void OnShareCloseButtonClick(ViewWidget eventObj)
	{
        Singleton<ViewManager>.Instance.CloseView(ID);
        ViewMain.Instance.CancelSave();
	}

	private void OnCheckButtonClick(ViewWidget eventObj)
	{
		_selectContainer.SetActive(false);
		_createPanoramaContainer.SetActive(true);
		_blackBg.OnMouseClick = null;
	}
	#endregion

	#region Interface
	private void OnWeChatButtonClick(ViewWidget eventObj)
	{
		// _panorama is assigned only in CreatePanorama's success branch, the same branch that
		// shows the share panel.
		_panorama.ShareToWeChat();
	}

	private void OnWeChatMomentButtonClick(ViewWidget eventObj)
	{
		_panorama.ShareToWeChatMoment();
	}

	private void OnQQButtonClick(ViewWidget eventObj)
	{
		_panorama.ShareToQQ();
	}

	private void OnCloseWindow()
	{
		Singleton<ViewManager>.Instance.CloseView(ID);
	}

	void OnDestroy()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}
	#endregion
}

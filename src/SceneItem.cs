/*
 * Shows one room scene as a selectable tile and runs its download-or-open flow. InitRoomScene
 * stores the model and either fills the tile from it or blanks it to the placeholder thumbnail.
 * Filling sets the labels, picks one of four cached states that switch the download, update and
 * open buttons and the progress sprite, and reselects the tile if it holds ViewHome's current
 * room. A tap selects the tile through ViewHome.CurSceneItem and makes its room current. It then
 * starts a download, or waits 1.5 seconds, opens the room and swaps the home view for the main
 * view. Update drains the progress sprite and marks the tile cached when progress reaches about 1.
 */
using UnityEngine;
using com.quavalia.vroom;

public class SceneItem : MonoBehaviour
{

    private RoomSceneItemModel _roomScene; 
	private bool _value;
	
    
	[SerializeField]
	private UITexture _sceneTexture;

    [SerializeField]
	private UILabel _roomNameLabel;
	
    [SerializeField]
	private UILabel roomSpaceLabel;

    [SerializeField]
    private UILabel _roomUseLabel;

    [SerializeField]
	private GameObject _update;

	[SerializeField]
	private GameObject _open;
	
	[SerializeField]
	private GameObject _download;
	
	[SerializeField]
	private UISprite _percentSprite;
	
	[SerializeField]
	private UISprite _border;
	
	private float progress = 0f;
	private bool _isLoading = false;
	
	public bool Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            // Only the border changes; unlike a tap, this leaves ViewHome's current item
            // untouched.
            SwitchSelectBoder(_value);
        }
    }
	
	void Awake()
	{
		UIEventListener.Get(this.gameObject).onClick = OnRoomSceneButtonClick;
	}
    /// <summary>
    /// With loadThumb false the tile shows the placeholder and empty labels until SetItems is
    /// called.
    /// </summary>
    public void InitRoomScene(RoomSceneItemModel room, bool loadThumb = false)
    {
        _roomScene = room;
		if (loadThumb)
			SetItems();
		else
			ResetItems();
    }
	
	private void ResetItems()
	{
		_sceneTexture.mainTexture = Global.Thumbnail;
		roomSpaceLabel.text = string.Empty;
		_roomNameLabel.text = string.Empty;
        _roomUseLabel.text = string.Empty;
	}
	
	public void SetItems()
	{
		SetRoomScene();
	}
	
	private void SetRoomScene()
	{
        // A tile initialised with a null room keeps whatever it already showed.
        if (_roomScene == null)
        {
            return;
        }
		
		_roomScene.GetThumbnail(tex => {
			if (tex != null)
			{
				_sceneTexture.mainTexture = tex;
			}
			else
			{
				_sceneTexture.mainTexture = Global.Thumbnail;
				// When no thumbnail comes back, the display name is only logged.
				_roomScene.GetDisplayName(st => {
					DebugLog.Log(st);
				});
			}
		});

        _roomScene.GetDisplayName(str =>
        {
            _roomNameLabel.text = str;
        });

		roomSpaceLabel.text = _roomScene.GetSceneName();        
        _roomUseLabel.text = "使用" + _roomScene.use_num + "次";
		
		// set status to item
		if(!_roomScene.IsDownloaded())
		{
			if(_roomScene.IsDownloading())
			{
				SetItemStatus(CachedStatus.Downloading);
			}
			else
			{
				SetItemStatus(CachedStatus.Uncached);
			}
			
		}
		else
		{
			SetItemStatus(CachedStatus.Cached);
		}

        //Check if has Selected One RoomScene Not for valuse changed tigger!! 
        if(ViewHome.Instance.CurrentRoomScene == _roomScene && !ViewHome.Instance.CurSceneItem.Value)
        {
            // This item now shows the current room, so a tap on another item deselects it.
            ViewHome.Instance.CurSceneItem = this;
            _value = true;
            SwitchSelectBoder(true);
        }
	}
	
	
	/// <summary>
	/// Cached and Update leave _isLoading as it is; Update clears the flag itself before switching
	/// to Cached.
	/// </summary>
	private void SetItemStatus(CachedStatus status)
	{
		switch(status)
		{
			case CachedStatus.Uncached:
			_isLoading = false; 
			_download.SetActive(true);
			_update.SetActive(false);
			_open.SetActive(false);
			_percentSprite.gameObject.SetActive(false);
			break;
            
			case CachedStatus.Downloading:
			_isLoading = true;
			_download.SetActive(true);
			_update.SetActive(false);
			_open.SetActive(false);
			_percentSprite.gameObject.SetActive(true);
			progress = _roomScene.GetDownloadProgress();
			break;
			
			case CachedStatus.Cached:
			_open.SetActive(true);
			_download.SetActive(false);
			_update.SetActive(false);
			_percentSprite.gameObject.SetActive(false);
			break;
			
			case CachedStatus.Update:
			_open.SetActive(false);
			_download.SetActive(false);
			_update.SetActive(true);
			_percentSprite.gameObject.SetActive(false);
			break;
			
		}
	}
    private void OnSceneButtonClick(GameObject eventObj)
    {
        if (UICamera.currentTouchID == -2)
            return;
        // Taps are ignored while the progress sprite shows, so a downloading tile cannot be
        // selected.
        if (_percentSprite.gameObject.activeSelf)
            return;
        // The previous tile is deselected through its Value setter, which hides its border.
        if (ViewHome.Instance.CurSceneItem != null && ViewHome.Instance.CurSceneItem != this)
        {
            ViewHome.Instance.CurSceneItem.Value = false; 
        }
        ViewHome.Instance.CurSceneItem = this;
        _value = true;
        SwitchSelectBoder(true);
    }
	private void OnRoomSceneButtonClick(GameObject eventObj)
	{
        // A tap while the progress sprite shows is ignored here too, so the current room stays.
        if (_percentSprite.gameObject.activeSelf)
            return;
        OnSceneButtonClick(eventObj);
        ViewHome.Instance.CurrentRoomScene = _roomScene;
        if (!_roomScene.IsDownloaded())
		{

            // A second tap during a download does nothing because _isLoading is already true.
            if (!_isLoading)
			{
				_download.SetActive(true);
				DownloadScene();
			}
            
        }
        else
        {
            PopupsManager.ShowLoading();
            ViewHome.Instance.BlackBg.SetActive(true);
            // The loading popup and black background appear before the 1.5-second wait and are
            // removed only in the Open callback.
            StartCoroutine(CoroutineManager.Wait(1.5f, () =>
            {
                _roomScene.Open(roomObject =>
                {
                    PopupsManager.Close();
                    ViewHome.Instance.BlackBg.SetActive(false);
                    Singleton<ViewFrame.ViewManager>.Instance.CreateView(ViewFrame.ViewID.ViewID_Main);
                    // The main view's CurrentRoomScene is set only after the home view has
                    // finished hiding.
                    Singleton<ViewFrame.ViewManager>.Instance.HideView(ViewFrame.ViewID.ViewID_Home, () =>
                    {
                        ViewMain.Instance.CurrentRoomScene = _roomScene;
                    });
                });
            }));
        }
        
	}


    private void DownloadScene()
    {
        _percentSprite.gameObject.SetActive(true);
        SetItemStatus(CachedStatus.Downloading);
        _roomScene.Download(f =>
        {
            progress = f;
            DebugLog.Log("DownloadScene  " + progress);
            // The callback reports failure as -1. It shows an error toast and returns the tile to
            // Uncached, which hides the progress sprite.
            if (progress == -1)
            {
                PopupsManager.ShowToastShortTime("下载失败，找不到资源文件");
                SetItemStatus(CachedStatus.Uncached);
            }
        });
    }
	
	private void Update()
	{
		if(_percentSprite.gameObject.activeSelf)
		{
			float p = 0f;
			if(_isLoading)
			{
				// While downloading, progress is read from the model every frame rather than taken
				// from the callback's value.
				p = _roomScene.GetDownloadProgress();
			}
			else
			{
				
				p = progress;

			}
			// fillAmount counts down, so at p = 0.25 the sprite is 0.75 full.
			_percentSprite.fillAmount = 1f - p;
			// Anything above 0.999999 counts as finished, so a float that falls just short of 1
			// still completes and the tile switches to Cached.
			if(p == 1 || p > 0.999999f)
			{
				_percentSprite.fillAmount = 0f;
				progress = 0f;
				_percentSprite.gameObject.SetActive(false);
				if(_isLoading)
				{
					_isLoading = false;
				}
				SetItemStatus(CachedStatus.Cached);
			}
		}
	}

    private void SwitchSelectBoder(bool active)
    {
        _border.gameObject.SetActive(active);
    }

    /// <summary>
    /// Updates the usage count and thumbnail from the current model without changing the cached
    /// state or selection.
    /// </summary>
    public void RefreshUseLabel()
    {
        _roomUseLabel.text = "使用" + _roomScene.use_num + "次";
        _roomScene.GetThumbnail(tex =>
        {
            if (tex != null)
                _sceneTexture.mainTexture = tex;
            else
                _sceneTexture.mainTexture = Global.Thumbnail;
        });
    }
}

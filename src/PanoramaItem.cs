/*
 * Shows one panorama as a list tile. Assigning Panorama fills the thumbnail and the name and
 * creation-time labels, and it shows the download button and foreground cover only while the
 * panorama is not downloaded. Setting Value shows or hides the selection border. Update moves the
 * loading slider to _progress while _isLoading is set, and it hides the slider and cover once
 * progress reaches 1.
 */
using UnityEngine;
using com.quavalia.vroom;

public class PanoramaItem : MonoBehaviour
{
	private PanoramaItemModel _panorama;
    private bool _value;
	
    [SerializeField]
	private UITexture _panoramaTexture;
	
	[SerializeField]
	private GameObject _deleteButton;
	
	[SerializeField]
	private GameObject _downloadButton;
	
	[SerializeField]
	private UISlider _loadingSlider;
	
	[SerializeField]
	private GameObject _forground;
	
    [SerializeField]
	private UILabel _panoramaLabel;
	
	[SerializeField]
	private UILabel _dataLabel;
	
	[SerializeField]
	private UISprite _border;
	
	private float _progress = 0f;
	
	private bool _isLoading = false;

    private string _deletePrompt;
    private string _yes;
    private string _no;

    public PanoramaItemModel Panorama
    {
        get
        {
            return _panorama;
        }
        set
        {
            _panorama = value;
            // Every assignment, even of the same model, runs SetPanorama again and requests the
            // thumbnail again.
            SetPanorama();
        }
    }

    public bool Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            SwitchToggle(value);
        }
    }
	
	
	#region unity function
	void Start()
	{
        UIEventListener.Get(_deleteButton).onClick = OnDeleteButtonClick;
		UIEventListener.Get(this.gameObject).onClick = OnItemClick;
	}
	
	#endregion	
	
	#region set item 
	private void SetPanorama()
	{
		if (_panorama.IsDownloaded())
		{
			_downloadButton.SetActive(false);
			_forground.SetActive(false);
		}
		else
		{
			_downloadButton.SetActive(true);
			_forground.SetActive(true);
		}
		
		// The thumbnail arrives through a callback, so the texture can change after the labels
		// below have been set.
		_panorama.GetThumbnail(thumnail =>
		{
			_panoramaTexture.mainTexture = thumnail;
		});
		
		_panoramaLabel.text = _panorama.name;
		_dataLabel.text = _panorama.GetCreationTime();
	}
	#endregion
	
	private void OnDeleteButtonClick(GameObject go)
	{
        if (UICamera.currentTouchID == -2)
            return;
	}
	
	#region framework
	
	void Update()
	{
		if (_isLoading)
		{
			_loadingSlider.value = _progress;
			// Completion needs _progress to equal 1 exactly. Only then are the slider and cover
			// hidden and loading cleared, which stops this check on later frames.
			if (_progress == 1)
			{
				_loadingSlider.gameObject.SetActive(false);
				_forground.SetActive(false);
				_isLoading = false;
			}
		}
	}
	#endregion
	
	private void OnItemClick(GameObject go)
	{
        if (UICamera.currentTouchID == -2)
            return;
	}
	
	private void SwitchToggle(bool isActive)
	{
		if (isActive)
			_border.gameObject.SetActive(true);
		else
			_border.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Lets the owning list show or hide the delete button, separately from the selection border.
	/// </summary>
	public void SwitchDeleteButton(bool active)
	{
		_deleteButton.SetActive(active);
	}
}

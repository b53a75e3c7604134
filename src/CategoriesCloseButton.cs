/*
 * Shows a category name on an NGUI button and reports clicks through the OnMouseClick delegate,
 * passing itself as the argument. Awake caches the child label, the child arrow sprite and the
 * collider, so Categories and IsActive work only after Awake has run. IsActive turns the collider
 * that receives clicks on or off.
 */
using UnityEngine;
using com.quavalia.vroom;
using Constants = com.quavalia.vroom.Constants;
public class CategoriesCloseButton: MonoBehaviour
{
    public delegate void onMouseClick(CategoriesCloseButton eventObj);

    private UILabel _nameLabel;
    private UISprite _nextSprite;
    private BoxCollider _collider;

    private GoodsClassItemModel _categories;
    public GoodsClassItemModel Categories
    {
        get
        {
            return _categories;
        }

        set
        {
            _categories = value;
            _nameLabel.text = _categories.stc_name;
            
        }
    }

    public bool IsActive
    {
        set
        {
            SetActive(value);
        }
    }

    public onMouseClick OnMouseClick;

	private void Awake() {

        _nameLabel = GameUtility.FindChild( transform, "Name_Label" ).GetComponent< UILabel >();
        _nextSprite = GameUtility.FindChild( transform, "Next_Sprite" ).GetComponent< UISprite >();

		if( _nextSprite != null )
		{
			_nextSprite.gameObject.SetActive( false ) ;
		}

        _collider = GetComponent< BoxCollider >();
	}

	private void OnClick()
	{
		// Right-button clicks, which NGUI reports as touch ID -2, are ignored.
		if( UICamera.currentTouchID == -2 )
			return;

		if (OnMouseClick != null)
			OnMouseClick(this);
	}

	public void SwitchNextIcon(bool isShow)
	{
		_nextSprite.gameObject.SetActive( isShow );
		enabled = !isShow;
	}

    private void SetActive(bool isActive)
    {
        _collider.enabled = isActive;
    }


}

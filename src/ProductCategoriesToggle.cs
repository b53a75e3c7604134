/*
 * Product category entry that stores a category and its level, both set through SetToggle. Entries
 * with child categories show a popup marker and a narrower label. Selection changes only the
 * Border_Sprite colour, between the inspector's active and inactive colours.
 */
using com.quavalia.vroom;
using UnityEngine;

public class ProductCategoriesToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;

	[SerializeField]
	private Color32 _activeColor;

	[SerializeField]
	private Color32 _inactiveColor;

	private GoodsClassItemModel _categories;

	private int _level;

	private bool _value;

	private UILabel _nameLabel;

	private UISprite _borderSprite;

	private UISprite _popupSprite;

	public GoodsClassItemModel Categories
	{
		get
		{
			return _categories;
		}
	}

	public int Level
	{
		get
		{
			return _level;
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
			SwitchToggle(_value);
		}
	}

	private void Awake()
	{
		InitWidgets();
	}

	private void InitWidgets()
	{
		_nameLabel = GetComponentInChildren<UILabel>();
		_borderSprite = GameUtility.FindChild(transform, "Border_Sprite").GetComponent<UISprite>();
		// The entry starts visually unselected. This call only touches the border sprite, so the
		// popup sprite does not need to be found yet.
		SwitchToggle(false);
		_popupSprite = GameUtility.FindChild(transform, "Popup_Sprite").GetComponent<UISprite>();
	}

	private void OnClick()
	{
		if (UICamera.currentTouchID == -2)
		{
			return;
		}
		if (!_value && OnMouseClick != null)
		{
			SwitchToggle(true);
			_value = true;
			OnMouseClick(this);
		}
	}

	public void SetToggle(GoodsClassItemModel categories, int level)
	{
		_categories = categories;
		_level = level;
		// A null or empty child list counts as a leaf. With children, the label is 179 wide and
		// shifted 10 to the left. Leaves use a width of 206 at the origin.
		if (categories.stc_children != null && categories.stc_children.Count > 0)
		{
			_popupSprite.gameObject.SetActive(true);
			_nameLabel.width = 179;
			_nameLabel.transform.localPosition = new Vector3(-10f, 0f, 0f);
		}
		else
		{
			_popupSprite.gameObject.SetActive(false);
			_nameLabel.width = 206;
			_nameLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		_nameLabel.text = _categories.stc_name;
		GameUtility.LabelWarp(_nameLabel, _nameLabel.text, null);
		// Rebinding clears any selection, so a reused entry never keeps the highlight of its
		// previous category.
		if (_value)
		{
			SwitchToggle(false);
			_value = false;
		}
	}

	private void SwitchToggle(bool v)
	{
		if (v)
		{
			_borderSprite.color = _activeColor;
		}
		else
		{
			_borderSprite.color = _inactiveColor;
		}
	}

	public delegate void onMouseClick(ProductCategoriesToggle eventObj);
}

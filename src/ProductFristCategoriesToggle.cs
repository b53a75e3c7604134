/*
 * Product category tab. SetToggle stores the category and level, shows the wrapped name and clears
 * any selection. Selection tints the Bg sprite between the inspector's active and inactive
 * colours.
 */
using com.quavalia.vroom;
using UnityEngine;

public class ProductFristCategoriesToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;

	[SerializeField]
	private Color32 _activeColor;

	[SerializeField]
	private Color32 _inactiveColor;

	private UISprite _bg;

	private GoodsClassItemModel _categories;

	private int _level;

	private bool _value;

	private UILabel _nameLabel;

	public GoodsClassItemModel Categories
	{
		get
		{
			return _categories;
		}
		set
		{
			_categories = value;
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
		_bg = GameUtility.FindChild(transform, "Bg").GetComponent<UISprite>();
	}

	/// <summary>
	/// Touch id -2 is ignored. Only an unselected tab that has a listener turns itself on and
	/// raises OnMouseClick.
	/// </summary>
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
		_nameLabel.text = _categories.stc_name;
		GameUtility.LabelWarp(_nameLabel, _nameLabel.text, null);
		// Rebinding drops the old selection, so a reused tab starts unselected. The Categories
		// setter, unlike this method, leaves the label and the selection untouched.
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
			_bg.color = _activeColor;
		}
		else
		{
			_bg.color = _inactiveColor;
		}
	}

	public delegate void onMouseClick(ProductFristCategoriesToggle eventObj);
}

/*
 * Product category entry whose selection shows or hides the Border child. SetToggle binds the
 * category and level, shows the wrapped name and clears any selection.
 */
using com.quavalia.vroom;
using UnityEngine;

public class ProductSecondCategoriesToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;

	private UISprite _border;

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
		_border = GameUtility.FindChild(transform, "Border").GetComponent<UISprite>();
		// The border starts hidden, so a freshly created entry looks unselected before any Value
		// is set.
		SwitchToggle(false);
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
		_nameLabel.text = _categories.stc_name;
		GameUtility.LabelWarp(_nameLabel, _nameLabel.text, null);
		// Clearing here resets a reused entry. Setting Categories directly skips both the label
		// update and this reset.
		if (_value)
		{
			SwitchToggle(false);
			_value = false;
		}
	}

	private void SwitchToggle(bool v)
	{
		_border.gameObject.SetActive(v);
	}

	public delegate void onMouseClick(ProductSecondCategoriesToggle eventObj);
}

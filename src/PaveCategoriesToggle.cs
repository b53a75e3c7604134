/*
 * Selectable paving category tab that shows the category name. Selection tints the Bg sprite with
 * the inspector colours, and the label with a fixed active colour or black.
 */
using com.quavalia.vroom;
using UnityEngine;

public class PaveCategoriesToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;

	[SerializeField]
	private Color32 _activeColor;

	[SerializeField]
	private Color32 _inactiveColor;

	private PavingCategoryItemModel _category;

	private bool _value;

	private UILabel _nameLabel;

	private UISprite _bg;

	private Color32 _labelActiveColor = new Color32(237, 61, 67, 255);

	public PavingCategoryItemModel Category
	{
		get
		{
			return _category;
		}
		set
		{
			// Awake must have run first, because the label is written immediately.
			_category = value;
			SetToggle();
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
	/// raises OnMouseClick, so clicking a selected tab does nothing.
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

	private void SetToggle()
	{
		_nameLabel.text = _category.categoy_name;
	}

	private void SwitchToggle(bool v)
	{
		if (v)
		{
			_bg.color = _activeColor;
			_nameLabel.color = _labelActiveColor;
		}
		else
		{
			_bg.color = _inactiveColor;
			_nameLabel.color = Color.black;
		}
	}

	public delegate void onMouseClick(PaveCategoriesToggle eventObj);
}

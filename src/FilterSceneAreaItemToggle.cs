/*
 * Displays one scene area as a selectable item. Assigning SceneAreaItemModel fills the label with
 * the area type's name plus an optional number, and the sprite with that type's icon. Value is
 * mirrored into the attached UIToggle. Brick colour queries go to ShaderUtility with the area's
 * transform.
 */
using com.quavalia.vroom;
using System;
using UnityEngine;

public class FilterSceneAreaItemToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;

	private SceneAreaItemModel _sceneAreaItemModel;

	private bool _value;

	private UILabel _nameLabel;

	private UISprite _areaSprite;

	private UIToggle _toggle;

	/// <summary>
	/// Awake must have run first, because the label and sprite are written immediately.
	/// </summary>
	public SceneAreaItemModel SceneAreaItemModel
	{
		get
		{
			return _sceneAreaItemModel;
		}
		set
		{
			_sceneAreaItemModel = value;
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
		_toggle = GetComponent<UIToggle>();
		_areaSprite = GameUtility.FindChild(transform, "AreaSprite").GetComponent<UISprite>();
	}

	/// <summary>
	/// Touch id -2 is ignored. An unselected item that has a listener checks its UIToggle, marks
	/// itself selected and raises OnMouseClick.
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

	/// <summary>
	/// Returns fully transparent black (0,0,0,0) when the area's brick is hidden, and the shader's
	/// brick colour otherwise.
	/// </summary>
	public Color GetSceneAreaBrickColor()
	{
		Color result = new Color32(0, 0, 0, 0);
		if (IsShowSceneAreaBrickColor())
		{
			result = ShaderUtility.GetBrickColor(_sceneAreaItemModel.AreaTransform);
		}
		return result;
	}

	public bool IsShowSceneAreaBrickColor()
	{
		return ShaderUtility.GetShowBrick(_sceneAreaItemModel.AreaTransform);
	}

	private void SetToggle()
	{
		_nameLabel.text = getSceneAreaTitle();
		_areaSprite.spriteName = getSceneAreaIcon();
	}

	private void SwitchToggle(bool v)
	{
		_toggle.value = v;
	}

	private string getSceneAreaIcon()
	{
		return GlobelResourceDefine.sAreaIconResourceDict[_sceneAreaItemModel.AreaType];
	}

	/// <summary>
	/// For an AreaName like "x-3", nameParts[1] is "3", PadId gives "03", parsed back to 3 and used as
	/// the sNumberDict key. Names without "-" get only the type name.
	/// </summary>
	private string getSceneAreaTitle()
	{
		string areaName = _sceneAreaItemModel.AreaName;
		string result = GlobelResourceDefine.sAreaNameResourceDict[_sceneAreaItemModel.AreaType];
		if (areaName.Contains("-"))
		{
			string[] nameParts = areaName.Split(new char[]
			{
				'-'
			});
			if (nameParts.Length > 1)
			{
				// Only the second dash-separated part is used, so "x-3-b" still gives 3. A
				// non-numeric or empty part, as in "x-", makes PadId throw ArgumentException out
				// of the title lookup.
				int key = int.Parse(PadId(nameParts[1]));
				result += GlobelResourceDefine.sNumberDict[key];
			}
		}
		return result;
	}

	private string PadId(string currentId)
	{
		int number;
		if (int.TryParse(currentId, out number))
		{
			// PadLeft only widens short numbers: 7 gives "07", while 123 stays "123".
			return number.ToString().PadLeft(2, '0');
		}
		throw new ArgumentException("Non-numeric string passed as argument");
	}

	public delegate void onMouseClick(FilterSceneAreaItemToggle eventObj);
}

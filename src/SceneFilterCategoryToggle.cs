/*
 * A category filter button that shows selection by swapping its Icon and Icon_Select sprites,
 * toggling a pressed background and recoloring its Name label. Awake finds the four child widgets,
 * so Value must not be set before then. A click selects the button and raises OnMouseClick only
 * while it is unselected and a handler exists. Deselecting happens only through Value.
 */
using UnityEngine;

public class SceneFilterCategoryToggle : MonoBehaviour {
	public delegate void onMouseClick (SceneFilterCategoryToggle eventObj);
	public onMouseClick OnMouseClick;

	private UISprite _icon;
	private UISprite _icon_select;
	private UISprite _press_bg;
	private UILabel _name;

	private bool _value;
	/// <summary>
	/// Color.black converts implicitly to Color32 (0, 0, 0, 255).
	/// </summary>
	private Color32 _inactiveColor = Color.black;
	private Color32 _activeColor = new Color32 (223, 61, 63, 255);

	public bool Value {
		get {
			return _value;
		}
		set {
			_value = value;
			SwitchToggleStatus (_value);
		}
	}

	private void Awake () { InitView (); }

	private void InitView () {
		_name = GameUtility.FindChild (transform,"Name").GetComponent<UILabel> ();
		_icon = GameUtility.FindChild (transform, "Icon").GetComponent<UISprite> ();
		_icon_select = GameUtility.FindChild (transform, "Icon_Select").GetComponent<UISprite> ();
		_press_bg = GameUtility.FindChild (transform, "Press_Bg").GetComponent<UISprite> ();
	}

	private void OnClick () {
		// Touch ID -2 is the right mouse button in NGUI, so right clicks are ignored.
		if (UICamera.currentTouchID == -2) {
			return;
		}
		if (!_value) {
			// With no handler attached, the click leaves both state and visuals unchanged.
			if (OnMouseClick != null) {
				SwitchToggleStatus (true);
				// The field is set directly so the setter does not apply SwitchToggleStatus a
				// second time.
				_value = true;
				OnMouseClick.Invoke (this);
			}
		}
	}

	/// <summary>
	/// The selected state shows Icon_Select and Press_Bg and applies _activeColor (223, 61, 63)
	/// to the name; the unselected state reverses this and uses black.
	/// </summary>
	private void SwitchToggleStatus (bool isToggle) {
		if (isToggle) {
			_icon.enabled = !isToggle;
			_icon_select.enabled = isToggle;
			_name.color = _activeColor;
			_press_bg.enabled = isToggle;
		} else {
			_icon.enabled = !isToggle;
			_icon_select.enabled = isToggle;
			_name.color = _inactiveColor;
			_press_bg.enabled = isToggle;
		}
	}
}

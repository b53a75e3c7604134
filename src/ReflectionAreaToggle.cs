/*
 * A list entry for a RoomSceneReflectionAreaItem. Assigning the item shows its name on the Name
 * child label, and assigning Value pushes the state to the attached UIToggle. A click can only
 * select the entry; turning it off happens only through Value.
 */
using com.quavalia.vroom;
using UnityEngine;

public class ReflectionAreaToggle : MonoBehaviour {
	public delegate void onMouseClick (ReflectionAreaToggle eventObj);
	public onMouseClick OnMouseClick;

	private bool _value;
	public bool Value {
		get {
			return _value;
		}
		set {
			_value = value;
			SwitchToggle (_value);
		}
	}

	private RoomSceneReflectionAreaItem _item;
	public RoomSceneReflectionAreaItem RoomSceneReflectionAreaItem {
		get {
			return _item;
		}
		set {
			_item = value;
			SetItem (_item);
		}
	}

	private UIToggle _toggle;
	private UILabel _nameLabel;
	private UISprite _border;
	/// <summary>
	/// SetItem relies on _nameLabel from here, so the item must not be assigned before Awake runs.
	/// </summary>
	private void Awake () {
		_nameLabel = GameUtility.FindChild (transform, "Name").GetComponent<UILabel> ();
		_toggle = GetComponent<UIToggle> ();
		_border = GameUtility.FindChild (transform, "Border").GetComponent<UISprite> ();
	}

	private void SetItem (RoomSceneReflectionAreaItem item) {
		_nameLabel.text = item.name;
	}

	private void OnClick () {
		// Touch ID -2 is the right mouse button in NGUI, so right clicks are ignored.
		if (UICamera.currentTouchID == -2) {
			return;
		}
		if (!_value) {
			// With no handler attached, a click changes nothing, not even the toggle.
			if (OnMouseClick != null) {
				SwitchToggle (true);
				_value = true;
				OnMouseClick.Invoke (this);
			}
		}
	}


	private void SwitchToggle (bool v) {
		if (_toggle != null) {
			_toggle.value = v;
		}
	}
}

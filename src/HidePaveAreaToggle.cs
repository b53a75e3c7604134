/*
 * Checkbox for one paving area type. SetPaveArea stores the type, shows its label and syncs the
 * checkbox from PavingAreaUtility. A click sets visibility to the opposite of the checkbox's
 * current value, then rebuilds ViewMain's area list.
 */
using com.quavalia.vroom;
using UnityEngine;

public class HidePaveAreaToggle : MonoBehaviour
{
	private PavingAreaType _type;

	private UIToggle _toggle;

	private ViewFrame.ViewWidget _button;

	private UILabel _nameLabel;

	private void Awake()
	{
		InitWidgets();
	}

	private void InitWidgets()
	{
		_nameLabel = GetComponentInChildren<UILabel>();
		_toggle = GetComponent<UIToggle>();
		_button = GetComponent<ViewFrame.ViewWidget>();
		if (_button != null)
		{
			_button.OnMouseClick = OnButtonClick;
		}
	}

	private void OnButtonClick(ViewFrame.ViewWidget eventObj)
	{
		PavingAreaUtility.Show(_type, !_toggle.value);
		ViewMain.Instance.InitAreaList();
	}

	public void SetPaveArea(string name, PavingAreaType type)
	{
		_type = type;
		if (_toggle != null)
		{
			_toggle.value = PavingAreaUtility.IsShow(_type);
		}
		_nameLabel.text = name;
	}
}

using System;
using UnityEngine;

/// <summary>
/// The popup component that PopupsManager fills in; its values are write-only. Toast, alert and confirm layouts
/// carry different parts, so every part is optional and a missing one is skipped.
/// </summary>
public class MessageBox : MonoBehaviour
{
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _contentLabel;
	[SerializeField]
	private UILabel _yesButtonLabel;
	[SerializeField]
	private UILabel _noButtonLabel;
	[SerializeField]
	private UISlider _slider;
	[SerializeField]
	private GameObject _yesButton;
	[SerializeField]
	private GameObject _noButton;

	/// <summary>
	/// Run by the yes / no button.
	/// </summary>
	public Action SureEvent;
	public Action CancelEvent;

	public string Title
	{
		set { SetText(_titleLabel, value); }
	}

	public string Content
	{
		set { SetText(_contentLabel, value); }
	}

	public string Button_Yes
	{
		set { SetText(_yesButtonLabel, value); }
	}

	public string Button_No
	{
		set { SetText(_noButtonLabel, value); }
	}

	public float SliderValue
	{
		set
		{
			if (_slider != null)
				_slider.value = value;
		}
	}

	public NGUIText.Alignment ContentAlignment
	{
		set
		{
			if (_contentLabel != null)
				_contentLabel.alignment = value;
		}
	}

	private void Awake()
	{
		if (_yesButton != null)
			UIEventListener.Get(_yesButton).onClick = OnYesButtonClick;
		if (_noButton != null)
			UIEventListener.Get(_noButton).onClick = OnNoButtonClick;
	}

	private void OnYesButtonClick(GameObject go)
	{
		// NGUI uses touch id -2 for the right mouse button; right clicks are ignored.
		if (UICamera.currentTouchID == -2)
			return;
		if (SureEvent != null)
			SureEvent();
	}

	private void OnNoButtonClick(GameObject go)
	{
		if (UICamera.currentTouchID == -2)
			return;
		if (CancelEvent != null)
			CancelEvent();
	}

	private static void SetText(UILabel label, string text)
	{
		if (label != null)
			label.text = text;
	}
}

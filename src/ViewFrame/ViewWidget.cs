using UnityEngine;

namespace ViewFrame
{
	/// <summary>
	/// Clickable widget inside a view. The view assigns OnMouseClick; null turns the button off.
	/// </summary>
	public class ViewWidget : MonoBehaviour
	{
		public onMouseClick OnMouseClick;

		/// <summary>
		/// Sent by NGUI when the widget is clicked.
		/// </summary>
		private void OnClick()
		{
			// NGUI uses touch id -2 for the right mouse button; right clicks are ignored.
			if (UICamera.currentTouchID == -2)
				return;

			if (OnMouseClick != null)
				OnMouseClick(this);
		}

		public delegate void onMouseClick(ViewWidget eventObj);
	}
}

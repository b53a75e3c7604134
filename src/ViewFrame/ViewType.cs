namespace ViewFrame
{
	/// <summary>
	/// Layer a view is parented to (ViewManager.GetTargetRoot): Fixed for the full-screen base screens (home, main),
	/// Normal for the panels opened over them, Popup for message boxes.
	/// </summary>
	public enum ViewType
	{
		Fixed,
		Normal,
		Popup,
	}
}

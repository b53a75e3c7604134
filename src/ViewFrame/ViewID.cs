namespace ViewFrame
{
	/// <summary>
	/// Id of every screen; ViewResourceDefine.viewPath and ViewManager key their dictionaries by its int value,
	/// so the registered ids must stay distinct.
	/// </summary>
	public enum ViewID
	{
		ViewID_Home,
		ViewID_SceneFilter,
		ViewID_Main,
		ViewID_ProductCatalogFilter,
		ViewID_PaveFilter,
		ViewID_BrickFilter,
		ViewID_Export,
		ViewID_Save,
		ViewID_SchemePreview,
		ViewID_Settings,
		ViewID_Panorama,
		ViewID_Share,

		// The registry spells these two ids differently from the views; the aliases make both spellings one id.
		ViewID_ProductCatagoryFilter = ViewID_ProductCatalogFilter,
		ViewID_Setting = ViewID_Settings,
	}
}

namespace ViewFrame
{
	/// <summary>
	/// Keys of ViewResourceDefine.itemPath, the item prefabs under Resources/Item/.
	/// </summary>
	public enum ItemID
	{
		ItemID_PaveToggle,
		ItemID_PaveCategoriesToggle,
		ItemID_BrickToggle,
		ItemID_AreaToggle,
		ItemID_HidePaveArea,
		ItemID_ReflectionAreaToggle,
		ItemID_Frist_ProductCategory,
		ItemID_Second_ProductCategory,
		ItemID_ScemeProduct,
	}
}

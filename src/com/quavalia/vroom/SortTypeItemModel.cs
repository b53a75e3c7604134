/*
 * Display entry for a sort option, holding its `SortType`, icon and name; `isBorder` starts false.
 */
namespace com.quavalia.vroom
{
	public class SortTypeItemModel : ItemModel
	{
		public SortType type;
		/// <summary>
		///  方案类型图标
		/// </summary>
		public string icon;

		public string name;

		public string order;

		public string visible;
		public bool isBorder = false;

		public SortTypeItemModel(SortType type, string icon, string name)
		{
			this.type = type;
			this.name = name;
			this.icon = icon;
		}
	}
}

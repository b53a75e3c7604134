/*
 * One style entry: id, style name, order and visibility value.
 */
namespace com.quavalia.vroom
{
	public class StyleTypeItemModel : ItemModel
	{
		public string id;

		public string scene_style_name;

		public string order;

		public int visible;
	}
}

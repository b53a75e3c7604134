/*
 * One room type entry: id, space name, code, order and visibility.
 */
namespace com.quavalia.vroom
{
	public class RoomTypeItemModel : ItemModel
	{
		public string id;

		public string scene_space_name;

		public string code;

		public string order;

		public int visible;
	}
}

/*
 * An ItemModel that carries a single boolean, result.
 */
namespace com.quavalia.vroom
{
	public class PanoramaUnusedResultModel : ItemModel
	{
		public bool result;
	}
}

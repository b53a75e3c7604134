/*
 * Response that carries a time value as a string field.
 */
namespace com.quavalia.vroom
{
	public class TimeResponseModel : ResponseModel
	{
		public string time;
	}
}

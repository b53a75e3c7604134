/*
 * Request for a time value; it adds no fields to `RequestModel`.
 */
namespace com.quavalia.vroom
{
	public class TimeRequestModel : RequestModel
	{

	}
}

/*
 * Request for the room type list, carrying only a language value.
 */
namespace com.quavalia.vroom
{
	public class RoomTypeRequestModel : RequestModel
	{
		public string lang;
	}
}

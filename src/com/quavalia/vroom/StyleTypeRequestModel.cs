/*
 * Request for the style list, carrying only a language value.
 */
namespace com.quavalia.vroom
{
	public class StyleTypeRequestModel : RequestModel
	{
		public string lang;
	}
}

/*
 * LitJson fills body with a PanoramaUnusedResultModel when it reads the reply.
 */
namespace com.quavalia.vroom
{
	public class PanoramaIsUsedResponseModel : ResponseModel
	{
		public PanoramaUnusedResultModel body;

		public PanoramaIsUsedResponseModel() : base()
		{

		}
	}
}

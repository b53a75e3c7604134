/*
 * Response to a share-record request, adding no fields of its own.
 */
namespace com.quavalia.vroom
{
	public class RecordSchemeShareResponseModel : ResponseModel
	{

	}
}

/*
 * Adds no body to ResponseModel, so only the fields shared by all replies are read.
 */
namespace com.quavalia.vroom
{
	public class StatisticsSceneResponseModel : ResponseModel
	{
	}
}

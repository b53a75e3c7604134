/*
 * Interface list response: respMessage plus the JSON "body" object, read into InterfacesItemModel.
 */
namespace com.quavalia.vroom
{
	/// <summary>
	/// 接口响应类
	/// </summary>
	public class InterfacesResponseModel : ResponseModel
	{
		public InterfacesItemModel body;

	}
}

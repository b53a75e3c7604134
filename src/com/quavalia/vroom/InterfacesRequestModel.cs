namespace com.quavalia.vroom
{
	/// <summary>
	/// 接口请求类
	/// </summary>
	public class InterfacesRequestModel : RequestModel
	{
		
	}
}

namespace com.quavalia.vroom
{
	/// <summary>
	/// 返回模型基类：{"respMessage": "...", "body": ...}
	/// </summary>
	public class ResponseModel
	{
		/// <summary>
		/// 服务器消息；请求失败时为服务器的消息或错误描述
		/// </summary>
		public string respMessage;

		public ResponseModel()
		{
		}
	}
}

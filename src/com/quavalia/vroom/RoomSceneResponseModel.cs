/*
 * Server response whose body is a list of RoomSceneItemModel entries, alongside the inherited
 * respMessage.
 */
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	public class RoomSceneResponseModel : ResponseModel
	{
		/// <summary>
		/// 样板房列表，服务器未给出时为 null
		/// </summary>
		public List<RoomSceneItemModel> body;
	}
}

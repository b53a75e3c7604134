namespace com.quavalia.vroom
{
	/// <summary>
	/// 常量
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// 上传 Base64 图片的前缀 (data URI)
		/// </summary>
		public const string sBase64Prefix = "data:image/jpeg;base64,";

		/// <summary>
		/// 样板房中天空盒节点的名字（铺贴区域根节点的兄弟节点）
		/// </summary>
		public const string sSkybox = "Skybox";

		/// <summary>
		/// 样板房中铺贴区域根节点的名字（样板房根节点的子节点）
		/// </summary>
		public const string sRoomSceneMesh = "Room";
	}
}

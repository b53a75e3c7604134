namespace com.quavalia.vroom
{
	/// <summary>
	/// 接口模型类
	/// </summary>
	public class InterfacesItemModel : ItemModel
	{
		/// <summary>
		/// Fields are public and named after the response keys, so renaming one breaks the match
		/// with the data it is filled from.
		/// </summary>
		public string room_scene;
		/// <summary>
		///style_type
		/// </summary>
		public string style_type;
		
		/// <summary>
		/// paving_category
		/// </summary>
		public string paving_category;
		/// <summary>
		/// panorama_add
		/// </summary>
		public string panorama_add;
		/// <summary>
		/// panorama
		/// </summary>
		public string panorama;
		/// <summary>
		/// is_use_panorama
		/// </summary>
		public string is_use_panorama;
		/// <summary>
		/// goods_class
		/// </summary>
		public string goods_class;
		/// <summary>
		/// room_reflection_type
		/// </summary>
		public string room_reflection_type;
		/// <summary>
		/// paving_type
		/// </summary>
		public string paving_type;
		/// <summary>
		/// product_type
		/// </summary>
		public string product_type;
		/// <summary>
		/// goods_common
		/// </summary>
		public string goods_common;
		/// <summary>
		/// room_type
		/// </summary>
		public string room_type;
		/// <summary>
		/// offcial_resource_dir
		/// </summary>
		public string offcial_resource_dir;
		/// <summary>
		/// statistics_scene
		/// </summary>
		public string statistics_scene;
		
	}
}

namespace com.quavalia.vroom
{
	/// <summary>
	/// 文理材料信息类
	/// </summary>
	public class TextureInfo
	{
		/// <summary>
		/// 初始化 <see cref="com.quavalia.vroom.TextureInfo"/> 类的实例
		/// </summary>
		/// <param name="texture">贴图</param>
		/// <param name="hSize">水平尺寸</param>
		/// <param name="vSize">垂直尺寸</param>
		public TextureInfo(UnityEngine.Texture texture, float hSize, float vSize)
		{
			Texture = texture;
			// Size is built as (horizontal, vertical), so x is the horizontal size and y the
			// vertical one.
			Size = new UnityEngine.Vector2(hSize, vSize);
		}

		/// <summary>
		/// 初始化 <see cref="com.quavalia.vroom.TextureInfo"/> 类的实例
		/// </summary>
		/// <param name="texture">贴图</param>
		/// <param name="size">尺寸</param>
		public TextureInfo(UnityEngine.Texture texture, UnityEngine.Vector2 size)
		{
			Texture = texture;
			Size = size;
		}

		/// <summary>
		/// 只有贴图（尺寸为零）
		/// </summary>
		public TextureInfo(UnityEngine.Texture texture) : this(texture, UnityEngine.Vector2.zero)
		{
		}

		/// <summary>
		/// Full constructor; the other three leave Scale, Offset and Rotation at their defaults, zero
		/// vectors and 0, so callers that need a visible scale must set it.
		/// </summary>
		public TextureInfo(UnityEngine.Texture texture, UnityEngine.Vector2 size, UnityEngine.Vector2 scale, UnityEngine.Vector2 offset, float rotation)
		{
			Texture = texture;
			Size = size;
			Scale = scale;
			Offset = offset;
			Rotation = rotation;
		}

		/// <summary>
		/// 获取贴图
		/// </summary>
		public UnityEngine.Texture Texture { get; private set; }

		/// <summary>
		/// 获取尺寸
		/// </summary>
		public UnityEngine.Vector2 Size { get; private set; }

		/// <summary>
		/// Scale, Offset and Rotation are publicly settable after construction, while Texture and
		/// Size are fixed once built.
		/// </summary>
		public UnityEngine.Vector2 Scale { get; set; }

		public UnityEngine.Vector2 Offset { get; set; }

		public float Rotation { get; set; }


	}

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

	/// <summary>
	/// 接口请求类
	/// </summary>
	public class InterfacesRequestModel : RequestModel
	{
		
	}

	/// <summary>
	/// 接口响应类
	/// </summary>
	public class InterfacesResponseModel : ResponseModel
	{
		/// <summary>
		/// Holds the whole payload of the response; it stays null if the response carried none.
		/// </summary>
		public InterfacesItemModel body;

	}



}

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
}

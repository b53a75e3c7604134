/*
 * The empty constructor lets LitJson create instances when reading; the other constructor widens
 * the float value to the stored double.
 */
namespace com.quavalia.vroom
{
	/// <summary>
	/// 保存的天空盒反射区域透明度
	/// </summary>
	public class RoomSceneReflectionItemModel
	{
		/// <summary>
		/// SceneReflectionAreaType 的名字
		/// </summary>
		public string code;

		public string name;

		public double value;

		public RoomSceneReflectionItemModel()
		{
		}

		public RoomSceneReflectionItemModel(string code, string name, float value)
		{
			this.code = code;
			this.name = name;
			this.value = value;
		}
	}
}

using System;
using System.IO;
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 应用配置：服务器地址、本地目录、当前场景状态与模式开关
	/// Server addresses come from settings (environment variables); every directory lies under
	/// Application.persistentDataPath, ends with "/" and is created when it is asked for.
	/// </summary>
	public static class AppConfig
	{
		#region 服务器

		/// <summary>
		/// 接口列表地址 (GAME_INTERFACE_URL)
		/// </summary>
		public static string kInterfaceURL { get { return _Setting("GAME_INTERFACE_URL", "http://127.0.0.1:5080/interfaces"); } }

		/// <summary>
		/// 测试服务器接口列表地址 (GAME_INTERFACE_URL_TEST)
		/// </summary>
		public static string kInterfaceURLTest { get { return _Setting("GAME_INTERFACE_URL_TEST", "http://127.0.0.1:5080/interfaces"); } }

		/// <summary>
		/// 是否使用测试服务器
		/// </summary>
		public static readonly bool kIsEnableTest = false;

		/// <summary>
		/// 同步前 Ping 的服务器 IP (GAME_MASTER_SERVER_IP)，必须是数字 IPv4 地址
		/// </summary>
		public static string MASTER_SERVER_IP { get { return _Setting("GAME_MASTER_SERVER_IP", "127.0.0.1"); } }

		#endregion

		#region 目录

		/// <summary>
		/// 服务器返回数据缓存目录 (&lt;ResponseTypeName&gt;.json)
		/// </summary>
		public static string ServerDataDirectory { get { return _Directory("ServerData/"); } }

		/// <summary>
		/// 全景返回数据缓存目录
		/// </summary>
		public static string ServerPanoramaDataDirectory { get { return _Directory("ServerPanoramaData/"); } }

		/// <summary>
		/// 样板房本地方案目录 (&lt;id&gt;.json / &lt;id&gt;.jpg)
		/// </summary>
		public static string ClientRoomSceneDataDirectory { get { return _Directory("ClientData/RoomScene/"); } }

		/// <summary>
		/// 样板房资源包目录
		/// </summary>
		public static string RoomSceneAssetDirectory { get { return _Directory("Assets/RoomScene/"); } }

		/// <summary>
		/// 样板房缩略图目录
		/// </summary>
		public static string RoomSceneThumbnailDirectory { get { return _Directory("Images/RoomSceneThumbnail/"); } }

		/// <summary>
		/// 铺装蒙板资源包目录
		/// </summary>
		public static string PaveMaskAssetDirectory { get { return _Directory("Assets/PaveMask/"); } }

		/// <summary>
		/// 铺装缩略图目录
		/// </summary>
		public static string PavingThumbnailImageDirectory { get { return _Directory("Images/PavingThumbnail/"); } }

		/// <summary>
		/// 商品图片目录
		/// </summary>
		public static string ProductImageDirectory { get { return _Directory("Images/Product/"); } }

		/// <summary>
		/// 商品案例图片目录
		/// </summary>
		public static string ProductCaseImageDirectory { get { return _Directory("Images/ProductCase/"); } }

		/// <summary>
		/// 全景目录 (&lt;scene_id&gt;/)
		/// </summary>
		public static string PanoramaDirectory { get { return _Directory("Panorama/"); } }

		/// <summary>
		/// 截图目录
		/// </summary>
		public static string ScreenshotDirectory { get { return _Directory("Screenshot/"); } }

		/// <summary>
		/// 弹窗预制体在 Resources 下的目录
		/// </summary>
		public const string PopupsResourcesDirectory = "Popups/";

		#endregion

		#region 场景状态

		/// <summary>
		/// 当前打开的样板房，没有时为 null
		/// </summary>
		public static RoomSceneItemModel CurrentRoomSceneInstance;

		/// <summary>
		/// 当前样板房的根节点
		/// </summary>
		public static Transform RoomRoot;

		/// <summary>
		/// 铺贴区域分组的父节点（其 parent 下有天空盒）
		/// </summary>
		public static Transform RoomSceneMeshRoot;

		/// <summary>
		/// 区域列表中选中的区域
		/// </summary>
		public static Transform CurrentAreaTransform;

		#endregion

		#region 模式开关

		public static bool IsAutoRotateCamera;

		public static bool IsEnableTileOffset;

		public static bool IsEnableTileRotation;

		public static bool IsEnableTileGap;

		public static bool IsEnableTileScale;

		/// <summary>
		/// 是否开启移动动画(切换区域的效果)
		/// </summary>
		public static bool IsEnableMoveAreaShow;

		public static bool IsLogined;

		public static bool IsSyncing;

		public static Action OnSyncFinished;

		#endregion

		private static string _Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		private static string _Directory(string relativePath)
		{
			string dir = Application.persistentDataPath + "/" + relativePath;
			if (!Directory.Exists(dir)) {
				Directory.CreateDirectory(dir);
			}
			return dir;
		}
	}
}

/*
 * Handles the Escape key each frame by platform, toggling fullscreen on Windows and going back
 * home on Android, and on destruction saves the room scene, account and recent-scene data before
 * clearing the web client list.
 */
using UnityEngine;
using MaterialUI;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 应用管理类
	/// </summary>
	public class AppManager : Singleton<AppManager>
	{
		private void Start()
		{
		}


		private void Update()
		{
			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
				if(Input.GetKeyDown(KeyCode.Escape)) {
					ResolutionUtility.SetResolution(!Screen.fullScreen);
				}
			}else if(Application.platform == RuntimePlatform.Android) {
				if(Input.GetKeyDown(KeyCode.Escape)) {
					AndroidUtility.OnBackHome();
				}
			}
		}

		private void OnDestroy()
		{
			// 记录当前样板房场景数据
			ModelInfo.GetRoomScene(kvpRoom => {
				// Only a successful lookup (Key true) is written, to a JSON file named after the
				// response type in the server data directory.
				if(kvpRoom.Key) {
					FileUtility.SaveObjectToJsonFile<RoomSceneResponseModel>(AppConfig.ServerDataDirectory + typeof(RoomSceneResponseModel).Name + ".json", kvpRoom.Value);
				}
				}, false);

			// 保存当前账户数据
			ClientInfo.Save();

			// 保存最近样板房场景数据，去掉key进行最近数组的查找
			RoomSceneInfo.Save(null);

            AssetUtility.ClearWebClientList();
			base.OnDestroy();
		}

		private void _CheckLogin()
		{
		}


	}
}

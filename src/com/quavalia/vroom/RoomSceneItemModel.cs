/*
 * Represents one show-room scene received from the server and runs its life cycle on the client.
 * Download fetches the asset bundle into RoomSceneAssetDirectory. Open loads and instantiates the
 * bundle and publishes the room through AppConfig, and Close saves through RoomSceneInfo before
 * clearing that AppConfig state. Names, style and thumbnails come through ModelInfo callbacks and
 * CacheManager. Open records the camera pose and rebuilds the reflection area list, which Close
 * discards, so Close and Reset assume Open has already run for this instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 样板房模型：服务器 room_scene 返回的一项，也是 AppConfig.CurrentRoomSceneInstance 的类型。
	/// The public fields are the JSON fields (LitJson); run-time state stays private so it is never
	/// written into RoomSceneResponseModel.json, except recent_open_timestamp, which is a local
	/// value kept in that file on purpose.
	/// </summary>
	public class RoomSceneItemModel : ItemModel
	{
		public string id;

		public string scene_name;

		/// <summary>
		/// 空间（房间类型）id，对应 RoomTypeItemModel.id
		/// </summary>
		public string scene_space_id;

		/// <summary>
		/// 风格 id，对应 StyleTypeItemModel.id
		/// </summary>
		public string scene_style_id;

		/// <summary>
		/// 更新时间 (Unix 秒)
		/// </summary>
		public string update_time;

		/// <summary>
		/// 使用次数
		/// </summary>
		public string use_num;

		/// <summary>
		/// 1 = 宽屏，支持全景分享
		/// </summary>
		public int is_pano;

		/// <summary>
		/// 缩略图文件名，相对于 OfficialResourceDirItemModel.scene_image
		/// </summary>
		public string scene_image;

		/// <summary>
		/// 资源包文件名（小写），相对于 OfficialResourceDirItemModel.scene_asset
		/// </summary>
		public string scene_asset;

		/// <summary>
		/// 本机最近一次打开的时间 (Unix 毫秒)，0 = 从未打开；不由服务器提供，
		/// 退出时随 RoomSceneResponseModel.json 保存 (AppManager.OnDestroy)
		/// </summary>
		public long recent_open_timestamp;

		/// <summary>
		/// Stays set for the whole transfer so that a repeated Download call returns early; only
		/// the two end paths of Download clear it.
		/// </summary>
		private bool _isDownloading;
		private float _downloadProgress;
		private List<KeyValuePair<SceneReflectionAreaType, Transform>> _sceneAreaTypeList;
		private Vector3 _mainCameraOrignalRotation;
		/// <summary>
		/// Keeps 60 until Open finds a main camera and records its field of view.
		/// </summary>
		private float _mainCameraOrignalFOV = 60f;

		#region 名称

		public string GetSceneId()
		{
			return id;
		}

		/// <summary>
		/// 显示名称：样板房名
		/// </summary>
		public void GetDisplayName(Action<string> callback)
		{
			if (null != callback) {
				callback(scene_name);
			}
		}

		/// <summary>
		/// 空间名：scene_space_id 对应的房间类型名；房间类型列表尚未加载时为空字符串
		/// </summary>
		public string GetSceneName()
		{
			// name is filled only if ModelInfo calls back before GetRoomType returns. An answer
			// that arrives later only changes the captured local, after the empty string has
			// already been returned.
			string name = string.Empty;
			// The room type list answers at once when it is already loaded (memory or disk cache).
			ModelInfo.GetRoomType((KeyValuePair<bool, RoomTypeResponseModel> kvp) => {
				if (kvp.Key && null != kvp.Value && null != kvp.Value.body) {
					// Ids are compared as strings, so "3" does not match "03".
					RoomTypeItemModel roomType = kvp.Value.body.Find(item => item.id == scene_space_id);
					if (null != roomType) {
						name = roomType.scene_space_name;
					}
				}
			}, false);
			return name;
		}

		/// <summary>
		/// 风格名：scene_style_id 对应的风格名，找不到时为空字符串
		/// </summary>
		public void GetStyleType(Action<string> callback)
		{
			// Unlike GetSceneName, this passes the name to the callback, so a style list that
			// arrives later is still used. A failed request also yields the empty string.
			ModelInfo.GetStyleType((KeyValuePair<bool, StyleTypeResponseModel> kvp) => {
				string name = string.Empty;
				if (kvp.Key && null != kvp.Value && null != kvp.Value.body) {
					StyleTypeItemModel style = kvp.Value.body.Find(item => item.id == scene_style_id);
					if (null != style) {
						name = style.scene_style_name;
					}
				}
				if (null != callback) {
					callback(name);
				}
			}, false);
		}

		#endregion

		#region 状态

		public bool IsSupportPanoShare()
		{
			// Any value other than 1, such as 0 or 2, means no panorama sharing.
			return is_pano == 1;
		}

		public long GetRecentOpenTimestamp()
		{
			return recent_open_timestamp;
		}

		/// <summary>
		/// 资源包已在本地样板房目录中
		/// </summary>
		public bool IsDownloaded()
		{
			if (string.IsNullOrEmpty(scene_asset)) {
				return false;
			}
			// The name is lower-cased like the names Download and Open request, so
			// "Room01.unity3d" is looked for as "room01.unity3d".
			return File.Exists(Path.Combine(AppConfig.RoomSceneAssetDirectory, scene_asset.ToLower()));
		}

		public bool IsDownloading()
		{
			return _isDownloading;
		}

		/// <summary>
		/// 下载进度 0..1；1 只在文件写入之后出现
		/// </summary>
		public float GetDownloadProgress()
		{
			return _downloadProgress;
		}

		/// <summary>
		/// 打开时记录的主相机旋转（本地欧拉角）
		/// </summary>
		public Vector3 GetMainCameraOrignalRotation()
		{
			return _mainCameraOrignalRotation;
		}

		/// <summary>
		/// 打开时记录的主相机视野
		/// </summary>
		public float GetMainCameraOrignalFOV()
		{
			return _mainCameraOrignalFOV;
		}

		/// <summary>
		/// 天空盒反射区域与节点的对应表；样板房未加载时为空表
		/// </summary>
		public List<KeyValuePair<SceneReflectionAreaType, Transform>> GetSceneAreaTypeList()
		{
			if (null == _sceneAreaTypeList) {
				// With no mesh root, parent or skybox child there is nothing to scan. An empty
				// list is returned and nothing is cached, so a later call tries again.
				if (null == AppConfig.RoomSceneMeshRoot || null == AppConfig.RoomSceneMeshRoot.parent
					|| null == GameUtility.FindChild(AppConfig.RoomSceneMeshRoot.parent, Constants.sSkybox)) {
					return new List<KeyValuePair<SceneReflectionAreaType, Transform>>();
				}
				// If SkyBoxAreaUtility answers later, this call still returns an empty list, and
				// the cached list serves later calls until Open or Close resets it.
				SkyBoxAreaUtility.GetSkyBoxAreaTranformList(list => {
					_sceneAreaTypeList = list;
				});
			}
			return null != _sceneAreaTypeList ? _sceneAreaTypeList : new List<KeyValuePair<SceneReflectionAreaType, Transform>>();
		}

		#endregion

		#region 缩略图

		/// <summary>
		/// 缩略图：优先用户上次保存的截图 (ClientRoomSceneDataDirectory/&lt;id&gt;.jpg)，
		/// 否则下载服务器缩略图；都缓存到 CacheManager。失败时回调 null
		/// </summary>
		public void GetThumbnail(Action<Texture2D> callback)
		{
			if (null == callback) {
				return;
			}

			string screenshotPath = AppConfig.ClientRoomSceneDataDirectory + id + ".jpg";
			// An empty id skips the screenshot and falls through to the server thumbnail.
			if (!string.IsNullOrEmpty(id) && File.Exists(screenshotPath)) {
				// The key carries the file time, so a newer screenshot is loaded instead of the
				// cached one.
				string screenshotKey = id + "_" + File.GetLastWriteTimeUtc(screenshotPath).Ticks;
				Texture2D cached = _FindThumbnailInCache(screenshotKey);
				if (null == cached) {
					// A screenshot that fails to load is not cached, and the callback gets null;
					// the server thumbnail is not tried in that case.
					cached = _AddThumbnailToCache(screenshotKey, FileUtility.LoadImageFromCache(screenshotPath));
				}
				callback(cached);
				return;
			}

			if (string.IsNullOrEmpty(scene_image)) {
				callback(null);
				return;
			}

			// The thumbnail is cached under its file name without extension, e.g.
			// "img/kitchen.jpg" gives "kitchen", so scenes that share that name share one cache
			// entry.
			string keyName = Path.GetFileNameWithoutExtension(scene_image);
			Texture2D texture = _FindThumbnailInCache(keyName);
			if (null != texture) {
				callback(texture);
				return;
			}

			ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) => {
				if (false == kvp.Key || null == kvp.Value || null == kvp.Value.body || string.IsNullOrEmpty(kvp.Value.body.scene_image)) {
					callback(null);
					return;
				}

				// Path.Combine may join with a backslash on Windows, so backslashes are turned
				// into '/' for the URL: "img" and "k.jpg" give "img/k.jpg".
				string url = Path.Combine(kvp.Value.body.scene_image, scene_image).Replace("\\", "/");
				AssetUtility.LoadImageImmediate(AppConfig.RoomSceneThumbnailDirectory, url, (Texture2D tex2D) => {
					callback(_AddThumbnailToCache(keyName, tex2D));
				});
			}, false);
		}

		private Texture2D _FindThumbnailInCache(string keyName)
		{
			// On a miss, Find returns a default pair whose Value is null, so the result is null.
			return Singleton<CacheManager>.Instance.RoomSceneThumbnailList.Find((KeyValuePair<string, Texture2D> kvp) => {
				return kvp.Key == keyName;
			}).Value;
		}

		private Texture2D _AddThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if (null == tex2D) {
				return null;
			}
			// The texture is set to clamp wrapping, and the cache's entry for the key is returned
			// rather than tex2D itself.
			Singleton<CacheManager>.Instance.AddRoomSceneThumbnailToCache(keyName, TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
			return _FindThumbnailInCache(keyName);
		}

		#endregion

		#region 下载、打开、关闭、重置

		/// <summary>
		/// 下载资源包到本地样板房目录。进度 0..1；没有资源目录或资源名时为 -1
		/// </summary>
		public void Download(Action<float> onProgress)
		{
			// A call made while a download is running returns at once, and its onProgress is never
			// called.
			if (_isDownloading) {
				return;
			}
			_isDownloading = true;
			_downloadProgress = 0f;

			ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) => {
				string remoteDir = (kvp.Key && null != kvp.Value && null != kvp.Value.body) ? kvp.Value.body.scene_asset : null;
				if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(scene_asset)) {
					// Both fields are reset before -1 is reported, so a later Download can start
					// again.
					_isDownloading = false;
					_downloadProgress = 0f;
					if (null != onProgress) {
						onProgress(-1);
					}
					return;
				}

				string url = Path.Combine(remoteDir, scene_asset.ToLower()).Replace("\\", "/");
				AssetUtility.DownloadDataAsync(AppConfig.RoomSceneAssetDirectory, url, null, (float progress) => {
					// 1 is reported only once the file is written (below).
					if (progress < 1f) {
						// Progress is capped below 1, e.g. 0.995 is reported as 0.99, so a
						// progress bar never reads full before the completion callback.
						_downloadProgress = Mathf.Min(progress, 0.99f);
						if (null != onProgress) {
							onProgress(_downloadProgress);
						}
					}
				}, () => {
					_downloadProgress = 1f;
					_isDownloading = false;
					if (null != onProgress) {
						onProgress(1f);
					}
				});
			}, false);
		}

		/// <summary>
		/// 加载资源包并实例化样板房，设置当前场景，恢复保存的方案，统计一次使用，然后回调样板房对象。
		/// 加载失败时关闭加载弹窗并提示，不回调
		/// </summary>
		public void Open(Action<GameObject> onOpened)
		{
			ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) => {
				string remoteDir = (kvp.Key && null != kvp.Value && null != kvp.Value.body) ? kvp.Value.body.scene_asset : null;
				// Lower-cased to match IsDownloaded and Download. The code is the name without
				// extension, e.g. "kitchen01.unity3d" gives "kitchen01".
				string assetName = string.IsNullOrEmpty(scene_asset) ? null : scene_asset.ToLower();
				string assetCode = string.IsNullOrEmpty(assetName) ? null : Path.GetFileNameWithoutExtension(assetName);

				AssetUtility.LoadAssetBundleImmediate(AppConfig.RoomSceneAssetDirectory, remoteDir, assetName, assetCode, null, (UnityEngine.Object asset) => {
					GameObject prefab = asset as GameObject;
					// No AppConfig state has changed on this path, so any scene that is already
					// current stays current.
					if (null == prefab) {
						PopupsManager.Close();
						PopupsManager.ShowToastShortTime("打开样板房失败，找不到资源文件");
						return;
					}

					GameObject room = (GameObject)GameObject.Instantiate(prefab);
					// Removes the "(Clone)" suffix that Instantiate adds, so the object keeps the
					// prefab's name.
					room.name = prefab.name;

					// These are set before GetSceneAreaTypeList below, which reads
					// RoomSceneMeshRoot and returns an empty list while it is null.
					AppConfig.CurrentRoomSceneInstance = this;
					AppConfig.RoomRoot = room.transform;
					AppConfig.RoomSceneMeshRoot = room.transform.Find(Constants.sRoomSceneMesh);
					AppConfig.CurrentAreaTransform = null;

					Camera mainCamera = Camera.main;
					if (null != mainCamera) {
						// Without a main camera, the values from an earlier open are kept, or 60
						// for the field of view if there was none.
						_mainCameraOrignalRotation = mainCamera.transform.localEulerAngles;
						_mainCameraOrignalFOV = mainCamera.fieldOfView;
					}

					// Clearing first makes the area list be rebuilt for this room instead of
					// reusing one from an earlier open.
					_sceneAreaTypeList = null;
					GetSceneAreaTypeList();

					recent_open_timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

					// 恢复本样板房保存的方案
					RoomSceneInfo.Clean();
					RoomSceneInfo.RestoreAreaScheme();

					// 统计使用次数
					ModelInfo.OnStatisticsScene(id, (KeyValuePair<bool, StatisticsSceneResponseModel> result) => {
						long count;
						// Runs in the request callback, possibly after onOpened has been called.
						// use_num is raised only if the count was accepted and the value parses,
						// e.g. "41" becomes "42"; an empty or non-numeric value is left unchanged.
						if (result.Key && long.TryParse(use_num, out count)) {
							use_num = (count + 1).ToString();
						}
					});

					if (null != onOpened) {
						onOpened(room);
					}
				});
			}, false);
		}

		/// <summary>
		/// 保存方案与截图，然后销毁样板房、清空当前场景与撤销记录，再回调
		/// </summary>
		public void Close(Action onClosed)
		{
			// Save needs the current scene for its paths, so the scene is cleared only when the
			// screenshot has been written.
			RoomSceneInfo.Save((Texture2D tex2D) => {
				if (null != AppConfig.RoomRoot) {
					GameObject.Destroy(AppConfig.RoomRoot.gameObject);
				}
				AppConfig.RoomRoot = null;
				AppConfig.RoomSceneMeshRoot = null;
				AppConfig.CurrentAreaTransform = null;
				// The room objects are always cleared, but the current scene is cleared only when
				// it is this instance.
				if (AppConfig.CurrentRoomSceneInstance == this) {
					AppConfig.CurrentRoomSceneInstance = null;
				}
				_sceneAreaTypeList = null;

				Singleton<UndoCommandManager>.Instance.Clear();

				if (null != onClosed) {
					onClosed();
				}
			});
		}

		/// <summary>
		/// 还原为空白方案：还原所有区域的材质，删除保存的方案，清空撤销记录
		/// </summary>
		public void Reset()
		{
			PavingAreaUtility.Reset();

			RoomSceneInfo.Clean();
			// Only the saved <id>.json scheme is deleted. The <id>.jpg screenshot stays, so
			// GetThumbnail keeps showing it.
			FileUtility.Delete(AppConfig.ClientRoomSceneDataDirectory + id + ".json");

			Singleton<UndoCommandManager>.Instance.Clear();
		}

		#endregion
	}
}

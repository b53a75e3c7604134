/*
 * Describes one paving type and fetches its two images, a thumbnail and a mask, through in-memory
 * lists held by the cache manager. Lookups are keyed by the asset name without its extension. On a
 * miss, the remote folder for that image kind is read from the official resource directory, and
 * the image is loaded and passed through texture settings. The image is then added to the cache,
 * and the callback receives the cached entry. Mask mipmap and wrap settings come from this type's
 * string flags.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
	//铺装类型
	public class PavingTypeItemModel : ItemModel
	{
		public string product_type_id;
		public string product_type_code;
		public string paving_category_id;
		public string name;

		public string pave_code;
		public string asset_name;
		public string shader_name;
		public string method_name;
		public string mask_repeat;
		public string mask_mipmap;
		public string display_channel_number;
		public string black_offset;
		public string black_rotation;
		public string red_offset;
		public string red_rotation;
		public string green_offset;
		public string green_rotation;
		public string blue_offset;
		public string blue_rotation;
		public string mask_scale;
		public string mask_offset;
		public string mask_rotation;
		public string paving_thumbnail;
		public string paving_area;

		public bool GetMaskTextureMipmap()
		{
			// Only the exact string "1" enables mipmaps; null, "0" or "true" all give false.
			return this.mask_mipmap == "1";
		}

		public TextureWrapMode GetMaskTextureWrapMode()
		{
			// Any value other than "1", null included, yields Clamp.
			return (this.mask_repeat == "1")
				? TextureWrapMode.Repeat
				: TextureWrapMode.Clamp;
		}

		/**
		 * 下载铺装缩略图
		 */
		public void DownloadThumbnail(Action callback)
		{
			// Only stores the file locally; no texture is created or cached, and the callback
			// takes no argument.
			this._Download(this.paving_thumbnail, AppConfig.PavingThumbnailImageDirectory,
						   AssetType.Thumbnail, callback);
		}

		/**
		 * 加载铺装缩略图
		 */
		public void GetThumbnail(Action<Texture2D> callback)
		{
			this._Load(this.paving_thumbnail, AppConfig.PavingThumbnailImageDirectory,
					   AssetType.Thumbnail, callback);
		}

		/**
		 * 加载铺装图
		 */
		public void GetMaskTexture(Action<Texture2D> callback)
		{
			if (null == callback)
			{
				return;
			}

			if (string.IsNullOrEmpty(this.asset_name))
			{
				callback(null);
				return;
			}

			// The key drops the folder and the extension, e.g. "masks/oak.png" becomes "oak", so
			// two assets sharing a base name share one cache entry.
			string keyName = Path.GetFileNameWithoutExtension(this.asset_name);
			
			Texture2D texture =
				Singleton<CacheManager>.Instance.PavingMaskList.Find((KeyValuePair<string, Texture2D> kvp) => {
				return kvp.Key == keyName;
			}).Value;

			if (texture != null)
			{
				callback(texture);
				return;
			}

			//获取铺装mask贴图
			ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) => {
				if (false == kvp.Key) {
					if (null != callback) {
						callback(null);
					}
					return;
				}

				// Masks are loaded from an asset bundle in the remote mask folder, with pave_code
				// passed alongside the asset name, instead of as a plain image.
				AssetUtility.LoadPaveAssetBundleImmediate(AppConfig.PaveMaskAssetDirectory, kvp.Value.body.paving_mask, this.asset_name, this.pave_code, (Texture2D tex2D) => {
					if (tex2D == null) {
						if (null != callback) {
							callback(null);
						}
						return;
					}
					//缓存贴图
					this._AddToCache(PavingTypeItemModel.AssetType.Mask, keyName, tex2D, callback);
				});
			}, false);
		}

		private void _Download(string assetNameOrURL, string localDir,
							   PavingTypeItemModel.AssetType assetType, Action callback)
		{
			// An empty name counts as done, so the callback still fires and callers waiting on it
			// continue.
			if (string.IsNullOrEmpty(assetNameOrURL)) {
				if (null != callback) {
					callback();
				}
				return;
			}
			
			string fileName = assetNameOrURL;

			//判断本地是否缓存
			if (FileUtility.IsCached(localDir, fileName)) {
				if (null != callback) {
					callback();
				}
				return;
			}

			//下载
			ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) => {
				// When the folder lookup fails, the callback is still called, so callers waiting
				// for completion go on.
				if (false == kvp.Key) {
					if (null != callback) {
						callback();
					}
					return;
				}

				string remoteDir = string.Empty;
				switch(assetType) {
				case (AssetType.Thumbnail):
						remoteDir = kvp.Value.body.paving_thumbnail;
					break;
				case (PavingTypeItemModel.AssetType.Mask):
						remoteDir = kvp.Value.body.paving_mask;
					break;
				}
			
				string compPath = System.IO.Path.Combine(remoteDir, assetNameOrURL);
				// Path.Combine can join with a backslash on Windows, e.g. "paving/thumb" and
				// "oak.jpg" give "paving/thumb\oak.jpg"; the replace turns this into a
				// forward-slash path.
				compPath = compPath.Replace("\\", "/");
				// The callback is handed to the download call instead of being invoked here.
				AssetUtility.DownloadDataAsync(localDir, compPath, null, callback);
			}, false);
		}

		private void _Load(string assetNameOrURL, string localDir, PavingTypeItemModel.AssetType assetType, Action<Texture2D> callback)
		{
			if (null == callback) {
				return;
			}

			if (string.IsNullOrEmpty(assetNameOrURL))
			{
				callback(null);
				return;
			}


			string keyName = Path.GetFileNameWithoutExtension(assetNameOrURL);

			Texture2D texture = null;
			// Thumbnails and masks are kept in separate lists, so the same key can exist in both.
			switch(assetType) {
			case (AssetType.Thumbnail):
					texture = Singleton<CacheManager>.Instance.PavingThumbnailList.Find((KeyValuePair<string, Texture2D> kvp) => {
						return kvp.Key == keyName;
					}).Value;
					break;
			case (AssetType.Mask):
					texture = Singleton<CacheManager>.Instance.PavingMaskList.Find((KeyValuePair<string, Texture2D> kvp) => {
						return kvp.Key == keyName;
					}).Value;
					break;
			}

			if (texture != null)
			{
				callback(texture);
				return;
			}

			//获取官方图片
			ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) => {
				if (false == kvp.Key) {
					// As in _Download, a failed lookup still answers, here with null.
					callback(null);
					return;
				}

				string remoteDir = string.Empty;
				switch(assetType) {
				case (AssetType.Thumbnail):
						remoteDir = kvp.Value.body.paving_thumbnail;
					break;
				case (PavingTypeItemModel.AssetType.Mask):
						remoteDir = kvp.Value.body.paving_mask;
					break;
				}
			
				string compPath = System.IO.Path.Combine(remoteDir, assetNameOrURL);
				compPath = compPath.Replace("\\", "/");
				// Here both kinds are loaded as plain images; GetMaskTexture instead loads masks
				// from an asset bundle.
				AssetUtility.LoadImageImmediate(localDir, compPath, (Texture2D tex2D) => {
					//缓存贴图
					this._AddToCache(assetType, keyName, tex2D, callback);
				});
			}, false);
		}

		/**
		 * 缓存方法
		 */
		private void _AddToCache(PavingTypeItemModel.AssetType assetType, string keyName, Texture2D tex2D, Action<Texture2D> callback)
		{
			// Masks get this type's own mipmap and wrap flags; thumbnails get no mipmaps and
			// Clamp.
			if (assetType == PavingTypeItemModel.AssetType.Mask) {
					Singleton<CacheManager>.Instance
						.AddPavingMaskToCache(keyName, TextureUtility.PaveSetting(tex2D, this.GetMaskTextureMipmap(), this.GetMaskTextureWrapMode()));
					// The callback receives the entry found in the cache by key, not tex2D itself,
					// so it sees whatever is stored under that key.
					callback(Singleton<CacheManager>.Instance.PavingMaskList.Find((KeyValuePair<string, Texture2D> kvp) => {
						return kvp.Key == keyName;
					}).Value);
			} else if (assetType == PavingTypeItemModel.AssetType.Thumbnail) {
					Singleton<CacheManager>.Instance
						.AddPavingThumbnailToCache(keyName, TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
					callback(Singleton<CacheManager>.Instance.PavingThumbnailList.Find((KeyValuePair<string, Texture2D> kvp) => {
						return kvp.Key == keyName;
					}).Value);
			}
		}

		/// <summary>
		/// Selects which remote folder and which cache list an image uses.
		/// </summary>
		private enum AssetType
		{
			Thumbnail = 0,
			Mask = 1
		}

	}
}

/*
 * Describes one panorama scene and manages its local cache folder, which holds a thumbnail and six
 * face images under fixed names (front, back, left, right, up, down). SaveAssetToCache writes
 * those seven files and IsDownloaded counts them. LoadAssetFromCache reads one face back into a
 * texture, and CleanAssetFromCache deletes the folder. The share methods pass the thumbnail URL, a
 * title from the stored company info, the scene URL and the name to the share manager.
 * GetProductList narrows the full product list to the ids in product_ids.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;


namespace com.quavalia.vroom
{
	public class PanoramaItemModel : ItemModel
	{
		public string scene_id;
		public string company_id;
		public string user_id;
		public string product_ids;
		public string name;
		public string clicks_number;
		public string dir;
		public string thumbnail_url;
		public string create_time;
		public string url;


		public PanoramaItemModel()
		{

		}

		//创建本地缓存路径
		public string GetCacheDir()
		{
			// Asking for the path also creates the folder; the trailing slash lets callers append
			// file names directly.
			string dir = AppConfig.PanoramaDirectory + this.scene_id + "/";
			if (!Directory.Exists(dir)) {
				Directory.CreateDirectory(dir);
			}

			return dir;
		}

		public string GetCreationTime()
		{
			return DateTimeUtility.ConvertToUniversalTime(this.create_time);
		}

		/**
		 * 获取缩略图
		 */
		public void GetThumbnail(Action<Texture2D> callback)
		{
			string thumbnailUrl = this.GetThumbnailUrl();
			//加载图片
			AssetUtility.LoadImageImmediate(this.GetCacheDir(), thumbnailUrl, callback);
		}

		/***
		 * 是否已经下载完成(全景 + 缩略图)
		 */
		public bool IsDownloaded()
		{
			string localDir = this.GetCacheDir();
			if (!Directory.Exists(localDir))
			{
				return false;
			}
			string[] files = Directory.GetFiles(localDir);
			// Exactly seven files count as complete, matching the thumbnail plus six faces that
			// SaveAssetToCache writes; a partial write or any extra file makes this false.
			if (files == null || files.Length != 7)
			{
				return false;
			}
			return true;
		}

		/**
		 * 产品列表
		 */
		public void GetProductList(Action<List<GoodsCommonItemModel>> callback)
		{
			if (null == callback)
			{
				return;
			}

			// No ids means no products: the callback gets null and the product list is never
			// fetched.
			if (this.product_ids == null ||
				this.product_ids.Length < 1)
			{
				callback(null);
				return;
			}

			ModelManager.GetAllProducts((List<GoodsCommonItemModel> products) =>
			{
				if (null == products)
				{
					callback(null);
					return;
				}
				if (!string.IsNullOrEmpty(this.product_ids) && this.product_ids.Length > 0)
				{
					// product_ids is split on commas and each piece must equal goods_common_id
					// exactly, e.g. "12,40" keeps products "12" and "40", while "12, 40" would
					// miss "40" because of the space.
					List<string> ids = new List<string>(this.product_ids.Split(','));
					List<GoodsCommonItemModel> listedProducts = products.FindAll((GoodsCommonItemModel item) => {
						return ids.Contains(item.goods_common_id);
					});
					callback(listedProducts);
				}
			});
		}

		private string GetThumbnailUrl()
		{
			return this.thumbnail_url;
		}


		//微信好友分享
		public void ShareToWeChat()
		{
			Singleton<ShareManager>.Instance.ShareUrlToWeChatFriend(this.GetThumbnailUrl(), this.GetShareTitle(), this.url, this.name);
		}

		//分享朋友圈
		public void ShareToWeChatMoment()
		{
			Singleton<ShareManager>.Instance.ShareUrlToWeChatMoment(this.GetThumbnailUrl(), this.GetShareTitle(), this.url, this.name);
		}

		//QQ好友分享
		public void ShareToQQ()
		{
			Singleton<ShareManager>.Instance.ShareUrlToQQ(this.GetThumbnailUrl(), this.GetShareTitle(), this.url, this.name);
		}

		private string GetShareTitle()
		{
			CompanyInfo company = CompanyInfo.Read();
			// Falls back to a fixed title when no company info is stored.
			return (null != company) ? company.company_name : "示例虚拟间全景";
		}

		/**
		 * 分享给浏览器
		 */
		public void ShareToBrowser()
		{
			NativeManager.OpenURL(this.url);
		}

		/**
		 * 分享图片到系统相册
		 */
		public void ShareToAlbum(Texture2D tex2D)
		{
			// The name gets a 14-digit year-to-second stamp, so saves made in different seconds
			// produce different album names.
			string name = this.name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
			Singleton<ShareManager>.Instance.ShareImageToAlbum(tex2D, name, false);
		}

		/**
		 * 缓存UI显示的Asset资源
		 */
		public void SaveAssetToCache(byte[] thumbnailBytes,
									 byte[] frontBytes,
									 byte[] backBytes,
									 byte[] leftBytes,
									 byte[] rightBytes,
									 byte[] upBytes,
									 byte[] downBytes)
		{
			string localDir = this.GetCacheDir();
			if (!Directory.Exists(localDir))
			{
				Directory.CreateDirectory(localDir);
			}
			// The writes are handed to Loom.RunAsync instead of being done inline, so the files
			// may not exist yet when this method returns, and a check made right after can still
			// see fewer than seven.
			Loom.RunAsync(() => {
				//缩略图
				File.WriteAllBytes(localDir + "thumbnail.jpg", thumbnailBytes);

				//全景渲染
				File.WriteAllBytes(localDir + "front.jpg", frontBytes);
				File.WriteAllBytes(localDir + "back.jpg", backBytes);
				File.WriteAllBytes(localDir + "left.jpg", leftBytes);
				File.WriteAllBytes(localDir + "right.jpg", rightBytes);
				File.WriteAllBytes(localDir + "up.jpg", upBytes);
				File.WriteAllBytes(localDir + "down.jpg", downBytes);
			});
		}

		/**
		 * 从本地缓存读取Texture数据
		 */
		public Texture2D LoadAssetFromCache(PanoramaImageType type)
		{
			string localDir = this.GetCacheDir();
			// The enum value's name is used as the file name, so it must match one of the names
			// SaveAssetToCache writes, such as front.jpg.
			string path = localDir + type.ToString() + ".jpg";
			if (!Directory.Exists(localDir) || !File.Exists(path))
			{
				return null;
			}

			// LoadImage resizes the texture to the decoded image's dimensions, so the starting 4x4
			// size does not limit the result; Clamp stops edge samples from wrapping to the
			// opposite side.
			Texture2D tex2D = new Texture2D(4, 4, TextureFormat.RGB24, false);
			byte[] bytes = File.ReadAllBytes(path);
			tex2D.LoadImage(bytes);
			tex2D.wrapMode = TextureWrapMode.Clamp;

			return tex2D;
		}
		
		/**
		 * 清理本地Asset资源缓存
		 */
		public void CleanAssetFromCache()
		{
			string localDir = this.GetCacheDir();
			if (Directory.Exists(localDir))
			{
				// The recursive delete removes every file in the folder; a later GetCacheDir call
				// recreates the folder empty.
				Directory.Delete(localDir, true);
			}
		}

		/**
		 * 全景下载
		 */
		private void _Download(ref int downloaded, float progress, Action<float> onProgress)
		{
			float totalProgress = (downloaded + progress) / 7f;
			if (progress >= 1f) {
				downloaded += 1;
			}
			if (null != onProgress) {
				onProgress(totalProgress);
			}
		}

		/**
		 * 打开全景，用于创建全景
		 */
		public void Open(Action<float> onProgress = null)
		{

		}
		
		/**
		 * 关闭全景，用于删除全景
		 */
		public void Close(Action<float> onProgress = null)
		{

		}
	}
}

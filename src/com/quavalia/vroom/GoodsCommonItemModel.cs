/*
 * Describes one product and loads its images and product type on demand. Every image path goes
 * through _GetProductImageURL, which turns backslashes into forward slashes. The Download methods
 * then save the file into AppConfig.ProductImageDirectory, and the Get methods load it into a
 * Texture2D. Loaded thumbnails and large images are stored in CacheManager under goods_common_id
 * and read back from there on later calls. The product type name comes from a lookup through
 * ModelInfo that runs asynchronously, and the answer arrives through the callback.
 */
using System;
using UnityEngine;
using LitJson;

namespace com.quavalia.vroom
{
    // 商品项模型.
    public class GoodsCommonItemModel : ItemModel
    {
        public string goods_common_id;
        public string goods_name;
        public string goods_price;
        public string goods_horizontal;
        public string goods_vertical;
        public string goods_size;
        public string goods_stc_id;
        public string goods_class_name;
        public string goods_small_image;
        public string goods_large_image;
        /// <summary>
        /// Holds an id that GetProductType matches against ProductTypeItemModel.id.
        /// </summary>
        public string goods_common_use;

        public string goods_url;

        #region 获取详细信息

        // 获取品类名称.
        public string GetCategoryName()
        {
            return this.goods_class_name;
        }

        // 是添加收藏.
        public void IsInFavorite(Action<bool> callback)
        {
            if (callback == null)
            {
                return;
            }
        }

        // 获取产品类型.
        public void GetProductType(Action<string> callback)
        {
            if (callback == null)
            {
                return;
            }

            // The pair's Key tells whether the lookup succeeded, and its Value.body is the list to
            // search; the meaning of the false argument is set by ModelInfo.
            ModelInfo.GetProductType(kvp =>
            {
                // A failed lookup reports null, which callers can tell apart from the empty string
                // used when no entry matches.
                if (kvp.Key == false)
                {
                    callback(null);

                    return;
                }

                // List.Find returns the first matching entry, or null when none matches.
                ProductTypeItemModel productItem = kvp.Value.body.Find(item => item.id == this.goods_common_use);
                string productName = productItem != null ? productItem.name : string.Empty;
                callback(productName);
            }, false);
        }

        #endregion

        #region 产品图片相关操作

        // 下载缩略图.
        public void DownloadThumbnail(Action callback)
        {
            // A missing file name and a file already on disk both count as done, so the callback
            // runs at once and no request is made.
            if (string.IsNullOrEmpty(this.goods_small_image)
                || FileUtility.IsCached(AppConfig.ProductImageDirectory, this.goods_small_image))
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            _GetProductImageURL(this.goods_small_image, url =>
            {
                string directory = AppConfig.ProductImageDirectory;
                // The download goes into the same directory that FileUtility.IsCached checks, so
                // the next call takes the early return.
                AssetUtility.DownloadDataAsync(directory, url, null, callback);
            });
        }

        // 获取商品缩略图.
        public void GetThumbnail(Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }

            // Thumbnails are cached under goods_common_id, so products of the same name keep their own.
            Texture2D tex2D = CacheManager.Instance.ProductThumbnailList.Find(kvp => kvp.Key == this.goods_common_id).Value;
            if (tex2D != null)
            {
                callback(tex2D);
            }
            else
            {
                _GetImage(this.goods_small_image, texture2D =>
                {
                    // Thumbnails are stored without the true flag and with Repeat wrap, while
                    // GetBigImage uses true and Clamp.
                    CacheManager.Instance.AddProductThumbnailToCache(this.goods_common_id, TextureUtility.Setting(texture2D, false, TextureWrapMode.Repeat));
                    // The result is read back from the cache, not taken from the texture just
                    // loaded, so the caller gets whatever the cache holds under that id.
                    callback(CacheManager.Instance.ProductThumbnailList.Find(kvp => kvp.Key == this.goods_common_id).Value);
                });
            }
        }

        // 获取商品缩略图URL.
        public void GetThumbnailUrl(Action<string> callback)
        {
            // A null goods_small_image reaches the callback as null; any other value arrives with
            // its backslashes turned into slashes.
            _GetProductImageURL(this.goods_small_image, callback);
        }

        // 下载商品小图.
        public void DownloadSmallImage(Action callback)
        {
            // As in DownloadThumbnail, an empty file name completes at once.
            string filename = this.goods_small_image;
            if (string.IsNullOrEmpty(filename) || FileUtility.IsCached(AppConfig.ProductImageDirectory, filename))
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            _GetProductImageURL(filename, url =>
            {
                string directory = AppConfig.ProductImageDirectory;
                AssetUtility.DownloadDataAsync(directory, url, null, callback);
            });
        }

        // 下载商品大图.
        public void DownloadBigImage(Action callback)
        {
            string filename = this.goods_large_image;
            // This follows the same rule as DownloadSmallImage, but it checks the large image file
            // name.
            if (string.IsNullOrEmpty(filename) || FileUtility.IsCached(AppConfig.ProductImageDirectory, filename))
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            _GetProductImageURL(filename, url =>
            {
                string directory = AppConfig.ProductImageDirectory;
                AssetUtility.DownloadDataAsync(directory, url, null, callback);
            });
        }

        // 获取商品大图.
        public void GetBigImage(Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }

            // The large image cache is separate from the thumbnail cache, though both use
            // goods_common_id as the key.
            Texture2D tex2D = CacheManager.Instance.ProductImageList.Find(kvp => kvp.Key == this.goods_common_id).Value;
            if (tex2D != null)
            {
                callback(tex2D);
            }
            else
            {
                _GetImage(this.goods_large_image, texture2D =>
                {
                    // When the image fails to load, nothing is cached and the callback is never
                    // called.
                    if (texture2D != null)
                    {
                        CacheManager.Instance.AddProductImageToCache(this.goods_common_id, TextureUtility.Setting(texture2D, true, TextureWrapMode.Clamp));
                        callback(CacheManager.Instance.ProductImageList.Find(kvp => kvp.Key == this.goods_common_id).Value);
                    }
                });
            }
        }

        // 获取商品工程案例图.
        public void GetCaseImage(string url, Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }

            // Case images come from their own directory and a URL the caller supplies, and nothing
            // here caches them.
            AssetUtility.LoadImage(AppConfig.ProductCaseImageDirectory, url, texture2D =>
            {
                callback(TextureUtility.Setting(texture2D, false, TextureWrapMode.Repeat));
            });
        }

        #endregion

        // 获取图片.
        private void _GetImage(string filename, Action<Texture2D> callback)
        {
            _GetProductImageURL(filename, url =>
            {
                // The image URL is loaded from the product image directory, so the file name has
                // to match the one the Download methods saved.
                AssetUtility.LoadImageImmediate(AppConfig.ProductImageDirectory, url, callback);
            });
        }

        // 获取商品图片URL.
        private void _GetProductImageURL(string filename, Action<string> callback)
        {
            if (callback == null)
            {
                return;
            }

            // A null name goes to the callback unchanged, while an empty string passes through as
            // an empty URL.
            if (filename == null)
            {
                callback(null);
                return;
            }

            string url = filename;
            // Each backslash becomes a slash, so "img\a\1.jpg" becomes "img/a/1.jpg".
            url = url.Replace("\\", "/");
            callback(url);
        }
    }
}

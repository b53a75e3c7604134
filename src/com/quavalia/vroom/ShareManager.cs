/*
 * Singleton MonoBehaviour that shares images and links through the ShareSDK component and saves
 * pictures to the album or the desktop. Awake adds the SDK component and sets the result handler,
 * and this has to happen before any share call. The public per-platform methods all lead through
 * ShareLocalImage, ShareUrlImage or ShareURL to ShareContent. ShareContent stops with a toast when
 * the QQ or WeChat client is missing, and otherwise builds the SDK content for the chosen content
 * type. Local image shares and album saves also call _ShareRecord, which gathers the product ids
 * of the visible schemes. The outcome of each share arrives later in _ShareResultHandler, which
 * only prints it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace com.quavalia.vroom
{
    // 分享管理器.
    public class ShareManager : Singleton<ShareManager>
    {
        // 分享组件.
        private cn.sharesdk.unity3d.ShareSDK _shareSDK = null;

        private void Awake()
        {
            // The SDK component is added to this singleton's own GameObject, so it lives as long
            // as the manager does.
            _shareSDK = gameObject.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
            // Every result from the SDK, whether success, failure or cancel, goes to
            // _ShareResultHandler.
            _shareSDK.shareHandler = _ShareResultHandler;
        }

        #region 分享到微信

        // 分享本地图片到微信好友.
        public void ShareLocalImageToWeChatFriend(string imagePath)
        {
            ShareLocalImage(cn.sharesdk.unity3d.PlatformType.WeChat, imagePath);
            // The record is made right after the share request is handed over, before any result
            // is known, and even when ShareContent returned early because no client is installed.
            _ShareRecord(SharePlatformType.WechatFriend);
        }

        // 分享本地图片到微信朋友圈.
        public void ShareLocalImageToWeChatMoment(string imagePath)
        {
            ShareLocalImage(cn.sharesdk.unity3d.PlatformType.WeChatMoments, imagePath);
            _ShareRecord(SharePlatformType.WechatMoment);
        }

        // 分享图片URL到微信好友.
        public void ShareUrlImageToWeChatFriend(string imageUrl)
        {
            // Shares of image URLs and web links are not recorded; only local image shares and
            // album saves call _ShareRecord.
            ShareUrlImage(cn.sharesdk.unity3d.PlatformType.WeChat, imageUrl);
        }

        // 分享URL到微信好友.
        public void ShareUrlToWeChatFriend(string thumbnailUrl, string title, string url, string text)
        {
            ShareURL(cn.sharesdk.unity3d.PlatformType.WeChat, thumbnailUrl, title, url, text);
        }

        // 分享图片URL到微信朋友圈.
        public void ShareUrlImageToWeChatMoment(string imageUrl)
        {
            ShareUrlImage(cn.sharesdk.unity3d.PlatformType.WeChatMoments, imageUrl);
        }

        // 分享URL到微信朋友圈.
        public void ShareUrlToWeChatMoment(string thumbnailUrl, string title, string url, string text)
        {
            ShareURL(cn.sharesdk.unity3d.PlatformType.WeChatMoments, thumbnailUrl, title, url, text);
        }

        #endregion

        #region 分享到QQ好友

        // 分享本地图片到QQ好友.
        public void ShareLocalImageToQQ(string imagePath)
        {
            ShareLocalImage(cn.sharesdk.unity3d.PlatformType.QQ, imagePath);
            _ShareRecord(SharePlatformType.QQFriend);
        }

        // 分享图片URL到QQ好友.
        public void ShareUrlImageToQQ(string imageUrl)
        {
            ShareUrlImage(cn.sharesdk.unity3d.PlatformType.QQ, imageUrl);
        }

        // 分享URL到QQ好友.
        public void ShareUrlToQQ(string thumbnailUrl, string title, string url, string text)
        {
            ShareURL(cn.sharesdk.unity3d.PlatformType.QQ, thumbnailUrl, title, url, text);
        }

        #endregion

        // 保存方案到相册.
        public void ShareImageToAlbum(Texture2D tex2D, string filenameWithoutExtension = null, bool isRecord = true)
        {
            // Mobile builds hand the texture to the native gallery. Windows writes a JPG file to
            // the desktop. On any other platform nothing is saved, but the record step below still
            // runs.
            if (Application.isMobilePlatform)
            {
                NativeManager.SaveToGallery(tex2D);
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // The folder is created on the desktop under the product name, for example
                // "Desktop\MyApp".
                string directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + Application.productName;
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Without a given name, the file is named from the current time to the second (14
                // digits), so two saves in the same second write to the same path, and
                // File.WriteAllBytes overwrites the earlier file.
                string filename = !string.IsNullOrEmpty(filenameWithoutExtension) ? filenameWithoutExtension : DateTime.Now.ToString("yyyyMMddHHmmss");
                string path = directory + "\\" + filename + ".jpg";
                // The texture is encoded to JPG at quality 100, which is the highest setting.
                File.WriteAllBytes(path, tex2D.EncodeToJPG(100));
                PopupsManager.ShowToastShortTime("方案已保存到“桌面->" + Application.productName + "”文件夹");
            }

            // Callers that save images for their own use pass false so the save is not recorded as
            // a share.
            if (isRecord)
            {
                _ShareRecord(SharePlatformType.LocalAlbum);
            }
        }

        // 分享本地图片.
        public void ShareLocalImage(cn.sharesdk.unity3d.PlatformType platformType, string imagePath)
        {
            // A local image needs no title, link or text, so empty strings are passed for them.
            ShareContent(platformType, imagePath, ShareContentType.LocalImage, string.Empty, string.Empty, string.Empty);
        }

        // 分享图片URL.
        public void ShareUrlImage(cn.sharesdk.unity3d.PlatformType platformType, string imageUrl)
        {
            ShareContent(platformType, imageUrl, ShareContentType.UrlImage, string.Empty, string.Empty, string.Empty);
        }

        // 分享URL.
        public void ShareURL(cn.sharesdk.unity3d.PlatformType platformType, string thumbnailUrl, string title, string url, string text)
        {
            // The thumbnail URL is passed as the image argument of ShareContent; the page link
            // travels as titleUrl.
            ShareContent(platformType, thumbnailUrl, ShareContentType.Url, title, url, text);
        }

        // 分享内容.
        public void ShareContent(cn.sharesdk.unity3d.PlatformType platformType, string imagePathOrUrl, ShareContentType type, string title = "", string titleUrl = "", string text = "")
        {
            // The installed-client check covers only QQ, WeChat and WeChat Moments; any other
            // platform goes straight to the SDK.
            if (platformType == cn.sharesdk.unity3d.PlatformType.QQ
                && !_shareSDK.IsClientValid(cn.sharesdk.unity3d.PlatformType.QQ))
            {
                PopupsManager.ShowToastShortTime("该手机尚未安装“QQ”！");

                return;
            }
            else if (platformType == cn.sharesdk.unity3d.PlatformType.WeChatMoments
                && !_shareSDK.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChatMoments))
            {
                PopupsManager.ShowToastShortTime("该手机尚未安装“微信”！");

                return;
            }
            else if (platformType == cn.sharesdk.unity3d.PlatformType.WeChat
                && !_shareSDK.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat))
            {
                PopupsManager.ShowToastShortTime("该手机尚未安装“微信”！");

                return;
            }

            cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
            // The share type follows the content type: both image kinds become ContentType.Image,
            // and a link becomes ContentType.Webpage.
            switch (type)
            {
                case ShareContentType.LocalImage:
                    content.SetImagePath(imagePathOrUrl);
                    content.SetShareType((int)cn.sharesdk.unity3d.ContentType.Image);
                    break;

                case ShareContentType.UrlImage:
                    content.SetImageUrl(imagePathOrUrl);
                    content.SetShareType((int)cn.sharesdk.unity3d.ContentType.Image);
                    break;

                case ShareContentType.Url:
                    content.SetTitle(title);
                    content.SetText(text);
                    content.SetImageUrl(imagePathOrUrl);
                    // On Android, WeChat targets take the page link through SetUrl and QQ takes it
                    // through SetTitleUrl. On iOS the link always goes through SetUrl and the
                    // image is also set as the thumbnail. Other platforms send only the title,
                    // text and image.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (platformType == cn.sharesdk.unity3d.PlatformType.WeChat
                            || platformType == cn.sharesdk.unity3d.PlatformType.WeChatMoments)
                        {
                            content.SetUrl(titleUrl);
                        }
                        else if (platformType == cn.sharesdk.unity3d.PlatformType.QQ)
                        {
                            content.SetTitleUrl(titleUrl);
                        }
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        content.SetThumbImageUrl(imagePathOrUrl);
                        content.SetUrl(titleUrl);
                    }

                    content.SetShareType((int)cn.sharesdk.unity3d.ContentType.Webpage);
                    break;

                // An unknown content type sends the content with no fields and no share type set.
                default:
                    break;
            }

            // The result arrives later through the shareHandler set in Awake.
            _shareSDK.ShareContent(platformType, content);
        }

        // 记录分享数据.
        private void _ShareRecord(SharePlatformType shareType, Texture2D tex2D = null, string[] areaIds = null, string desc = null)
        {
            List<string> productIdList = new List<string>();
            // The stored room scene info is read fresh on every call.
            RoomSceneInfo info = RoomSceneInfo.Read();
            if (info.List != null)
            {
                foreach (RoomSceneSchemeModel scheme in info.List)
                {
                    // Only schemes that are shown and have a product list count, and each
                    // goods_common_id is kept once, so one product in two schemes gives one id.
                    if (scheme.ProductList != null && scheme.IsShow)
                    {
                        foreach (GoodsCommonItemModel product in scheme.ProductList)
                        {
                            // A channel of the pattern without a product is an empty place.
                            if (product != null && !productIdList.Contains(product.goods_common_id))
                            {
                                productIdList.Add(product.goods_common_id);
                            }
                        }
                    }
                }
            }

            // With no current room scene the method stops here, and it shows the failure toast
            // only for album saves.
            if (AppConfig.CurrentRoomSceneInstance == null)
            {
                if (shareType == SharePlatformType.LocalAlbum)
                {
                    PopupsManager.ShowToastShortTime("分享失败");
                }

                return;
            }
        }

        // 分享的回调方法.
        private void _ShareResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
        {
            // Each branch only prints: a success prints the result as JSON, and a failure prints
            // the SDK's error_code and error_msg entries.
            if (state == cn.sharesdk.unity3d.ResponseState.Success)
            {
                print("share result :");
                print(MiniJSON.jsonEncode(result));
            }
            else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
            {
                print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
            }
            else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
            {
                print("cancel !");
            }
        }
    }
}

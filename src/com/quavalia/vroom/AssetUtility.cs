/*
 * Static helpers that fetch remote files, images and asset bundles into a local directory and
 * reuse a local copy when one exists. There are two paths. DownloadDataAsync uses WebClient
 * instances tracked in _webClientList, which ClearWebClientList cancels. The Load and Download
 * family wraps the coroutine _LoadFromCacheOrDownload in a Task that is either built to start at
 * once or queued through DownloadManager. Local file names come from the URL, and when a version
 * is given, _CleanUnusedAssetFromCache deletes the cached copy before new bytes are written.
 * Bundle loaders decrypt a TextAsset from the downloaded bundle and load the real asset from a
 * second, in-memory bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;

namespace com.quavalia.vroom
{
    public sealed class AssetUtility
    {
        /// <summary>
        /// Clients whose downloads are in progress. An entry leaves on success or on a final
        /// failure, and ClearWebClientList cancels and drops all of them.
        /// </summary>
        private static List<WebClient> _webClientList = new List<WebClient>();
        /// <summary>
        /// URLs currently being fetched by _LoadFromCacheOrDownload; each is added before its WWW
        /// request and removed after the request ends.
        /// </summary>
        private static List<String> _urlList = new List<string>();

        public static void ClearWebClientList()
        {
            if (_webClientList != null)
            {
                _webClientList.ForEach(item =>
                {
                    item.CancelAsync();
                });

                // The list is emptied even though completion handlers of the cancelled clients may
                // still run later; their Remove calls then find nothing.
                _webClientList.Clear();
            }
        }

        /// <summary>
        /// 下载资源包
        /// </summary>
        /// <param name="localDir">存储目录</param>
        /// <param name="remoteDir">远端目录</param>
        /// <param name="assetName">资源名</param>
        /// <param name="version">版本</param>
        public static void DownloadDataAsync(string localDir, string remoteDir, string assetName, string version, Action<float> onProgress, bool toLower = true)
        {
            // A progress value of -1 tells the caller that no download was started.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName))
            {
                if(onProgress != null)
                {
                    onProgress.Invoke(-1);
                }

                return;
            }

            // Example: remoteDir "remote/bundles" and assetName "Room.unity3d" give
            // "remote/bundles/room.unity3d"; Replace turns any backslash that Path.Combine inserts
            // into a forward slash.
            string assetNameFormat = toLower ? assetName.ToLower() : assetName;
            var url = Path.Combine(remoteDir, assetNameFormat);
            url = url.Replace("\\", "/");

            // Resolves to the onProgress overload, so no finish callback is passed on.
            DownloadDataAsync(localDir, url, version, onProgress);
        }

        public static void DownloadDataAsync(string localDir, string url, string version, Action onFinished)
        {
            DownloadDataAsync(localDir, url, version, null, onFinished);
        }

        public static void DownloadDataAsync(string localDir, string url, string version, Action<float> onProgress)
        {
            DownloadDataAsync(localDir, url, version, onProgress, null);
        }

        public static void DownloadDataAsync(string localDir, string url, string version, Action<float> onProgress, Action onFinished)
        {
            // The local file name is only the URL's last segment, so two URLs that end in the same
            // name share one local file.
            string fileName = Path.GetFileName(url);
            string localPath = Path.Combine(localDir, fileName);

            // A file already on disk counts as a finished download: progress 1 and onFinished are
            // reported synchronously, no request is made and the version is not checked.
            if (File.Exists(localPath))
            {
                if (onProgress != null)
                {
                    onProgress.Invoke(1);
                }

                if (onFinished != null)
                {
                    onFinished.Invoke();
                }

                return;
            }

            var client = new WebClient();
            var count = 0f;

            client.DownloadDataCompleted += (sender, e) =>
            {
                var localFile = new FileInfo(localPath);

                //File may be corrupted , remove it
                if (localFile.Exists && localFile.Length < 1)
                {
                    localFile.Delete();
                }

                // Success clears the versioned cached copy, writes the bytes, runs onFinished and
                // takes the client out of the list.
                if (e.Error == null && e.Result != null && e.Result.Length > 0)
                {
                    _CleanUnusedAssetFromCache(version, url, localDir);

                    File.WriteAllBytes(localPath, e.Result);

                    if (onFinished != null)
                    {
                        onFinished.Invoke();
                    }

                    var item = _webClientList == null ? null : _webClientList.Find(v => v == client);

                    if (item != null)
                    {
                        item.CancelAsync();
                        _webClientList.Remove(item);
                    }
                }
                else if (!e.Cancelled && !(e.Error is WebException && ((WebException)e.Error).Status == WebExceptionStatus.ProtocolError))
                {
                    // Started again after a network failure; a cancelled download, or one the
                    // server answered with an error, is not.
                    count = 0f;
                    // The retry reuses the same client, so it stays in _webClientList and is not
                    // disposed on this pass.
                    client.CancelAsync();
                    client.DownloadDataAsync(new Uri(url));
                    return;
                }
                else
                {
                    // Cancelled or server-rejected downloads are dropped without calling
                    // onFinished or reporting failure through onProgress.
                    _webClientList.Remove(client);
                }

                client.Dispose();
            };

            client.DownloadProgressChanged += ((sender, e) =>
            {
                count = e.BytesReceived;

                if (onProgress != null)
                {
                    // count is a float, so the division is done in floating point: 512 of 2048
                    // bytes reports 0.25.
                    onProgress.Invoke(count / e.TotalBytesToReceive);
                }
            });

            client.DownloadDataAsync(new Uri(url));

            // Added after the request starts; from here on ClearWebClientList can cancel it.
            _webClientList.Add(client);
        }


        /// <summary>
        /// //立即开始下载（优先级较高）
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="url"></param>
        public static void DownloadImmediate(string localDir, string url, string version = null, Action<float> onProgress = null)
        {
            Download(localDir, url, version, onProgress, true);
        }

        /// <summary>
        /// Calls LoadFromCacheOrDownload with no WWW callback. The versioned cache cleanup runs
        /// only when a fresh download succeeds, just before its bytes are written.
        /// </summary>
        public static void Download(string localDir, string url, string version = null, Action<float> onProgress = null, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            string fileName = Path.GetFileName(url);
            string localPath = Path.Combine(localDir, fileName);

            LoadFromCacheOrDownload(url, localPath, null, onProgress, () =>
            {
                _CleanUnusedAssetFromCache(version, url, localDir);
            },
            immediateStart);
        }


        public static void DownloadAssetBundleImmediate(string localDir, string remoteDir, string assetName, string version, Action<float> onProgress)
        {
            DownloadAssetBundle(localDir, remoteDir, assetName, version, onProgress, true);
        }



        public static void DownloadAssetBundle(string localDir, string remoteDir, string assetName, string version, Action<float> onProgress, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName))
            {
                return;
            }

            // The asset name is always lower-cased here, unlike LoadAssetBundle, which keeps
            // assetName as given.
            var assetNameFormat = assetName.ToLower();
            var url = Path.Combine(remoteDir, assetNameFormat);
            url = url.Replace("\\", "/");

            Download(localDir, url, version, onProgress, immediateStart);
        }

        public static void LoadImageImmediate(string localDir, string url, Action<Texture2D> callback, string version = null)
        {
            LoadImage(localDir, url, callback, version, true);
        }

        public static void LoadImage(string localDir, string url, Action<Texture2D> callback, string version = null, bool immediateStart = false)
        {
            Load(localDir, url, www =>
            {
                if (callback != null)
                {
                    // A failed load still calls back, with a null texture.
                    Texture2D tex = www == null ? null : www.texture;
                    callback(tex);
                }
            }, version, immediateStart);
        }

        public static void LoadAssetBundleImmediate(string localDir, string remoteDir, string assetName, string assetCode, string version, Action<UnityEngine.Object> callback)
        {
            LoadAssetBundle(localDir, remoteDir, assetName, assetCode, version, callback, true);
        }

        public static void LoadPaveAssetBundleImmediate(string localDir, string remoteDir, string assetName, string assetCode, Action<Texture2D> callback)
        {
            LoadPaveAssetBundle(localDir, remoteDir, assetName, assetCode, callback, true);
        }

        public static void LoadPaveAssetBundle(string localDir, string remoteDir, string assetName, string assetCode, Action<Texture2D> callback, bool immediateStart = false)
        {
            // Missing inputs are answered with null at once, so the caller always gets a callback.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName) || string.IsNullOrEmpty(assetCode))
            {
                if (callback != null)
                {
                    callback(null);
                }

                return;
            }

            var url = Path.Combine(remoteDir, assetName);
            url = url.Replace("\\", "/");

            Load(localDir, url, www =>
            {
                if (callback != null)
                {
                    if (www != null)
                    {
                        // The asset code is lower-cased for pave lookups only. The version passed
                        // to Load is null, so a cached pave bundle is never cleaned up by this
                        // path.
                        _LoadPaveAssetFromAssetBundle(assetCode.ToLower(), www.assetBundle, callback);
                    }
                    else
                    {
                        callback(null);
                    }
                }
            }, null, immediateStart);
        }

        public static void LoadAssetBundle(string localDir, string remoteDir, string assetName, string assetCode, string version, Action<UnityEngine.Object> callback, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName) || string.IsNullOrEmpty(assetCode))
            {
                if (callback != null)
                {
                    callback(null);
                }

                return;
            }

            var url = Path.Combine(remoteDir, assetName);
            url = url.Replace("\\", "/");

            Load(localDir, url, www =>
            {
                if (callback != null)
                {
                    if (www != null)
                    {
                        _LoadAssetFromAssetBundle(assetCode, www.assetBundle, callback);
                    }
                    else
                    {
                        callback(null);
                    }
                }
            }, version, immediateStart);
        }

        public static void LoadImmediate(string localDir, string url, Action<WWW> callback, string version = null)
        {
            Load(localDir, url, callback, version, true);
        }

        public static void Load(string localDir, string url, Action<WWW> callback, string version = null, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                if (callback != null)
                {
                    callback(null);
                }

                return;
            }

            string fileName = string.Empty;

            // URLs with this resize query get a cache name that includes the width. Example:
            // "a/b/pic.jpg?imageView2/0/w/300/h/200" gives prefix "a/b/pic.jpg", key "300" and
            // file name "pic_300.jpg", so each width is cached separately.
            const string urlKey = "?imageView2/0/w/";
            int imageView2Length = urlKey.Length;

            if (url.Contains(urlKey))
            {
                var imageView2KeyPos = url.IndexOf(urlKey);

                var prefix = url.Substring(0, imageView2KeyPos);
                var name = Path.GetFileNameWithoutExtension(prefix);
                var extension = Path.GetExtension(prefix);
                var key = url.Substring(imageView2KeyPos + imageView2Length).Split('/')[0];

                fileName = name + '_' + key + extension;
            }
            else
            {
                // Without the query, the last URL segment is the file name.
                fileName = Path.GetFileName(url);
            }

            string localPath = Path.Combine(localDir, fileName);

            LoadFromCacheOrDownload(url, localPath, callback, null, () =>
            {
                _CleanUnusedAssetFromCache(version, url, localDir);
            },
            immediateStart);
        }

        public static void LoadFromCacheOrDownloadImmediate(string url, string localPath, Action<WWW> callback, Action<float> onProgress = null, Action onFinished = null)
        {
            LoadFromCacheOrDownload(url, localPath, callback, onProgress, onFinished, true);
        }

        public static void LoadFromCacheOrDownload(string url, string localPath, Action<WWW> callback, Action<float> onProgress = null, Action onFinished = null, bool immediateStart = false)
        {
            // When immediateStart is true the Task is only constructed here and is not passed to
            // DownloadManager; otherwise DownloadManager receives it.
            var task = new Task(_LoadFromCacheOrDownload(url, localPath, callback, onProgress, onFinished), immediateStart);

            if (!immediateStart)
            {
                Singleton<DownloadManager>.Instance.Download(task);
            }
        }

        private static void _CleanUnusedAssetFromCache(string version, string url, string localDir)
        {
            // Without a version nothing is deleted, so callers that pass no version keep whatever
            // is cached.
            if (string.IsNullOrEmpty(version))
            {
                return;
            }

            string fileName = Path.GetFileName(url);
            // The path is built by plain concatenation, so localDir must end with a separator to
            // name the same file that the loaders write.
            string localPath = localDir + fileName;

            if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }
        }

        private static IEnumerator _LoadFromCacheOrDownload(string url, string localPath, Action<WWW> callback, Action<float> onProgress = null, Action onFinished = null)
        {
            string path = string.Empty;
            bool isWrite = false;

            // An uncached file is fetched from the URL and marked for writing, but only when
            // online. A cached file is read through a file-protocol path and is never rewritten.
            if (!FileUtility.IsCached(localPath))
            {
                if (NetworkUtility.HasNetworkConnection)
                {
                    path = url;
                    isWrite = true;
                }
                else
                {
                    if (callback != null)
                    {
                        callback(null);
                    }

                    // With no network the caller gets null and the user sees a short toast, and no
                    // request is made.
                    PopupsManager.ShowToastShortTime("联网失败，请检查网络连接是否正常！");
                    yield break;
                }

                // If a request for the same URL is already running, this waits one frame and then
                // continues.
                if (_urlList.Contains(url))
                {
                    yield return null;
                }

                _urlList.Add(url);
            }
            else
            {
                path = FileUtility.AddFileProtocoPrefixTo(localPath);
                isWrite = false;
            }

            if (string.IsNullOrEmpty(path))
            {
                if (callback != null)
                {
                    callback(null);
                }

                DebugLog.LogError("url或localPath不存在...");

                yield break;
            }

            var www = new WWW(path);
            // The coroutine resumes once the WWW request has finished.
            yield return www;

            while (!www.isDone)
            {
                if (onProgress != null)
                {
                    onProgress(www.progress);
                }
            }

            if (onProgress != null)
            {
                onProgress(1);
            }

            // On success a fresh download runs onFinished, the versioned cleanup, before
            // WriteToCache, so the old file is removed and then replaced by the new bytes. On
            // error the caller gets null.
            if (string.IsNullOrEmpty(www.error))
            {
                if (isWrite)
                {
                    if (onFinished != null)
                    {
                        onFinished();
                    }

                    FileUtility.WriteToCache(localPath, www.bytes);
                }

                if (callback != null)
                {
                    callback(www);
                }
            }
            else
            {
                DebugLog.LogError(www.error);

                if (callback != null)
                {
                    callback(null);
                }
            }

            // One entry for the URL is removed, whatever the outcome.
            if (_urlList.Contains(url))
            {
                _urlList.Remove(url);
            }
        }

        private static void _LoadAssetFromAssetBundle(string assetName, AssetBundle assetBundle, Action<UnityEngine.Object> callback)
        {
            if (callback == null)
            {
                return;
            }

            // The downloaded bundle holds a TextAsset named after the asset, and its bytes are a
            // second, encrypted bundle.
            var encryptedAsset = assetBundle == null ? null : assetBundle.LoadAsset<TextAsset>(assetName);
            if (encryptedAsset == null)
            {
                if (assetBundle != null) assetBundle.Unload(true);
                callback(null);
                return;
            }

            byte[] bytes = CryptographyUtility.DecryptDES(encryptedAsset.bytes);

            Resources.UnloadAsset(encryptedAsset);
            // The outer bundle is unloaded with true once its bytes are decrypted, since only the
            // decrypted bytes are used from here.
            assetBundle.Unload(true);
            var decryptedBundle = AssetBundle.LoadFromMemory(bytes);
            UnityEngine.Object asset = decryptedBundle.LoadAsset(assetName);
            callback(asset);
            // Unloading the decrypted bundle with false after the callback frees the bundle but
            // leaves the loaded asset usable by the caller.
            decryptedBundle.Unload(false);
        }

        private static void _LoadPaveAssetFromAssetBundle(string assetName, AssetBundle assetBundle, Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }

            var encryptedAsset = assetBundle == null ? null : assetBundle.LoadAsset<TextAsset>(assetName);
            if (encryptedAsset == null)
            {
                if (assetBundle != null) assetBundle.Unload(true);
                callback(null);
                return;
            }

            byte[] bytes = CryptographyUtility.DecryptDES(encryptedAsset.bytes);

            Resources.UnloadAsset(encryptedAsset);
            assetBundle.Unload(true);
            var decryptedBundle = AssetBundle.LoadFromMemory(bytes);
            // Same steps as _LoadAssetFromAssetBundle, except that the asset is loaded as a
            // Texture2D.
            Texture2D asset = decryptedBundle.LoadAsset<Texture2D>(assetName);
            callback(asset);
            decryptedBundle.Unload(false);
        }
    }
}

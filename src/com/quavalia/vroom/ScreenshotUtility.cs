/*
 * Produces screenshots and cube-map faces as Texture2D objects and can also write them to disk as
 * JPG or PNG. Each capture waits for the end of the frame so it reads a fully rendered image, and
 * callers start the coroutines through CoroutineManager.Excute or yield them. Camera-based capture
 * renders a list of cameras, in depth order, into one temporary RenderTexture, reads it back and
 * then detaches the cameras. CubmapGenerator drives that path six times with the non-UI cameras
 * turned to each axis at a 90-degree field of view, then restores their settings.
 * CaptureScreenWithUICamera renders a UI region through a temporary copy of the UI camera.
 */
namespace com.quavalia.vroom
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public sealed class ScreenshotUtility
    {
        #region ================================ Capture Screen ================================
        /// <summary>
        /// 截全屏
        /// </summary>
        /// <param name="path">保存路径</param>
        /// <param name="callback">截图回调</param>
        /// <param name="superSize"></param>
        /// <returns></returns>
        public static IEnumerator CaptureScreen(string path, System.Action<Texture2D> callback = null, int superSize = 0)
        {
            // The screenshot must be taken after rendering finishes for the frame, which this wait
            // guarantees.
            yield return new WaitForEndOfFrame();
            // The capture writes its file later, so an old file is removed first and the read
            // waits until the new one is there.
            File.Delete(path);
            Application.CaptureScreenshot(path, superSize);

            if (callback != null)
            {
                // The file only appears once the capture has completed, so the loop yields one
                // frame at a time until it exists.
                while (!File.Exists(path))
                    yield return null;

                byte[] imgData = File.ReadAllBytes(path);
                int width = Screen.width;
                int height = Screen.height;

                // A superSize of 0 or 1 keeps the screen size, while superSize 2 on a 1280x720
                // screen allocates 2560x1440. LoadImage then resizes the texture to the decoded
                // image in any case.
                if (superSize > 1)
                {
                    width *= superSize;
                    height *= superSize;
                }

                Texture2D tex2d = new Texture2D(width, height, TextureFormat.RGB24, false);
                tex2d.LoadImage(imgData);
                if (callback != null)
                    callback(tex2d);
            }
        }

        /// <summary>
        /// 截区域
        /// </summary>
        /// <param name="path">保存路径(保存为文件时才需要提供)</param>
        /// <param name="rect">区域</param>
        /// <param name="isSave">是否保存为文件</param>
        /// <param name="callback">截图回调(保存文件时赋值等于null)</param>
        /// <param name="superSize"></param>
        /// <returns></returns>
        public static IEnumerator CaptureArea(string path, Rect rect, bool isSave = false, System.Action<Texture2D> callback = null, int superSize = 0, ImageFormatType imageFormat = ImageFormatType.JPG)
        {
            yield return new WaitForEndOfFrame();
            // Only width and height are scaled and the origin stays. For example, (100,50,200,100)
            // with superSize 2 becomes (100,50,400,200), still read from the current screen
            // buffer.
            if (superSize > 1)
                rect = new Rect(rect.x, rect.y, rect.width * superSize, rect.height * superSize);

            int width = Mathf.FloorToInt(rect.width);
            Texture2D tex2D = new Texture2D(width, Mathf.FloorToInt(rect.height), TextureFormat.RGB24, false);
            // ReadPixels copies from the active render target, here the screen, into the texture
            // at (0,0). Apply uploads the pixels so the texture can be used for rendering.
            tex2D.ReadPixels(rect, 0, 0);
            tex2D.Apply();

            if (isSave)
            {
                // Any other ImageFormatType writes nothing; JPG is encoded at quality 100.
                if (imageFormat == ImageFormatType.PNG)
                    File.WriteAllBytes(path, tex2D.EncodeToPNG());
                else if (imageFormat == ImageFormatType.JPG)
                    File.WriteAllBytes(path, tex2D.EncodeToJPG(100));
            }

            if (callback != null)
                callback(tex2D);
        }
        #endregion

        #region ================================ Capture Rect ================================
        /// <summary>
        /// Captures the full screen from every camera except the UI camera and saves it as
        /// Screenshot.jpg in the screenshot directory. When a current room scene exists, its
        /// is_pano value decides the widescreen flag, with 1 meaning full width. In that case
        /// resetView also puts every listed camera back to the scene's original rotation and field
        /// of view before capturing.
        /// </summary>
        public static void CaptureScreenWithoutUI(System.Action<Texture2D> callback, bool resetView = false)
        {
            List<Camera> list = new List<Camera>(Camera.allCameras);
            list.Remove(UICamera.mainCamera);

            // Without a room scene instance the capture keeps the full screen width.
            bool isWideScreen = true;

            if (AppConfig.CurrentRoomSceneInstance != null)
            {
                isWideScreen = AppConfig.CurrentRoomSceneInstance.is_pano == 1;
                if (resetView)
                    list.ForEach(cam =>
                    {
                        cam.transform.localEulerAngles = AppConfig.CurrentRoomSceneInstance.GetMainCameraOrignalRotation();
                        cam.fieldOfView = AppConfig.CurrentRoomSceneInstance.GetMainCameraOrignalFOV();
                    });
            }

            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            CoroutineManager.Excute(CaptureAreaFromCameras(AppConfig.ScreenshotDirectory + "Screenshot.jpg", list, rect, true, callback, 0, ImageFormatType.JPG, isWideScreen));
        }

        /// <summary>
        /// Orders cameras by ascending depth in the form List.Sort expects.
        /// </summary>
        private static int CompareCamera(Camera x, Camera y)
        {
            return x.depth.CompareTo(y.depth);
        }

        /// <summary>
        /// 通过摄像机数组
        /// </summary>
        /// <param name="path"></param>
        /// <param name="cameras"></param>
        /// <param name="rect"></param>
        /// <param name="isSave"></param>
        /// <param name="superSize"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static IEnumerator CaptureAreaFromCameras(string path, List<Camera> cameras, Rect rect, bool isSave = false, System.Action<Texture2D> callback = null, int superSize = 0, ImageFormatType imageFormat = ImageFormatType.JPG, bool isWidescreen = true)
        {
            yield return new WaitForEndOfFrame();
            if (superSize > 1)
                rect = new Rect(rect.x, rect.y, rect.width * superSize, rect.height * superSize);

            // Sorting by depth makes the cameras render in ascending depth into the shared
            // texture, the same order as on screen. The sort reorders the caller's list in place.
            cameras.Sort(CompareCamera);
            int width = Mathf.FloorToInt(rect.width);
            // The texture has a 24-bit depth buffer and is sized from the floor of the (possibly
            // scaled) rect.
            var rt = new RenderTexture(width, Mathf.FloorToInt(rect.height), 24);
            rt.useMipMap = false;

            // 4x MSAA is set only in the Windows editor and player.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                rt.antiAliasing = 4;

            // Render() draws each camera immediately, so all of them land in rt within this frame.
            for (int i = 0; i < cameras.Count; i++)
            {
                cameras[i].targetTexture = rt;
                cameras[i].Render();
            }

            RenderTexture.active = rt;

            // For non-widescreen scenes the read area is replaced by a centred 4:3 band at full
            // screen height. On a 1920x1080 screen this gives a width of about 1440 (1439 after
            // flooring) and a left edge of about 240. This replaces any rect passed in, including
            // its superSize scaling.
            if (!isWidescreen)
            {
                float nWidth = Screen.height * 1.333333f;
                float nLeft = (Screen.width - nWidth) * .5f;
                rect = new Rect(nLeft, 0, nWidth, Screen.height);
            }

            int rectWidth = Mathf.FloorToInt(rect.width);
            Texture2D tex2D = new Texture2D(rectWidth, Mathf.FloorToInt(rect.height), TextureFormat.RGB24, false);//创建纹理区域
            tex2D.ReadPixels(rect, 0, 0);
            tex2D.Apply();

            // Clearing targetTexture returns the cameras to drawing on screen before rt is
            // destroyed.
            for (int i = 0; i < cameras.Count; i++)
            {
                cameras[i].targetTexture = null;
            }

            RenderTexture.active = null;
            Object.Destroy(rt);

            if (isSave)
            {
                if (imageFormat == ImageFormatType.PNG)
                    File.WriteAllBytes(path, tex2D.EncodeToPNG());
                else if (imageFormat == ImageFormatType.JPG)
                    File.WriteAllBytes(path, tex2D.EncodeToJPG(100));
            }

            if (callback != null)
                callback(tex2D);
        }
        #endregion

        #region ================================ Capture Screen With UICamera ================================
        /// <summary>
        /// 使用UI摄像机截图
        /// </summary>
        /// <param name="leftTop">左上角坐标</param>
        /// <param name="rightBottom">右上角坐标</param>
        /// <param name="callback">截图回调(第一个参数截图路径，第二个参数纹理)</param>
        /// <param name="isHD">是否高清(如果isHD为true则为960x540截图)</param>
        public static void CaptureScreenWithUICamera(Vector3 leftTop, Vector3 rightBottom, System.Action<string, Texture2D> callback, bool isHD)
        {
            // When isHD is true, superSize 2 doubles the region size; 0 leaves it as given.
            string path = AppConfig.ScreenshotDirectory + "Screenshot.jpg";
            int superSize = isHD ? 2 : 0;
            // manualHeight of the first UIRoot is the reference height that the capture camera's
            // orthographic size is scaled against.
            UIRoot root = UIRoot.list != null ? UIRoot.list[0] : GameObject.Find("UI Root").GetComponent<UIRoot>();
            int manualHeight = root.manualHeight;
            CoroutineManager.Excute(CaptureAreaFromCamera(path, UICamera.mainCamera, leftTop, rightBottom, manualHeight, true, (tex2D) =>
            {
                if (callback != null)
                    callback(path, tex2D);
            }, superSize, ImageFormatType.JPG));
        }

        /// <summary>
        /// Holds one camera's field of view and local Euler angles so CubmapGenerator can restore
        /// them after turning the cameras.
        /// </summary>
        private struct CameraData
        {
            /// <summary>
            /// Chaining to this() zero-initialises the struct, which lets the constructor call the
            /// auto-property setters.
            /// </summary>
            public CameraData(float fieldOfView, Vector3 localEulerAngles)
                : this()
            {
                FieldOfView = fieldOfView;
                LocalEulerAngles = localEulerAngles;
            }

            public float FieldOfView { get; private set; }
            public Vector3 LocalEulerAngles { get; private set; }
        }

        /// <summary>
        /// 从摄像机截图
        /// </summary>
        /// <param name="path"></param>
        /// <param name="camera"></param>
        /// <param name="leftTop"></param>
        /// <param name="rightBottom"></param>
        /// <param name="referHeight"></param>
        /// <param name="isSave"></param>
        /// <param name="callback"></param>
        /// <param name="superSize"></param>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        private static IEnumerator CaptureAreaFromCamera(string path, Camera camera, Vector3 leftTop, Vector3 rightBottom, int referHeight, bool isSave, System.Action<Texture2D> callback, int superSize, ImageFormatType imageFormat)
        {
            yield return new WaitForEndOfFrame();
            // This is the ratio of the region's height to the UI reference height. A 540-high
            // region against a 1080 reference gives 0.5, which halves the orthographic size so the
            // region fills the render.
            float scaleHeight = Mathf.Abs(leftTop.y - rightBottom.y) / referHeight;

            // A temporary camera copies the source camera's parent, rotation, scale and render
            // settings. It is centred on the region, sits at depth -10, and is destroyed at the
            // end.
            Camera cam = new GameObject("Capture Camera").AddComponent<Camera>();
            cam.transform.SetParent(camera.transform.parent);
            cam.transform.localRotation = camera.transform.localRotation;
            cam.transform.localScale = camera.transform.localScale;
            cam.transform.localPosition = new Vector3(leftTop.x + rightBottom.x, leftTop.y + rightBottom.y) * 0.5f;    //相机位置也是(leftTop,rightBottom)矩形的中心位置
            cam.clearFlags = camera.clearFlags;
            cam.cullingMask = camera.cullingMask;
            cam.orthographic = camera.orthographic;
            cam.orthographicSize = camera.orthographicSize * scaleHeight;
            cam.nearClipPlane = camera.nearClipPlane;
            cam.farClipPlane = camera.farClipPlane;
            cam.rect = camera.rect;
            cam.depth = -10;

            //拍摄的区域大小就是(leftTop,rightBottom)矩形
            float rectWidth = Mathf.Abs(rightBottom.x - leftTop.x);
            // The rect's position is irrelevant here, because only its size is used before it is
            // recentred for the read.
            Rect rect = new Rect(leftTop.x, leftTop.y, rectWidth, System.Math.Abs(leftTop.y - rightBottom.y));

            if (superSize > 1)
                rect = new Rect(rect.x, rect.y, rect.width * superSize, rect.height * superSize);

            float w = rect.width;
            float h = rect.height;
            // Clamps an oversized width or height to 8192 while keeping the aspect ratio. For
            // example, 10000x5000 becomes 8192x4096.
            if (w > 8192)
            {
                rect.width = 8192;
                rect.height = h * 8192 / w;
            }
            else if (h > 8192)
            {
                rect.width = w * 8192 / h;
                rect.height = 8192;
            }

            RenderTexture rt = new RenderTexture(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), 24);
            rt.useMipMap = false;
            cam.targetTexture = rt;     //为相机create target texture，相机拍摄图像输出到targettexture中
            cam.Render();

            RenderTexture.active = rt;  //使rt置为活动纹理
            Texture2D tex2d = new Texture2D(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), TextureFormat.RGB24, false);
            // Setting the centre to half the size moves the rect's origin to (0,0), so the whole
            // render texture is read rather than the region's screen position.
            rect.center = new Vector2(rect.width, rect.height) * 0.5f;
            tex2d.ReadPixels(rect, 0, 0);      //从“活动”中读取像素，因为rendertexture置为活动纹理，所以相机的拍摄内容会写入rendertexture中
            tex2d.Apply();

            cam.targetTexture = null;   //相机target texture关闭
            RenderTexture.active = null;//摄像机不再往rt中写入，同时containt others置为活动纹理
            Object.Destroy(rt);    //删除rt

            if (isSave)
            {
                if (imageFormat == ImageFormatType.PNG)
                {
                    File.WriteAllBytes(path, tex2d.EncodeToPNG());
                }
                else if (imageFormat == ImageFormatType.JPG)
                {
                    File.WriteAllBytes(path, tex2d.EncodeToJPG(100));
                }
            }

            if (callback != null)
                callback(tex2d);

            // The temporary camera is destroyed only after the callback has run.
            GameObject.Destroy(cam.gameObject);
        }
        #endregion

        #region ================================ Generate Cubmap ================================
        /// <summary>
        /// Renders six cube faces from all non-UI cameras and returns them as (file name, texture)
        /// pairs. Nothing happens unless a callback is given or isCache is set, and isCache is what
        /// turns on writing Right.jpg through Back.jpg into the screenshot directory.
        /// </summary>
        public static IEnumerator CubmapGenerator(System.Action<List<KeyValuePair<string, Texture2D>>> callback, System.Action<float> onProgress = null, bool isCache = false, int imageSize = 1024)
        {
            List<KeyValuePair<string, Texture2D>> list = new List<KeyValuePair<string, Texture2D>>();
            if (callback != null || isCache)
            {
                List<Camera> cameras = new List<Camera>(Camera.allCameras);
                cameras.Remove(UICamera.mainCamera);

                CameraData[] camDatas = new CameraData[cameras.Count];

                //backup camera
                for (int i = 0; i < cameras.Count; i++)
                {
                    var cam = cameras[i];
                    camDatas[i] = new CameraData(cam.fieldOfView, cam.transform.localEulerAngles);
                    // Field of view 90 matches the 90-degree span of each cube face.
                    cam.fieldOfView = 90;

                    // Panorama controllers are disabled while the cameras are turned, and
                    // re-enabled after restore.
                    var panoramaController = cam.transform.GetComponent<PanoramaCameraController>();
                    if (panoramaController != null)
                        panoramaController.enabled = false;
                }

                // Names and directions pair by index: Right is yaw 90, Left yaw -90, Up pitch -90,
                // Down pitch 90, Front zero, Back yaw 180.
                string[] imageNames = new[] { "Right", "Left", "Up", "Down", "Front", "Back" };
                Vector3[] direction = new[] {
                    new Vector3(0,   90    ),
                    new Vector3(0,   -90   ),
                    new Vector3(-90, 0     ),
                    new Vector3(90,  0     ),
                    new Vector3(0,   0     ),
                    new Vector3(0,   180   )
                };

                Rect rect = new Rect(0, 0, imageSize, imageSize);
                list = new List<KeyValuePair<string, Texture2D>>();
                for (int orientation = 0; orientation < direction.Length; orientation++)
                {
                    // eulerAngles sets the world rotation, while backup and restore use
                    // localEulerAngles.
                    for (int i = 0; i < cameras.Count; i++)
                        cameras[i].transform.eulerAngles = direction[orientation];

                    string filename = imageNames[orientation] + ".jpg";
                    string path = Path.Combine(AppConfig.ScreenshotDirectory, filename);
                    // Each face is captured at imageSize x imageSize through
                    // CaptureAreaFromCameras, and its callback adds the texture under its file
                    // name. Yielding the enumerator runs it as a nested coroutine, so each face
                    // finishes before the next camera turn.
                    IEnumerator capture = CaptureAreaFromCameras(path, cameras, rect, isCache, tex2D =>
                    {
                        list.Add(new KeyValuePair<string, Texture2D>(filename, tex2D));
                    }, 0, ImageFormatType.JPG, true);

                    if (capture != null)
                        yield return capture;

                    if (onProgress != null)
                    {
                        // For example, after the third face the progress is 3/6 = 0.5.
                        float ratio = (float)(orientation + 1) / direction.Length;
                        onProgress(ratio);
                    }
                }

                // Settings are restored by index, which works because camDatas was filled in the
                // same list order.
                for (int i = 0; i < cameras.Count; i++)
                {
                    var cam = cameras[i];
                    cam.fieldOfView = camDatas[i].FieldOfView;
                    cam.transform.localEulerAngles = camDatas[i].LocalEulerAngles;

                    var panoramaController = cam.transform.GetComponent<PanoramaCameraController>();
                    if (panoramaController != null)
                        panoramaController.enabled = true;
                }

                if (callback != null)
                    callback(list);
            }
        }
        #endregion
    }
}

using System;
using UnityEngine;

namespace com.quavalia.vroom
{
    /// <summary>
    /// Android side of NativeManager and AppManager, done with plain engine calls.
    /// </summary>
    public sealed class AndroidUtility
    {
        /// <summary>
        /// Back key on the home screen: leave the app.
        /// </summary>
        public static void OnBackHome()
        {
            Application.Quit();
        }

        public static void DialPhone(string phoneNumber)
        {
            Application.OpenURL("tel:" + phoneNumber);
        }

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Writes the image as a JPG into ScreenshotDirectory, named by the save time, so earlier
        /// saves are kept.
        /// </summary>
        public static void SaveToGallery(Texture2D tex2D)
        {
            byte[] bytes = tex2D.EncodeToJPG(100);
            string path = AppConfig.ScreenshotDirectory + "Gallery_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            System.IO.File.WriteAllBytes(path, bytes);
        }
    }
}

/*
 * Saves a texture as a full-quality JPEG into the screenshot directory.
 */
using UnityEngine;
using System.IO;

namespace com.quavalia.vroom
{
    /// <summary>
    /// iOS utility.
    /// </summary>
    public sealed class IOSUtility
    {
        public static void OpenURL(string url)
        {
        }

        public static void CallPhone(string phoneNumber)
        {
        }

        public static void SaveToGallery(Texture2D tex2D, string fileName = "AC")
        {
            byte[] bytes = tex2D.EncodeToJPG(100);
            // The directory string is concatenated directly, so it must end with a separator for
            // the file to land inside it.
            string path = AppConfig.ScreenshotDirectory + fileName + ".jpg";
            System.IO.File.WriteAllBytes(path, bytes);
        }
    }
}

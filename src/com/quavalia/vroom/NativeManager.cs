/*
 * Routes native actions by Application.platform. Dialing works only on Android. URLs open through
 * Unity on Windows and macOS, and through the Android or iOS utility on those platforms. Gallery
 * saves go to Android or iOS, and on any other platform these calls do nothing.
 */
using UnityEngine;

namespace com.quavalia.vroom {
    public sealed class NativeManager {
        static public void DialPhone(string phoneNumber) {
            if (Application.platform == RuntimePlatform.Android) {
                AndroidUtility.DialPhone(phoneNumber);
            }
        }

        static public void OpenURL(string url) {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
                Application.OpenURL(url);
            } else if (Application.platform == RuntimePlatform.Android) {
                AndroidUtility.OpenURL(url);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                IOSUtility.OpenURL(url);
            }
        }

        static public void SaveToGallery(Texture2D tex2D) {
            if (Application.platform == RuntimePlatform.Android) {
                AndroidUtility.SaveToGallery(tex2D);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                IOSUtility.SaveToGallery(tex2D, "Quavalia");
            }

            // The toast is shown on every platform, including those where neither save branch ran.
            PopupsManager.ShowToastShortTime("图片已保存到相册");
        }
    }
}

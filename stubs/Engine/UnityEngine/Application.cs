// Stand-in for UnityEngine.Application, Screen, SystemInfo, QualitySettings, Debug, LayerMask and small
// engine enums/structs (Unity engine), as a Windows desktop player: data folder from GAME_DATA_DIR, a
// 1920x1080 screen, logs on stderr (stdout is the console screen).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform { get { return false; } }

        public static string productName { get { return "VRoom"; } }

        public static int targetFrameRate { get; set; }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>GAME_DATA_DIR if set, else ~/.local/share/quavalia/VRoom; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "quavalia", "VRoom");
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened: the console shows what the player would open.
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>There is no renderer: writes a plain grey PNG of the screen size (times superSize).</summary>
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            int k = Math.Max(1, superSize);
            int w = Screen.width * k, h = Screen.height * k;
            var tex = new Texture2D(w, h, TextureFormat.RGB24, false);
            var pixels = new Color[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.gray;
            tex.SetPixels(pixels);
            tex.Apply();
            File.WriteAllBytes(filename, tex.EncodeToPNG());
        }

        public static void Quit()
        {
            PlayerLoop.QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;

        public static int width { get { return s_Width; } }

        public static int height { get { return s_Height; } }

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>The monitor's resolution.</summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        internal static void ResetToDefault()
        {
            SetResolution(1920, 1080, true);
        }
    }

    public sealed class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>A GUID made once per data folder and kept in it (device_id.txt).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (File.Exists(file))
                {
                    string id = File.ReadAllText(file).Trim();
                    if (id.Length > 0) return id;
                }
                string fresh = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, fresh);
                return fresh;
            }
        }

        /// <summary>Fixed (MB) so that the cache limits, and so runs and tests, are the same on every machine.</summary>
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    /// <summary>Named by a using alias in the scripts; no member is called.</summary>
    public static class Random
    {
    }
}

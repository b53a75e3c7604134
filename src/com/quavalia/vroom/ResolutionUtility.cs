/*
 * Reads the current display resolution and sizes the window from it. The window is either full
 * screen at that resolution, or a window 120 pixels shorter than the display whose width follows a
 * 16:9 or 4:3 ratio chosen by IsWideScreen.
 */
namespace com.quavalia.vroom
{
    using UnityEngine;

    public sealed class ResolutionUtility
    {
        /// <summary>
        /// 当前屏幕是否为宽屏
        /// </summary>
        public static bool IsWideScreen
        {
            get
            {
                float ratio = (float)Screen.currentResolution.width / Screen.currentResolution.height;
                // For example, 1920x1080 gives 1.778 and counts as wide, while 1920x1200 gives 1.6
                // and does not.
                return ratio >= 1.7f;
            }
        }

        /// <summary>
        /// 屏幕宽度
        /// </summary>
        public static int ScreenWidth { get { return Screen.currentResolution.width; } }

        /// <summary>
        /// 屏幕高度
        /// </summary>
        public static int ScreenHeight { get { return Screen.currentResolution.height; } }

        /// <summary>
        /// 设置全屏
        /// </summary>
        /// <param name="isFullscreen"></param>
        public static void SetResolution(bool isFullscreen = false)
        {
            if (isFullscreen)
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
            else
            {
                // For example, a 1920x1080 display gives a height of 960 and, being wide, a width
                // of 960*16/9 = 1706 after integer division.
                int height = Screen.currentResolution.height - 120;
                int width;
                if (IsWideScreen)//宽屏
                    width = height * 16 / 9;
                else//普通
                    width = height * 4 / 3;

                Screen.SetResolution(width, height, false);
            }
        }
    }
}

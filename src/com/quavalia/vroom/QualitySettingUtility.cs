/*
 * Turns off vertical sync and caps the frame rate at the given value, 30 by default; vSyncCount
 * must be 0 for targetFrameRate to take effect.
 */
namespace com.quavalia.vroom
{
    using UnityEngine;

    public sealed class QualitySettingUtility
    {
        /// <summary>  
        /// 关闭垂直同步渲染；
        /// 设置帧率上限（默认30）
        /// </summary>
        /// <param name="frameRate"></param>
        public static void SetFPS(int frameRate = 30)
        {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = frameRate;
        }
    }
}

/*
 * Turns one TextureInfo into shader values for a single channel. Default tiling is 800 divided by
 * each texture dimension, blended by _ExchangeTiling according to rotation, and a non-zero Scale
 * takes precedence. Green, blue, black and mask first go through _DataExchange, which compares
 * their orientation with the red info and swaps the tiling axes with a 90-degree turn when one is
 * wide and the other tall. Red skips that step because it is the reference the others are compared
 * against.
 */
using UnityEngine;
using System;

namespace com.quavalia.vroom
{
    public static partial class PavingFactory
    {
        /// <summary>
        /// 处理和设置纹理
        /// </summary>
        private static void _SetRedInfo(Material mat, TextureInfo texInfo)
        {
            if(texInfo == null) { return; }

            // A zero dimension falls back to tiling 1 instead of dividing by zero; a 1600 by 400
            // texture gives tiling (0.5, 2).
            float xtiling = texInfo.Size.x == 0f ? 1f : _TILING_FACTOR / texInfo.Size.x;
            float ytiling = texInfo.Size.y == 0f ? 1f : _TILING_FACTOR / texInfo.Size.y;

            Vector2 _channelScale = _ExchangeTiling(mat, xtiling, ytiling, texInfo.Rotation);

            ShaderUtility.SetRedTexture(mat, texInfo.Texture);
            // default(Vector2) is (0, 0), so an unset Scale means the computed tiling is used. Any
            // other value, including a partly zero one, is applied as given.
            ShaderUtility.SetRedScale(mat, texInfo.Scale == default(Vector2) ? _channelScale : texInfo.Scale);
            ShaderUtility.SetRedOffset(mat, texInfo.Offset);
            ShaderUtility.SetRedRotation(mat, texInfo.Rotation);
        }

        /// <summary>
        /// 处理和设置纹理
        /// </summary>
        private static void _SetGreenInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) { return; }

            // DeltaRotation is added only to the rotation written to the shader, not to the one
            // passed to _ExchangeTiling, because _DataExchange has already swapped the axes for
            // it.
            ExchangeInfo _info = _DataExchange(mainTexInfo, texInfo);
            Vector2 _channelScale = _ExchangeTiling(mat, _info.Tiling.x, _info.Tiling.y, texInfo.Rotation);

            ShaderUtility.SetGreenTexture(mat, texInfo.Texture);
            ShaderUtility.SetGreenScale(mat, texInfo.Scale == default(Vector2) ? _channelScale : texInfo.Scale);
            ShaderUtility.SetGreenOffset(mat, texInfo.Offset);
            ShaderUtility.SetGreenRotation(mat, texInfo.Rotation + _info.DeltaRotation);
        }

        /// <summary>
        /// 处理和设置纹理
        /// </summary>
        private static void _SetBlueInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) { return; }

            ExchangeInfo _info = _DataExchange(mainTexInfo, texInfo);
            Vector2 _channelScale = _ExchangeTiling(mat, _info.Tiling.x, _info.Tiling.y, texInfo.Rotation);

            ShaderUtility.SetBlueTexture(mat, texInfo.Texture);
            ShaderUtility.SetBlueScale(mat, texInfo.Scale == default(Vector2) ? _channelScale : texInfo.Scale);
            ShaderUtility.SetBlueOffset(mat, texInfo.Offset);
            ShaderUtility.SetBlueRotation(mat, texInfo.Rotation + _info.DeltaRotation);
        }

        /// <summary>
        /// 处理和设置纹理
        /// </summary>
        private static void _SetBlackInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) { return; }

            ExchangeInfo _info = _DataExchange(mainTexInfo, texInfo);
            Vector2 _channelScale = _ExchangeTiling(mat, _info.Tiling.x, _info.Tiling.y, texInfo.Rotation);

            ShaderUtility.SetBlackTexture(mat, texInfo.Texture);
            ShaderUtility.SetBlackScale(mat, texInfo.Scale == default(Vector2) ? _channelScale : texInfo.Scale);
            ShaderUtility.SetBlackOffset(mat, texInfo.Offset);
            ShaderUtility.SetBlackRotation(mat, texInfo.Rotation + _info.DeltaRotation);
        }

        /// <summary>
        /// 处理和设置纹理
        /// </summary>
        private static void _SetMaskInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) { return; }

            ExchangeInfo _info = _DataExchange(mainTexInfo, texInfo);
            Vector2 _channelScale = _ExchangeTiling(mat, _info.Tiling.x, _info.Tiling.y, texInfo.Rotation);

            ShaderUtility.SetMaskTexture(mat, texInfo.Texture);
            ShaderUtility.SetMaskScale(mat, texInfo.Scale == default(Vector2) ? _channelScale : texInfo.Scale);
            ShaderUtility.SetMaskOffset(mat, texInfo.Offset);
            // The mask ignores DeltaRotation and instead adds 90 degrees whenever the red info is
            // taller than wide; mainTexInfo must be non-null here.
            ShaderUtility.SetMaskRotation(mat, mainTexInfo.Size.x < mainTexInfo.Size.y ? texInfo.Rotation + 90f : texInfo.Rotation);

            DebugLog.Log(" scale =  " + mainTexInfo.Scale);
            DebugLog.Log(" scale =  " + texInfo.Scale);
        }

        /// <summary>
        /// 交换通道缩放
        /// 得到当前mat 的 tiling
        /// </summary>
        private static Vector2 _ExchangeTiling(Material mat, float xTiling, float yTiling, float channelRotation)
        {
            float globalRotation = ShaderUtility.GetGlobalRotation(mat);
            float rotation = globalRotation + channelRotation;

            // Number of quarter turns in the combined global and channel rotation with the sign
            // dropped, so -270 degrees gives 3.
            float eulerAngle = Mathf.Abs(rotation / 90);

            // The number's text is split at '.' whatever the current culture's decimal separator.
            string[] valueParts = eulerAngle.ToString(System.Globalization.CultureInfo.InvariantCulture).Split(new char[] { '.' });

            // A whole number of quarter-turns gives 1 for odd counts (swap) and 0 for even ones. A
            // fraction gives how far it has turned from the nearest even count toward an odd one:
            // 0.2 gives 0.2, 1.2 gives 0.8 and 1.5 gives 0.5.
            float margin = valueParts.Length <= 1 ? eulerAngle % 2 : (eulerAngle % 2 < 1 ? eulerAngle % 1 : 1 - eulerAngle % 1);

            // A margin of 0 keeps the axes, 1 swaps them and 0.5 averages them; tiling (2, 4) at
            // 45 degrees becomes (3, 3).
            float tilingX = Mathf.Lerp(xTiling, yTiling, margin);
            float tilingY = Mathf.Lerp(yTiling, xTiling, margin);
            return new Vector2(tilingX, tilingY);
        }

        /// <summary>
        /// * 纹理要考虑的因素:
        /// *     纹理分辨率 texInfo.Size
        /// *     主纹理的分辨率 mainTexInfo.Size
        /// *
        /// *     为什么要交换缩放，如果不交换缩放 bump 纹理回比 albedo 小
        /// </summary>
        /// <param name="mainTexInfo"></param>
        /// <param name="texInfo"></param>
        private static ExchangeInfo _DataExchange(TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            // A null texInfo also gives tiling 1.
            float tilingX = (texInfo == null || texInfo.Size.x == 0) ? 1f : _TILING_FACTOR / texInfo.Size.x;
            float tilingY = (texInfo == null || texInfo.Size.y == 0) ? 1f : _TILING_FACTOR / texInfo.Size.y;
            float channelRotation = 0;
            if (mainTexInfo != null && texInfo != null)
            {
                // Swaps when the two orientations differ, treating a square main as wide; a square
                // texInfo never swaps. A main of 800x400 with a 400x800 texture goes from (2, 1)
                // to (1, 2) plus 90 degrees.
                if ((mainTexInfo.Size.x >= mainTexInfo.Size.y && texInfo.Size.x < texInfo.Size.y) || (mainTexInfo.Size.x < mainTexInfo.Size.y && texInfo.Size.x > texInfo.Size.y))
                {
                    float _cacheTiling = tilingX;
                    tilingX = tilingY;
                    tilingY = _cacheTiling;
                    channelRotation = 90f;
                }
            }

            return new ExchangeInfo(tilingX, tilingY, channelRotation);
        }
    }
}

/*
 * Configures a layered paving material by writing texture, scale, offset and rotation values for
 * each channel through ShaderUtility. Most public methods run QD, which applies the red info first
 * and then green, blue, black and mask. Each of those later channels is sized and oriented against
 * the red info's dimensions. The pattern methods either adjust the TextureInfo objects before QD
 * or read values back from the material afterwards and overwrite them. Several methods change the
 * TextureInfo objects they receive, so callers see altered Offset or Scale afterwards. HP, its
 * variants, YX, LJZ and YJZ take a main texture first, which lands in QD's red slot and moves the
 * other textures one slot along.
 */
using UnityEngine;
using System;

namespace com.quavalia.vroom
{
    /** @brief   PavingFactory class. */
    public static partial class PavingFactory
    {
        /// <summary>
        /// Numerator for default tiling: each axis tiles by this value divided by the texture size
        /// on that axis. A 400-wide texture therefore tiles 2 times and a 1600-wide one 0.5 times.
        /// </summary>
        private const float _TILING_FACTOR = 800;

        /// <summary>
        /// When the red texture is taller than wide, swaps x and y of the green, blue and black
        /// offsets and of the mask scale, then runs QD. Square or wide red info goes straight to
        /// QD. redTexInfo must not be null because its Size is read first.
        /// </summary>
        public static void GZP(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // 1x3
            if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                if (greenTexInfo != null) { greenTexInfo.Offset = new Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x); }
                if (blueTexInfo != null) { blueTexInfo.Offset = new Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x); }
                if (blackTexInfo != null) { blackTexInfo.Offset = new Vector2(blackTexInfo.Offset.y, blackTexInfo.Offset.x); }
                // A zero Scale stays (0, 0) after the swap, so _SetMaskInfo still falls back to
                // its computed tiling.
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x); }
            }

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
        }

        /// <summary>
        /// Square red info forces the mask Scale to (1, 0.5), and tall red info gets the same swaps
        /// as GZP. Wide red info is left as given. A non-zero Scale set here replaces the tiling
        /// _SetMaskInfo would otherwise compute.
        /// </summary>
        public static void TQ_2(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            if (redTexInfo.Size.x == redTexInfo.Size.y)
            {
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(1, 0.5f); }
            }
            else if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                if (greenTexInfo != null) { greenTexInfo.Offset = new Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x); }
                if (blueTexInfo != null) { blueTexInfo.Offset = new Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x); }
                if (blackTexInfo != null) { blackTexInfo.Offset = new Vector2(blackTexInfo.Offset.y, blackTexInfo.Offset.x); }
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x); }
            }

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
        }

        public static void TQ_3(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // Same as TQ_2, except that square red info gives a mask Scale of (1, 1/3).
            if (redTexInfo.Size.x == redTexInfo.Size.y)
            {
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(1, 0.3333333333333333333333f); }
            }
            else if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                if (greenTexInfo != null) { greenTexInfo.Offset = new Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x); }
                if (blueTexInfo != null) { blueTexInfo.Offset = new Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x); }
                if (blackTexInfo != null) { blackTexInfo.Offset = new Vector2(blackTexInfo.Offset.y, blackTexInfo.Offset.x); }
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x); }
            }

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
        }

        public static void TQ_4(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // Same as TQ_2, except that square red info gives a mask Scale of (1, 0.25).
            if (redTexInfo.Size.x == redTexInfo.Size.y)
            {
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(1f, 0.25f); }
            }
            else if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                if (greenTexInfo != null) { greenTexInfo.Offset = new Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x); }
                if (blueTexInfo != null) { blueTexInfo.Offset = new Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x); }
                if (blackTexInfo != null) { blackTexInfo.Offset = new Vector2(blackTexInfo.Offset.y, blackTexInfo.Offset.x); }
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x); }
            }

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
        }

        /** @brief   四组组砖纹理 */
        /** @param mat           纹理材质. */
        /** @param maskTexInfo   蒙版信息. */
        /** @param gapTexInfo    接缝信息. */
        /** @param redTexInfo    砖块1 信息. */
        /** @param greenTexInfo  砖块2 信息. */
        /** @param blueTexInfo   砖块3 信息. */
        /** @param blackTexInfo  砖块4 信息. */
        public static void SZQ_4(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // Square red info gets a uniform mask Scale of 0.5 on both axes, and tall red info
            // gets the offset and mask-scale swaps. Wide red info passes through unchanged.
            if (redTexInfo.Size.x == redTexInfo.Size.y)
            {
                if (maskTexInfo != null) { maskTexInfo.Scale = Vector2.one * 0.5f; }
            }
            else if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                if (greenTexInfo != null) { greenTexInfo.Offset = new Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x); }
                if (blueTexInfo != null) { blueTexInfo.Offset = new Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x); }
                if (blackTexInfo != null) { blackTexInfo.Offset = new Vector2(blackTexInfo.Offset.y, blackTexInfo.Offset.x); }
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x); }
            }

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
        }

        /** @brief   九组砖纹理 */
        /** @param mat           纹理材质. */
        /** @param maskTexInfo   蒙版信息. */
        /** @param gapTexInfo    接缝信息. */
        /** @param redTexInfo    组砖1 信息. */
        /** @param greenTexInfo  组砖2 信息. */
        /** @param blueTexInfo   组砖3 信息. */
        /** @param blackTexInfo  组砖4 信息. */
        public static void SZQ_9(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // Uniform 1/3 mask Scale for square red info; otherwise the same as SZQ_4.
            if (redTexInfo.Size.x == redTexInfo.Size.y)
            {
                if (maskTexInfo != null) { maskTexInfo.Scale = Vector2.one * 0.3333333333333333333333f; }
            }
            else if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                if (greenTexInfo != null) { greenTexInfo.Offset = new Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x); }
                if (blueTexInfo != null) { blueTexInfo.Offset = new Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x); }
                if (blackTexInfo != null) { blackTexInfo.Offset = new Vector2(blackTexInfo.Offset.y, blackTexInfo.Offset.x); }
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x); }
            }

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
        }

        /** @brief   十六组砖纹理 */
        /** @param mat           纹理材质. */
        /** @param maskTexInfo   蒙版信息. */
        /** @param gapTexInfo    接缝信息. */
        /** @param redTexInfo    组砖1 信息. */
        /** @param greenTexInfo  组砖2 信息. */
        /** @param blueTexInfo   组砖3 信息. */
        /** @param blackTexInfo  组砖4 信息. */
        public static void SZQ_16(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // Uniform 0.25 mask Scale for square red info; otherwise the same as SZQ_4.
            if (redTexInfo.Size.x == redTexInfo.Size.y)
            {
                if (maskTexInfo != null) { maskTexInfo.Scale = Vector2.one * 0.25f; }
            }
            else if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                if (greenTexInfo != null) { greenTexInfo.Offset = new Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x); }
                if (blueTexInfo != null) { blueTexInfo.Offset = new Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x); }
                if (blackTexInfo != null) { blackTexInfo.Offset = new Vector2(blackTexInfo.Offset.y, blackTexInfo.Offset.x); }
                if (maskTexInfo != null) { maskTexInfo.Scale = new Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x); }
            }

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
        }

        /// <summary>
        /// Applies all channels through QD, then replaces the mask scale with a uniform value taken
        /// from the red scale now on the material. Wide red info uses half the red x scale, tall
        /// red info uses half the red y scale, and square red info keeps QD's mask scale. For
        /// example, a red scale of (4, 2) on wide red info gives a mask scale of (2, 2).
        /// </summary>
        public static void Single(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // 关键
            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);

            // Read after QD, so this is what _SetRedInfo just wrote: either redTexInfo.Scale or
            // the computed tiling.
            Vector2 _redScale = ShaderUtility.GetRedScale(mat);

            // 得到mat的tiling
            // 加光圈
            if (redTexInfo.Size.x > redTexInfo.Size.y)
            {
                ShaderUtility.SetMaskScale(mat, Vector2.one * _redScale.x * 0.5f);
            }
            else if (redTexInfo.Size.x < redTexInfo.Size.y)
            {
                ShaderUtility.SetMaskScale(mat, Vector2.one * _redScale.y * 0.5f);
            }
        }

        /* ------------------------------ helper function ------------------------------ */

        /** @brief   石类拼图<br/>
         *           红色通道 纹理<br/>
         *           绿色通道 纹理1<br/>
         *           蓝色通道 纹理2<br/>
         *           黑色通道 纹理3<br/>
         *           灰色通道 蒙版<br/>
         */
        public static void QD(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // Red goes first, and each later setter receives redTexInfo so it can decide whether
            // to swap tiling axes and add a quarter turn. Null entries are skipped, which leaves
            // that channel's current material values in place.
            if (redTexInfo != null)
            {
                _SetRedInfo(mat, redTexInfo);
            }

            // With redTexInfo null, green, blue and black are still applied, but _DataExchange
            // then never swaps their axes.
            if (greenTexInfo != null)
            {
                _SetGreenInfo(mat, redTexInfo, greenTexInfo);
            }

            if (blueTexInfo != null)
            {
                _SetBlueInfo(mat, redTexInfo, blueTexInfo);
            }

            if (blackTexInfo != null)
            {
                _SetBlackInfo(mat, redTexInfo, blackTexInfo);
            }

            // The mask setter reads redTexInfo.Size to choose its rotation, so a mask given
            // without red info throws a NullReferenceException.
            if (maskTexInfo != null)
            {
                _SetMaskInfo(mat, redTexInfo, maskTexInfo);
            }
        }

        /** @brief   石类拼图 <br/>
                     红色通道 纹理<br/>
                     绿色通道 纹理1<br/>
                     蓝色通道 纹理2<br/>
                     黑色通道 纹理3<br/>
                     灰色通道 蒙版<br/>
         */
        public static void PH(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // 临时记录
            Vector2 _cachedMaskOffset = ShaderUtility.GetMaskOffset(mat);

            // The mask offset captured just before this call is written into maskTexInfo after QD
            // and reapplied. The material therefore keeps its previous mask offset while texture,
            // scale and rotation come from the new infos. maskTexInfo must be non-null and is left
            // holding the old offset.
            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);

            Vector2 _cachedMaskScale = ShaderUtility.GetMaskScale(mat);


            // 恢复状态
            maskTexInfo.Offset = _cachedMaskOffset;

            // Second mask pass, which recomputes scale and rotation exactly as QD did; only the
            // offset differs.
            _SetMaskInfo(mat, redTexInfo, maskTexInfo);
        }

        /** @brief   铺贴 */
        public static void PH2(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // 临时记录
            Vector2 _cachedMaskOffset = ShaderUtility.GetMaskOffset(mat);

            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);

            // Mask scale as QD left it, used below as the divisor for the new mask scale.
            Vector2 _cachedMaskScale = ShaderUtility.GetMaskScale(mat);

            // 恢复状态
            maskTexInfo.Offset = _cachedMaskOffset;

            // 特殊处理
            // 这里只能设置shader的接口 不能改变相关shade的变量 
            redTexInfo.Scale = ShaderUtility.GetRedScale(mat);

            // The red scale read back from the material, now also stored in the caller's
            // redTexInfo, is divided by ten times the mask x scale. A mask x of 0.5 with red scale
            // (4, 2) gives overallScale 5 and mask scale (0.8, 0.4). A mask x of zero divides by
            // zero and gives infinite or NaN values.
            float overallScale = _cachedMaskScale.x * 10f;
            float realScaleX = redTexInfo.Scale.x / overallScale;
            float realScaleY = redTexInfo.Scale.y / overallScale;
            maskTexInfo.Scale = new Vector2(realScaleX, realScaleY);
            
            // The restored offset and the new Scale are applied. Because Scale is now set, the
            // computed tiling is bypassed unless both parts are zero.
            _SetMaskInfo(mat, redTexInfo, maskTexInfo);
        }

        /** @brief   核心 */
        public static void HP01(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Builds on HP's centred layout, then shifts the main texture offset by -0.5 in x and
            // the mask offset by (-0.25, +0.5). Only _HideMainTex stays at 0; the red, green and
            // blue flags are set to 1.
            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // 偏移到主图像
            mat.mainTextureOffset = new Vector2(mat.mainTextureOffset.x - 0.5f, mat.mainTextureOffset.y);
            Vector2 _offset = ShaderUtility.GetMaskOffset(mat);
            ShaderUtility.SetMaskOffset(mat, new Vector2(_offset.x - 0.25f, _offset.y + 0.5f));
            mat.SetFloat("_HideMainTex", 0);
            mat.SetFloat("_HideRedTex", 1);
            mat.SetFloat("_HideGreenTex", 1);
            mat.SetFloat("_HideBlueTex", 1);
        }

        /** @brief   核心 */
        public static void HP02(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Uses HP's centred base and then only moves the mask offset up by 0.5. The main and
            // red flags stay at 0, and green and blue are set to 1.
            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            Vector2 _offset = ShaderUtility.GetMaskOffset(mat);
            ShaderUtility.SetMaskOffset(mat, new Vector2(_offset.x, _offset.y + 0.5f));
            mat.SetFloat("_HideMainTex", 0);
            mat.SetFloat("_HideRedTex", 0);
            mat.SetFloat("_HideGreenTex", 1);
            mat.SetFloat("_HideBlueTex", 1);
        }

        /** @brief   核心 */
        public static void HP03(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // With greenTexInfo replaced by redTexInfo, HP fills QD's green and blue slots from
            // the same red info.
            greenTexInfo = redTexInfo;

            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // 偏移到主图像
            mat.mainTextureOffset = new Vector2(mat.mainTextureOffset.x - 0.5f, mat.mainTextureOffset.y);
            // Together with the -0.5 main offset shift above, the mask moves -0.25 in x only, and
            // the main and green flags stay at 0.
            Vector2 _offset = ShaderUtility.GetMaskOffset(mat);
            ShaderUtility.SetMaskOffset(mat, new Vector2(_offset.x - 0.25f, _offset.y));
            mat.SetFloat("_HideMainTex", 0);
            mat.SetFloat("_HideRedTex", 1);
            mat.SetFloat("_HideGreenTex", 0);
            mat.SetFloat("_HideBlueTex", 1);
        }

        /** @brief   核心 */
        public static void HP04(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // With blueTexInfo replaced by redTexInfo, QD's green and black slots share the red
            // info. No offsets change after HP; only the main and blue flags stay at 0.
            blueTexInfo = redTexInfo;

            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            mat.SetFloat("_HideMainTex", 0);
            mat.SetFloat("_HideRedTex", 1);
            mat.SetFloat("_HideGreenTex", 1);
            mat.SetFloat("_HideBlueTex", 0);
        }

        /** @brief   核心 */
        public static void HP05(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // These assignments make HP pass main, main, red and blue into QD's red, green, blue
            // and black slots. The order matters: assigning redTexInfo first would lose the
            // original red info before it is copied into greenTexInfo.
            greenTexInfo = redTexInfo;
            redTexInfo = mainTexInfo;

            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            mat.SetFloat("_HideMainTex", 1);
            mat.SetFloat("_HideRedTex", 0);
            mat.SetFloat("_HideGreenTex", 0);
            mat.SetFloat("_HideBlueTex", 1);
        }

        /** @brief   核心 */
        public static void HP07(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // After HP, replaces the main offset with 0.5 minus half the scale on each axis,
            // centring it the same way HP centres the mask. A scale of (0.5, 0.5) gives an offset
            // of (0.25, 0.25). The hide flags stay at 0 from HP.
            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            Vector2 _mainTexScale = mat.mainTextureScale;
            Vector2 _cachedMainTexOffset = mat.mainTextureOffset;

            // 偏移到主图像
            mat.mainTextureOffset = new Vector2(0.5f - _mainTexScale.x * 0.5f, 0.5f - _mainTexScale.y * 0.5f);
        }

        /** @brief   核心 */
        public static void HP(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // mainTexInfo fills QD's red slot, redTexInfo the green, greenTexInfo the blue and
            // blueTexInfo the black, so every other channel is oriented against the main texture.
            QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            Vector2 _mainTexScale = mat.mainTextureScale;
            // The mask scale, which is used to centre the mask.
            Vector2 _maskScale = ShaderUtility.GetMaskScale(mat);

            // Offsets the main texture by minus half its current scale; a scale of (2, 2) gives
            // (-1, -1).
            mat.mainTextureOffset = _mainTexScale * -0.5f;

            // Centres the mask around 0.5: a mask scale of 0.5 gives an offset of 0.25 on that
            // axis.
            ShaderUtility.SetMaskOffset (mat, new Vector2(0.5f - _maskScale.x * 0.5f, 0.5f - _maskScale.y * 0.5f));

            // All four flags are reset to 0, so each variant that calls HP starts from the same
            // state and sets only the flags it needs.
            mat.SetFloat("_HideMainTex", 0);
            mat.SetFloat("_HideRedTex", 0);
            mat.SetFloat("_HideGreenTex", 0);
            mat.SetFloat("_HideBlueTex", 0);
        }

        /// <summary>
        /// Passes straight to QD with the main texture in the red slot.
        /// </summary>
        public static void YX(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /** @brief   门 */
        public static void Door(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Only assigns mainTexInfo.Texture as the material's main texture, with no scale,
            // offset or rotation; mainTexInfo must be non-null.
            mat.mainTexture = mainTexInfo.Texture;
        }

        /** @brief   图片 */
        public static void Image(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            // 绘制
            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);

            // The main texture offset becomes the mask offset multiplied by the mask scale on each
            // axis. Mask scale (2, 2) with offset (0.25, 0.1) gives (0.5, 0.2).
            Vector2 _maskTexScale = ShaderUtility.GetMaskScale(mat);
            Vector2 _maskOffset = ShaderUtility.GetMaskOffset(mat);

            // 显示mainTexture
            mat.mainTextureOffset = new Vector2(_maskTexScale.x * _maskOffset.x, _maskTexScale.y * _maskOffset.y);
        }

        /** @brief   两个图集拼图 */
        public static void LMZ(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo)
        {
            QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);

            // Same derivation as Image, but from the red channel's scale and offset as QD wrote
            // them.
            Vector2 _scale = ShaderUtility.GetRedScale(mat);
            Vector2 _offset = ShaderUtility.GetRedOffset(mat);
            mat.mainTextureOffset = new Vector2(_scale.x * _offset.x, _scale.y * _offset.y);
        }

        /** @brief   13组鹅卵石图集拼图 */
        public static void LJZ(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /** @brief   组合鹅卵石石类拼图 */
        public static void YJZ(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // Overwrites the green scale QD just set with four times the material's main texture
            // scale; a main scale of (1, 0.5) gives (4, 2).
            ShaderUtility.SetGreenScale(mat, mat.mainTextureScale * 4f);
        }
    }
}

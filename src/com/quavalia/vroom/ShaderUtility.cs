/*
 * Wraps Unity material property access for a layered shader with red, green, blue, black and mask
 * texture channels, plus a process-wide light level that also tints skybox textures. The generic
 * Get/Set helpers at the bottom check for a null material and a missing property, then fall back
 * to fixed defaults, so callers can pass any material without errors. Rotation works in two steps:
 * each channel keeps its own angle in degrees, and SetGlobalRotation adds the shared angle and
 * writes the sine and cosine that the shader reads. Global scale and offset are stored in the mask
 * texture's tiling and offset. The hex helpers convert colors to and from RGBA strings.
 */
using System;
using UnityEngine;
using System.Globalization;
using System.Collections.Generic;

namespace com.quavalia.vroom
{
    /// <summary>
    /// Static helper class with no instances. Its only mutable state is the cached global light
    /// intensity, so every caller in the process sees the same light level.
    /// </summary>
    public static class ShaderUtility 
    {
        /// <summary>
        /// Cached degrees-to-radians factor. Each Set*Rotation(Material) helper multiplies its
        /// summed angle in degrees by it before taking the sine and cosine.
        /// </summary>
        static private float _deg2Rad= Mathf.Deg2Rad;

        /// <summary>
        /// Last light level accepted by the setter. It starts at 0, so setting 0 first is treated
        /// as no change and pushes nothing to the shader or the skybox.
        /// </summary>
        static private float _globalLightIntensity = 0;
        static public float GlobalLightIntensity 
        {
            get
            {
                return _globalLightIntensity;
            }
            // The setter does work only when the value changes and a room scene instance exists.
            // Without a scene the value is not stored, so the getter keeps returning the old
            // level.
            set
            {
                if (_globalLightIntensity != value)
                {
                    if (AppConfig.CurrentRoomSceneInstance != null)
                    {
                        float shaderLightValue = 0f;
                        byte skyboxColor = 0;
                        
                        // Mathf.Lerp clamps its factor to [0,1], so the shader value stays between
                        // 0.1 and 0.5. For example, value 0.5 gives 0.3.
                        shaderLightValue = Mathf.Lerp(0.1f,0.5f,value);

                        // The skybox grey runs from 50 to 255, and the cast drops the fraction.
                        // For example, value 0.5 gives 152.5, which becomes 152.
                        skyboxColor = (byte)(Mathf.Lerp(50f,255f,value));
                        // The value is stored only once a scene is confirmed, which keeps the
                        // cached level in step with what the shader received.
                        _globalLightIntensity = value;
                        Shader.SetGlobalFloat("_LightIntensity", shaderLightValue);
                
                        Transform SkyboxTran = null;
                        List<KeyValuePair<SceneReflectionAreaType,Transform>> lst = AppConfig.CurrentRoomSceneInstance.GetSceneAreaTypeList();

                        if(lst != null)
                        {
                            // Scans every area pair. If several are BOX areas, the last one in the
                            // list wins.
                            lst.ForEach(delegate(KeyValuePair<SceneReflectionAreaType,Transform> kvp){
                                if (kvp.Key == SceneReflectionAreaType.BOX)
                                {
                                    SkyboxTran = kvp.Value;
                                }
                            });
                        }
                        if(SkyboxTran != null)
                        {
                            // GetComponentsInChildren includes the BOX transform itself as well as
                            // its descendants, so a UITexture on the root is tinted too.
                            Transform[]  skyboxTranList = SkyboxTran.GetComponentsInChildren<Transform>();
                            if(skyboxTranList != null)
                            {
                                for(int m=0;m< skyboxTranList.Length;m++)
                                {
                                    // The name test is case-insensitive and skips only the
                                    // transform with that name. Its children are still in the flat
                                    // list and are still tinted.
                                    if(skyboxTranList[m].name.ToLower() != "ignore")
                                    {
                                        UITexture texture = skyboxTranList[m].GetComponent<UITexture>();
                                        if (texture != null)
                                        {
                                            // Alpha stays fully opaque. Only the RGB grey changes
                                            // with the light level.
                                            texture.color = new Color32(skyboxColor, skyboxColor, skyboxColor, 255);
                                        }
                                    }
                                }
                            }
                        }                
                    
                    }
                }
            
            }


        }

        /// <summary>
        /// Shader property names shared by the channel accessors below. The black channel uses the
        /// literal "_BlackTex" in place of a constant.
        /// </summary>
        private const string _cRedTex = "_RedTex";
        private const string _cGreenTex = "_GreenTex";
        private const string _cBlueTex = "_BlueTex";
        private const string _cMaskTex = "_MaskTex";
        private const string _cGapTex = "_GapTex";
        private const string _cGapColorTex = "_GapColorTex";

        private const string _cExposure = "_Exposure";
        private const string _cReflection = "_Reflection";

        static public float GetGlobalRotation(Material mat)
        {
            // Returns 0 when the material lacks _GlobalRotation, because GetFloat falls back to 0.
            return ShaderUtility.GetFloat(mat, "_GlobalRotation");
        }
        
        /// <summary>
        /// Writes the shared angle, then recomputes the sine and cosine for all five channels.
        /// Order matters: each channel helper reads _GlobalRotation back from the material, so it
        /// must be written first.
        /// </summary>
        static public void SetGlobalRotation(Material mat, float degrees)
        {
            // C# remainder keeps the sign, so 370 becomes 10 while -30 stays -30.
            degrees %= 360;

            if (mat.HasProperty("_GlobalRotation"))
            {
                mat.SetFloat("_GlobalRotation", degrees);
            }
            // These are the private one-argument overloads. They refresh the derived sine and
            // cosine properties and leave each channel's own angle unchanged.
            SetRedRotation(mat);
            SetGreenRotation(mat);
            SetBlueRotation(mat);
            SetBlackRotation(mat);
            SetMaskRotation(mat);
        }
        
        /// <summary>
        /// Extension method that adds to the stored angle. For example, 350 plus 20 gives 370,
        /// which becomes 10 here. Any leftover is reduced again by the remainder in
        /// SetGlobalRotation.
        /// </summary>
        static public void AddToGlobalRotation(this Material mat, float degrees)
        {
            float currentRotation = GetGlobalRotation(mat);
            float newRotation = currentRotation + degrees;
            if (newRotation >= 360)
            {
                newRotation -= 360;
            }
            
            SetGlobalRotation(mat, newRotation);
        }
        
        /// <summary>
        /// Per-channel angle in degrees, or 0 when the material has no such property. The blue,
        /// green, black and mask getters below follow the same pattern.
        /// </summary>
        static private float GetRedRotation(Material mat)
        {
            if (mat.HasProperty("_RedRotation"))
            {
                return mat.GetFloat("_RedRotation");
            }

            return 0;
        }
        
        /// <summary>
        /// Combines the channel angle with the global angle. For example, red 30 plus global 60
        /// gives 90 degrees, so the sine is 1 and the cosine is about 0. Each target property is
        /// written only if the shader declares it.
        /// </summary>
        static private void SetRedRotation(Material mat)
        {
            float radian = _deg2Rad * (GetRedRotation(mat) + GetGlobalRotation(mat));
            if (mat.HasProperty("_RedRotationSin"))
            {
                mat.SetFloat("_RedRotationSin", Mathf.Sin(radian));
            }
            if (mat.HasProperty("_RedRotationCos"))
            {
                mat.SetFloat("_RedRotationCos", Mathf.Cos(radian));
            }
        }

        static private float GetBlueRotation(Material mat)
        {
            if (mat.HasProperty("_BlueRotation"))
            {
                return mat.GetFloat("_BlueRotation");
            }
                
            return 0;
        }

        /// <summary>
        /// Same sine and cosine refresh as the red channel, for the blue angle plus the global
        /// angle.
        /// </summary>
        static private void SetBlueRotation(Material mat)
        {
            float radian = _deg2Rad * (GetBlueRotation(mat) + GetGlobalRotation(mat));
            if (mat.HasProperty("_BlueRotationSin"))
            {
                mat.SetFloat("_BlueRotationSin", Mathf.Sin(radian));
            }
            if (mat.HasProperty("_BlueRotationCos"))
            {
                mat.SetFloat("_BlueRotationCos", Mathf.Cos(radian));
            }
        }

        static private float GetGreenRotation(Material mat)
        {
            if (mat.HasProperty("_GreenRotation"))
            {
                return mat.GetFloat("_GreenRotation");
            }
                
            return 0;
        }

        /// <summary>
        /// Same sine and cosine refresh, for the green angle plus the global angle.
        /// </summary>
        static private void SetGreenRotation(Material mat)
        {
            float radian = _deg2Rad * (GetGreenRotation(mat) + GetGlobalRotation(mat));
            if (mat.HasProperty("_GreenRotationSin"))
            {
                mat.SetFloat("_GreenRotationSin", Mathf.Sin(radian));
            }
            if (mat.HasProperty("_GreenRotationCos"))
            {
                mat.SetFloat("_GreenRotationCos", Mathf.Cos(radian));
            }
        }

        static private float GetBlackRotation(Material mat)
        {
            if (mat.HasProperty("_BlackRotation"))
            {
                return mat.GetFloat("_BlackRotation");
            }
                
            return 0;
        }

        /// <summary>
        /// Same sine and cosine refresh, for the black angle plus the global angle.
        /// </summary>
        static private void SetBlackRotation(Material mat)
        {
            float radian = _deg2Rad * (GetBlackRotation(mat) + GetGlobalRotation(mat));
            if (mat.HasProperty("_BlackRotationSin"))
            {
                mat.SetFloat("_BlackRotationSin", Mathf.Sin(radian));
            }
            if (mat.HasProperty("_BlackRotationCos"))
            {
                mat.SetFloat("_BlackRotationCos", Mathf.Cos(radian));
            }
        }

        /// <summary>
        /// Same sine and cosine refresh, for the mask angle plus the global angle.
        /// </summary>
        static private void SetMaskRotation(Material mat)
        {
            float radian = _deg2Rad * (GetMaskRotation(mat) + GetGlobalRotation(mat));
            if (mat.HasProperty("_MaskRotationSin"))
            {
                mat.SetFloat("_MaskRotationSin", Mathf.Sin(radian));
            }
            if (mat.HasProperty("_MaskRotationCos"))
            {
                mat.SetFloat("_MaskRotationCos", Mathf.Cos(radian));
            }
        }

        static private float GetMaskRotation(Material mat)
        {
            if (mat.HasProperty("_MaskRotation"))
            {
                return mat.GetFloat("_MaskRotation");
            }

            return 0;
        }

        // 全局缩放在[0.1, 10]范围上线性变化，_GlobalScale将Shader全局scale要乘的坐标进行映射
        // 从而在[0.1, 10]范围上进行倒数映射到[1.0, 0.0]范围上进行线性变化
        static public void SetGlobalScale(Material mat, float scale)
        {
            // Maps a 0..1 slider value onto mask tiling in reverse: 0 gives 10, 1 gives 0.1, and
            // 0.5 gives 5.05. Inputs outside [0,1] are clamped by Lerp.
            scale = Mathf.Lerp(10.0f, 0.1f, scale);
            mat.SetTextureScale(_cMaskTex, new Vector2(scale, scale));
     
        }

        /// <summary>
        /// Writes the tiling directly with no mapping and no property check. Pair it with
        /// GetGlobalScaleWithoutLerp.
        /// </summary>
        static public void SetGlobalScaleWithoutLerp(Material mat, float scale)
        {
            mat.SetTextureScale(_cMaskTex, new Vector2(scale, scale));
        }

        static public void SetGlobalScaleVectorWithoutLerp(this Material mat, Vector2 vector)
        {
            mat.SetTextureScale(_cMaskTex, vector);
        }

        static public float GetGlobalScale(Material mat)
        {
            Vector2 scale = mat.GetTextureScale(_cMaskTex);
            // Inverts SetGlobalScale using only the x tiling. For example, x 5.05 gives 4.95/9.9 =
            // 0.5, and the Lerp below returns 0.5. Tiling outside [0.1,10] is clamped to an output
            // of 0 or 1.
            float value = (scale.x - 0.1f) / (10 - 0.1f);
            return Mathf.Lerp(1.0f, 0, value);
        }

        static public float GetGlobalScaleWithoutLerp(Material mat)
        {
            return mat.GetTextureScale(_cMaskTex).x;
        }
        static public Vector2 GetGlobalScaleVetorWithoutLerp(this Material mat)
        {
            return mat.GetTextureScale(_cMaskTex);
        }

        /// <summary>
        /// Moves every channel that the shader declares by the same UV delta. Each delta is scaled
        /// by that texture's own tiling.
        /// </summary>
        static public void SetGlobalOffset(this Material mat, Vector2 offset)
        {
            if (mat.HasProperty(_cRedTex))
            {
                mat.SetTextureOffset(_cRedTex, DeltaOffset( mat, _cRedTex, offset));
            }
            if (mat.HasProperty(_cGreenTex))
            {
                mat.SetTextureOffset(_cGreenTex, DeltaOffset( mat, _cGreenTex, offset));
            }
            if (mat.HasProperty(_cBlueTex))
            {
                mat.SetTextureOffset(_cBlueTex, DeltaOffset( mat, _cBlueTex, offset));
            }
            if (mat.HasProperty("_BlackTex"))
            {
                mat.SetTextureOffset("_BlackTex", DeltaOffset( mat, "_BlackTex", offset));
            }
            if (mat.HasProperty(_cMaskTex))
            {
                 // For example, a delta of (0.1,0) on a mask with tiling (2,2) and offset (0,0)
                 // gives (0.2,0).
                 Vector2 temp = DeltaOffset( mat, _cMaskTex, offset);
                DebugLog.Log("======= SetGlobalOffset masktex = "+temp.x+" "+temp.y+" ");
                mat.SetTextureOffset(_cMaskTex, temp);
            }
        }

        static public Vector2 GetGlobalOffset(this Material mat)
        {
            return mat.GetTextureOffset(_cMaskTex);
        }

        /// <summary>
        /// Subtracts 360 only once, so 400 is stored as 40 and 725 as 365, while negative angles
        /// pass unchanged. SetRotation then applies the same single subtraction. This overload
        /// stores only _RedRotation. The derived sine and cosine change only on a later
        /// SetGlobalRotation call.
        /// </summary>
        static public void SetRedRotation(Material mat, float degrees)
        {
            if (degrees >= 360.0f)
            {
                degrees -= 360.0f;
            }
            SetRotation(mat, "_RedRotation", degrees);
        }

        /// <summary>
        /// The red texture accessors below delegate to the guarded generic helpers, so a missing
        /// property returns null, one, zero or no write.
        /// </summary>
        static public Texture GetRedTexture(Material mat)
        {
            return GetTexture(mat, _cRedTex);
        }

        static public void SetRedTexture(Material mat, Texture texture)
        {
            SetTexture(mat, _cRedTex, texture);
        }

        static public Vector2 GetRedScale(Material mat)
        {
            return GetTextureScale(mat, _cRedTex);
        }

        static public void SetRedScale(Material mat, Vector2 scale)
        {
            SetTextureScale(mat, _cRedTex, scale);
        }

        static public Vector2 GetRedOffset(Material mat)
        {
            return GetTextureOffset(mat, _cRedTex);
        }

        static public void SetRedOffset(Material mat, Vector2 offset)
        {
            SetTextureOffset(mat, _cRedTex, offset);
        }

        /// <summary>
        /// Same single wrap as the red overload. The green sine and cosine are refreshed only by
        /// SetGlobalRotation.
        /// </summary>
        static public void SetGreenRotation(Material mat, float degrees)
        {
            if (degrees >= 360.0f)
            {
                degrees -= 360.0f;
            }
            SetRotation(mat, "_GreenRotation", degrees);
        }

        static public Texture GetGreenTexture(Material mat)
        {
            return GetTexture(mat, _cGreenTex);
        }

        static public void SetGreenTexture(Material mat, Texture texture)
        {
            SetTexture(mat, _cGreenTex, texture);
        }

        static public Vector2 GetGreenScale(Material mat)
        {
            return GetTextureScale(mat, _cGreenTex);
        }

        static public void SetGreenScale(Material mat, Vector2 scale)
        {
            SetTextureScale(mat, _cGreenTex, scale);
        }

        static public Vector2 GetGreenOffset(Material mat)
        {
            return GetTextureOffset(mat, _cGreenTex);
        }

        static public void SetGreenOffset(Material mat, Vector2 offset)
        {
            SetTextureOffset(mat, _cGreenTex, offset);
        }

        /// <summary>
        /// Same single wrap as the red overload. The blue sine and cosine are refreshed only by
        /// SetGlobalRotation.
        /// </summary>
        static public void SetBlueRotation(Material mat, float degrees)
        {
            if (degrees >= 360.0f)
            {
                degrees -= 360.0f;
            }
            SetRotation(mat, "_BlueRotation", degrees);
        }

        static public Texture GetBlueTexture(Material mat)
        {
            return GetTexture(mat, _cBlueTex);
        }

        static public void SetBlueTexture(Material mat, Texture texture)
        {
            SetTexture(mat, _cBlueTex, texture);
        }

        static public Vector2 GetBlueScale(Material mat)
        {
            return GetTextureScale(mat, _cBlueTex);
        }

        static public void SetBlueScale(Material mat, Vector2 scale)
        {
            SetTextureScale(mat, _cBlueTex, scale);
        }

        static public Vector2 GetBlueOffset(Material mat)
        {
            return GetTextureOffset(mat, _cBlueTex);
        }

        static public void SetBlueOffset(Material mat, Vector2 offset)
        {
            SetTextureOffset(mat, _cBlueTex, offset);
        }

        /// <summary>
        /// The black channel is addressed by the literal "_BlackTex". SetGlobalOffset checks the
        /// same name.
        /// </summary>
        static public Texture GetBlackTexture(Material mat)
        {
            return GetTexture(mat, "_BlackTex");
        }

        static public void SetBlackTexture(Material mat, Texture texture)
        {
            SetTexture(mat, "_BlackTex", texture);
        }

        static public Vector2 GetBlackScale(Material mat)
        {
            return GetTextureScale(mat, "_BlackTex");
        }

        static public void SetBlackScale(Material mat, Vector2 scale)
        {
            SetTextureScale(mat, "_BlackTex", scale);
        }

        static public Vector2 GetBlackOffset(Material mat)
        {
            return GetTextureOffset(mat, "_BlackTex");
        }

        static public void SetBlackOffset(Material mat, Vector2 offset)
        {
            SetTextureOffset(mat, "_BlackTex", offset);
        }

        /// <summary>
        /// Same single wrap as the red overload. The black sine and cosine are refreshed only by
        /// SetGlobalRotation.
        /// </summary>
        static public void SetBlackRotation(Material mat, float degrees)
        {
            if (degrees >= 360.0f)
            {
                degrees -= 360.0f;
            }
            SetRotation(mat, "_BlackRotation", degrees);
        }

        /// <summary>
        /// Same single wrap as the red overload. The mask sine and cosine are refreshed only by
        /// SetGlobalRotation.
        /// </summary>
        static public void SetMaskRotation(Material mat, float degrees)
        {
            if (degrees >= 360.0f)
            {
                degrees -= 360.0f;
            }
            SetRotation(mat, "_MaskRotation", degrees);
        }

        static public Texture GetMaskTexture(Material mat)
        {
            return GetTexture(mat, _cMaskTex);
        }

        static public void SetMaskTexture(Material mat, Texture texture)
        {
            SetTexture(mat, _cMaskTex, texture);
        }

        /// <summary>
        /// The mask tiling also holds the global scale, so SetMaskScale changes what GetGlobalScale
        /// reports.
        /// </summary>
        static public Vector2 GetMaskScale(Material mat)
        {
            return GetTextureScale(mat, _cMaskTex);
        }

        static public void SetMaskScale(Material mat, Vector2 scale)
        {
            SetTextureScale(mat, _cMaskTex, scale);
        }

        static public Vector2 GetMaskOffset(Material mat)
        {
            return GetTextureOffset(mat, _cMaskTex);
        }

        static public void SetMaskOffset(Material mat, Vector2 offset)
        {
            SetTextureOffset(mat, _cMaskTex, offset);
        }

        /// <summary>
        /// Returns null when the transform or its Renderer is missing, so the brick helpers can
        /// skip work.
        /// </summary>
        static public Material GetMaterial(Transform transform)
        {
            if (null == transform)
            {
                return null;
            }

            Renderer render = transform.GetComponent<Renderer>();
            if (null == render)
            {
                return null;
            }

            // sharedMaterial is the material asset itself, so edits through it affect every
            // renderer that shares the material.
            return render.sharedMaterial;
        }

        static public void SetShowBrick(bool isShow, Transform transform)
        {
            Material mat = GetMaterial(transform);
            if (mat != null)
            {
                // The shader flag is stored as a float, 1 for shown and 0 for hidden.
                SetFloat(mat, "_ShowBrickJoint", isShow ? 1.0f : 0f);
            }
        }

        static public bool GetShowBrick(Transform transform)
        {
            Material mat = GetMaterial(transform);
            if (mat != null)
            {
                float value = GetFloat(mat, "_ShowBrickJoint");
                // Any non-zero value counts as shown. A missing material or property reads as 0
                // and so returns false.
                if (0 != value)
                {
                    return true;
                }
            }
            return false;

        }

        static public void SetBrickColor(Transform transform, Color color)
        {
            Material mat = GetMaterial(transform);
            if (mat != null)
            {
                SetColor(mat, "_BrickJointColor", color);
                // Recorded only after the color is set and only when a material exists. A
                // transform without a renderer records nothing.
                RoomSceneInfo.RecordAreaScheme(transform.gameObject);
            }
        }

        static public Color GetBrickColor(Transform transform)
        {
            Material mat = GetMaterial(transform);
            if (mat != null)
            {
                return ShaderUtility.GetColor(mat, "_BrickJointColor");
            }
            // Returns black when there is no material. When the material exists but lacks the
            // property, GetColor returns gray instead.
            return Color.black;
        }

        static public void UseDefaultLightIntensity(Material mat, bool useDefault)
        {
            SetFloat(mat, "_UseDefaultLightIntensity", (useDefault) ? 1 : 0);
        }

        static public bool DefaultLightIntensityEnabled(Material mat)
        {
            // Exact comparison with 1. A missing property reads as 0, so the result is false.
            return (GetFloat(mat, "_UseDefaultLightIntensity") == 1);
        }

        static public float GetHighlightIntensity(Material mat)
        {
            return GetFloat(mat, "_HighlightIntensity");
        }

        static public void SetHighlightIntensity(this Material mat, float value)
        {
            SetFloat(mat, "_HighlightIntensity", value);
        }

        static public Color GetHighlightColor(Material mat)
        {
            return GetColor(mat, "_HighlightColor");
        }

        static public void SetHighlightColor(this Material mat, Color color)
        {
            SetColor(mat, "_HighlightColor", color);
        }

        /// <summary>
        /// Builds a Z-axis rotation matrix with a translation of (1,1,1) and unit scale. Unlike the
        /// other setters, it writes without checking that the property exists.
        /// </summary>
        static public void SetRotationMatrix(Material mat, string propertyName, float rotation)
        {
            if (mat != null)
            {
                Quaternion quaternion = Quaternion.Euler(0, 0, rotation);
                Matrix4x4 matrix4x4 = Matrix4x4.TRS(Vector3.one, quaternion, Vector3.one);
                mat.SetMatrix(propertyName, matrix4x4);
            }
        }

        static public void SetRotation(Material mat, string propertyName, float rotation)
        {
            if (mat != null)
            {
                // Only one 360 is removed and negatives are left unchanged. For example, 370
                // becomes 10.
                if (rotation >= 360.0f)
                {
                    rotation -= 360.0f;
                }
                mat.SetFloat(propertyName, rotation);
            }
        }

        /// <summary>
        /// The guarded getters below return fixed fallbacks for a null material or missing
        /// property: 0 for floats, gray for colors, null for textures, one for scale and zero for
        /// offset and vectors.
        /// </summary>
        static public float GetFloat(Material mat, string propertyName)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    return mat.GetFloat(propertyName);
                }
            }

            return 0f;
        }

        /// <summary>
        /// The guarded setters do nothing for a null material or an undeclared property, so no
        /// error is raised.
        /// </summary>
        static public void SetFloat(Material mat, string propertyName, float value)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    mat.SetFloat(propertyName, value);
                }
            }
        }
        static public Color GetColor(Material mat, string propertyName)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    return mat.GetColor(propertyName);
                }
            }

            return Color.gray;
        }

        static public void SetColor(Material mat, string propertyName, Color color)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    mat.SetColor(propertyName, color);
                }
            }
        }

        static public Texture GetTexture(Material mat, string propertyName)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    return mat.GetTexture(propertyName);
                }
            }

            return null;
        }

        static public void SetTexture(Material mat, string propertyName, Texture texture)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    mat.SetTexture(propertyName, texture);
                }
            }
        }

        static public Vector2 GetTextureScale(Material mat, string propertyName)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    return mat.GetTextureScale(propertyName);
                }
            }

            return Vector2.one;
        }

        static public void SetTextureScale(Material mat, string propertyName, Vector2 scale)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    mat.SetTextureScale(propertyName, scale);
                }
            }
        }

        static public Vector2 GetTextureOffset(Material mat, string propertyName)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    return mat.GetTextureOffset(propertyName);
                }
            }

            return Vector2.zero;
        }

        static public void SetTextureOffset(Material mat, string propertyName, Vector2 offset)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    mat.SetTextureOffset(propertyName, offset);
                }
            }
        }

        static public void SetVector(Material mat, string propertyName, Vector4 vector)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    mat.SetVector(propertyName, vector);
                }
            }
        }

        static public Vector4 GetVector(Material mat, string propertyName)
        {
            if (mat != null)
            {
                if (mat.HasProperty(propertyName))
                {
                    return mat.GetVector(propertyName);
                }
            }

            return Vector4.zero;
        }

        /// <summary>
        /// Reads the offset and scale without a property check, so callers must first confirm the
        /// property exists, as SetGlobalOffset does. For example, offset (0.5,0), scale (2,1) and
        /// delta (0.1,0.1) give (0.7,0.1).
        /// </summary>
        static public Vector2 DeltaOffset(Material mat, string propertyName, Vector2 deltaUV)
        {
            Vector2 offset = mat.GetTextureOffset(propertyName);
            Vector2 scale = mat.GetTextureScale(propertyName);
            return offset + new Vector2(deltaUV.x * scale.x, deltaUV.y * scale.y);
        }

        static public string ColorToHex(Color color)
        {
            // The implicit conversion to Color32 scales each channel from 0..1 to 0..255. Pure red
            // becomes "#FF0000FF", uppercase in RGBA order.
            Color32 color32 = color;
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color32.r, color32.g, color32.b, color32.a);
        }

        static public Color HexToColor(string hex)
        {
            // Removes every "0x" and "#" anywhere in the string, not only a prefix. Only lowercase
            // "0x" is matched.
            hex = hex.Replace("0x", string.Empty);
            hex = hex.Replace("#", string.Empty);
            byte a = 255;
            // At least six characters must remain, or Substring throws. A non-hex pair makes
            // byte.Parse throw a FormatException.
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            // Alpha is read only when exactly eight characters remain. Any other length leaves it
            // at 255, so output from ColorToHex round-trips while a 6-digit value gives an opaque
            // color.
            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            }
            return new Color32(r, g, b, a);
        }
    }
}

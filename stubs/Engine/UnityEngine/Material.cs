// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity engine): no drawing; materials keep their properties by name and shaders are a name registry, so a room's look can be printed and tested.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private const string MainTex = "_MainTex";

        // Floats, Colors, Vector4s, Matrix4x4s and Textures by property name.
        private readonly SortedDictionary<string, object> m_Values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        // Texture tiling (scale) and offset by texture property name.
        private readonly SortedDictionary<string, Vector2> m_Scales = new SortedDictionary<string, Vector2>(StringComparer.Ordinal);
        private readonly SortedDictionary<string, Vector2> m_Offsets = new SortedDictionary<string, Vector2>(StringComparer.Ordinal);

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (KeyValuePair<string, object> kv in source.m_Values) m_Values[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.m_Scales) m_Scales[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.m_Offsets) m_Offsets[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture(MainTex); }
            set { SetTexture(MainTex, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset(MainTex); }
            set { SetTextureOffset(MainTex, value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale(MainTex); }
        }

        // True when the property was set on this material or its shader declares it.
        public bool HasProperty(string name)
        {
            return m_Values.ContainsKey(name) || m_Scales.ContainsKey(name) || m_Offsets.ContainsKey(name)
                || (shader != null && shader.Declares(name));
        }

        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }

        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }

        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }

        public void SetMatrix(string name, Matrix4x4 value) { m_Values[name] = value; }

        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }

        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
        public Vector2 GetTextureScale(string name)
        {
            Vector2 v;
            return m_Scales.TryGetValue(name, out v) ? v : Vector2.one;
        }

        // Every property set on this material, sorted by name. Texture tiling and offset appear as
        // "NAME.scale" and "NAME.offset" (Vector2); the rest under their own name with the value's type.
        public IEnumerable<KeyValuePair<string, object>> Properties
        {
            get
            {
                SortedDictionary<string, object> all = new SortedDictionary<string, object>(m_Values, StringComparer.Ordinal);
                foreach (KeyValuePair<string, Vector2> kv in m_Scales) all[kv.Key + ".scale"] = kv.Value;
                foreach (KeyValuePair<string, Vector2> kv in m_Offsets) all[kv.Key + ".offset"] = kv.Value;
                return all;
            }
        }

        private T Get<T>(string name, T fallback)
        {
            object v;
            return m_Values.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Registry = new Dictionary<string, Shader>(StringComparer.Ordinal);
        private static readonly SortedDictionary<string, object> s_Globals = new SortedDictionary<string, object>(StringComparer.Ordinal);

        // The material properties the app's tile shaders (all registered shaders) take: the names src reads and writes.
        private static readonly string[] s_TileProperties =
        {
            "_MainTex", "_MaskTex", "_RedTex", "_GreenTex", "_BlueTex", "_BlackTex",
            "_GlobalRotation", "_RedRotation", "_GreenRotation", "_BlueRotation", "_BlackRotation", "_MaskRotation",
            "_RedRotationSin", "_RedRotationCos", "_GreenRotationSin", "_GreenRotationCos",
            "_BlueRotationSin", "_BlueRotationCos", "_BlackRotationSin", "_BlackRotationCos",
            "_MaskRotationSin", "_MaskRotationCos",
            "_HideMainTex", "_HideRedTex", "_HideGreenTex", "_HideBlueTex",
            "_ShowBrickJoint", "_BrickJointColor", "_UseDefaultLightIntensity", "_HighlightIntensity", "_HighlightColor",
        };

        static Shader()
        {
            foreach (string name in new[] { "AC/Diffuse/AlphaMask", "AC/ARGB" })
                s_Registry[name] = new Shader(name);
        }

        private Shader(string name)
        {
            this.name = name;
        }

        internal bool Declares(string property) { return Array.IndexOf(s_TileProperties, property) >= 0; }

        // The registered shader of that name, or a real null (there are no shader files).
        public static Shader Find(string name)
        {
            Shader s;
            return name != null && s_Registry.TryGetValue(name, out s) ? s : null;
        }

        public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }

        // Every global shader value set so far, sorted by name.
        public static IEnumerable<KeyValuePair<string, object>> GlobalProperties
        {
            get { return new SortedDictionary<string, object>(s_Globals, StringComparer.Ordinal); }
        }
    }
}

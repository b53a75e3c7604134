// Stand-in for Unity's serialized prefabs (Unity engine): a layout is the plainest form of a prefab, a JSON
// object tree read into a GameObject asset (not in the scene, no Awake) that Instantiate copies into the scene.
//   {"name", "active"?, "layer"?, "position"|"localPosition"?, "rotation"? (euler), "scale"?,
//    "components": [{"type": "ClassName", "field": value, ...}], "children": [ ... ]}
// Values: numbers, strings (enum names too), booleans; [n, ...] for vectors/colours/rects/quaternions and for
// lists/arrays; "@A/B" = the object at that path under the layout root ("@" = the root) given as GameObject,
// Transform or the field type's component; "res:Path" = Resources.Load of that path; {...} = a plain class, or for a
// Material member {"shader": "Name", "name"?: "..."} = a new material with that registered shader.
// Public fields, public settable properties and [SerializeField] fields are set; anything else is an error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Layout
    {
        static readonly object Deferred = new object();

        sealed class Context
        {
            public string Source;
            public GameObject Root;
            public readonly List<Action> Pending = new List<Action>();
        }

        /// <summary>Builds the prefab asset described by the JSON text. source names the file in error messages;
        /// defaultName is the root's name when the JSON has none.</summary>
        public static GameObject Load(string json, string source, string defaultName = null)
        {
            var ctx = new Context { Source = source };
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new InvalidDataException("Layout " + source + ": bad JSON: " + e.Message, e);
            }
            using (doc)
            {
                var root = Build(doc.RootElement, ctx, defaultName ?? "GameObject", "");
                // References are set only here, after the whole tree is built, so "@A/B" may name
                // an object declared later in the file; a path that still finds nothing throws at
                // this point.
                foreach (var a in ctx.Pending) a();
                return root;
            }
        }

        static Exception Error(Context ctx, string where, string what)
        {
            return new InvalidDataException("Layout " + ctx.Source + ": " + where + ": " + what);
        }

        static GameObject Build(JsonElement el, Context ctx, string defaultName, string parentPath)
        {
            if (el.ValueKind != JsonValueKind.Object) throw Error(ctx, parentPath, "an object is expected, not " + el.ValueKind);
            string name = defaultName;
            JsonElement n;
            if (el.TryGetProperty("name", out n)) name = n.GetString();
            string path = parentPath.Length == 0 ? name : parentPath + "/" + name;
            var go = new GameObject(name, true);
            // The first object Build creates is the top of the layout, because children are built
            // inside their parent's call; "@" paths resolve from it.
            if ((object)ctx.Root == null) ctx.Root = go;
            var t = go.m_Transform;
            foreach (var p in el.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "name":
                        break;
                    case "active":
                        go.m_ActiveSelf = (bool)Convert(p.Value, typeof(bool), ctx, path + ".active", null);
                        break;
                    case "layer":
                        go.m_Layer = (int)Convert(p.Value, typeof(int), ctx, path + ".layer", null);
                        break;
                    case "position":
                    case "localPosition":
                        t.m_LocalPosition = (Vector3)Convert(p.Value, typeof(Vector3), ctx, path + "." + p.Name, null);
                        break;
                    case "rotation":
                        t.m_LocalRotation = Quaternion.Euler((Vector3)Convert(p.Value, typeof(Vector3), ctx, path + ".rotation", null));
                        break;
                    case "scale":
                        t.m_LocalScale = (Vector3)Convert(p.Value, typeof(Vector3), ctx, path + ".scale", null);
                        break;
                    case "components":
                        if (p.Value.ValueKind != JsonValueKind.Array) throw Error(ctx, path, "\"components\" must be an array");
                        foreach (var ce in p.Value.EnumerateArray()) AddComponent(go, ce, ctx, path);
                        break;
                    case "children":
                        if (p.Value.ValueKind != JsonValueKind.Array) throw Error(ctx, path, "\"children\" must be an array");
                        foreach (var che in p.Value.EnumerateArray())
                        {
                            var child = Build(che, ctx, "GameObject", path);
                            child.m_Transform.m_Parent = t;
                            t.m_Children.Add(child.m_Transform);
                        }
                        break;
                    default:
                        throw Error(ctx, path, "unknown key \"" + p.Name + "\"");
                }
            }
            return go;
        }

        static void AddComponent(GameObject go, JsonElement el, Context ctx, string path)
        {
            JsonElement te;
            if (el.ValueKind != JsonValueKind.Object || !el.TryGetProperty("type", out te) || te.ValueKind != JsonValueKind.String)
                throw Error(ctx, path, "each component needs a \"type\"");
            string typeName = te.GetString();
            Type type = FindComponentType(typeName, ctx, path);
            var c = go.AddComponentNoMessages(type);
            string where = path + " [" + typeName + "]";
            foreach (var p in el.EnumerateObject())
            {
                if (p.Name == "type") continue;
                SetMember(c, p.Name, p.Value, ctx, where);
            }
        }

        // ---- members ----

        static readonly Dictionary<string, MemberInfo> s_Members = new Dictionary<string, MemberInfo>();

        static MemberInfo FindSettable(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MemberInfo found;
            if (s_Members.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = type; k != null && k != typeof(object) && found == null; k = k.BaseType)
            {
                var f = k.GetField(name, flags);
                // Unity's serializer writes only fields, but this stub also accepts public
                // settable properties; readonly and const fields are refused even when public.
                if (f != null && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    found = f;
                    break;
                }
                foreach (var p in k.GetProperties(flags))
                {
                    if (p.Name == name && p.GetIndexParameters().Length == 0 && p.SetMethod != null && p.SetMethod.IsPublic)
                    {
                        found = p;
                        break;
                    }
                }
            }
            // Misses are cached as null too, so reflection looks up a bad member name only once
            // per type.
            s_Members[key] = found;
            return found;
        }

        static void SetMember(object target, string name, JsonElement value, Context ctx, string where)
        {
            var m = FindSettable(target.GetType(), name);
            if (m == null)
                throw Error(ctx, where, target.GetType().Name + " has no public field, public settable property or [SerializeField] field \"" + name + "\"");
            var f = m as FieldInfo;
            var p = m as PropertyInfo;
            Type mt = f != null ? f.FieldType : p.PropertyType;
            Action<object> set = v =>
            {
                if (f != null) f.SetValue(target, v);
                else p.SetValue(target, v);
            };
            object val = Convert(value, mt, ctx, where + "." + name, set);
            // Deferred means an "@path" reference was queued with this setter, so nothing is
            // written now.
            if (val != Deferred) set(val);
        }

        // ---- values ----

        static object Convert(JsonElement el, Type t, Context ctx, string where, Action<object> setLater)
        {
            Type u = Nullable.GetUnderlyingType(t);
            if (u != null)
            {
                if (el.ValueKind == JsonValueKind.Null) return null;
                t = u;
            }
            switch (el.ValueKind)
            {
                case JsonValueKind.Null:
                    if (t.IsValueType) throw Error(ctx, where, "null for a " + t.Name);
                    return null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (t == typeof(bool)) return el.GetBoolean();
                    throw Error(ctx, where, "a boolean for a " + t.Name);
                case JsonValueKind.Number:
                    return Number(el, t, ctx, where);
                case JsonValueKind.String:
                    return Text(el.GetString(), t, ctx, where, setLater);
                case JsonValueKind.Array:
                    return Array(el, t, ctx, where);
                default:
                    return Instance(el, t, ctx, where);
            }
        }

        static object Number(JsonElement el, Type t, Context ctx, string where)
        {
            if (t.IsEnum)
            {
                long l;
                if (!el.TryGetInt64(out l)) throw Error(ctx, where, "a whole number is expected for " + t.Name);
                return Enum.ToObject(t, l);
            }
            if (t == typeof(float)) return (float)el.GetDouble();
            if (t == typeof(double)) return el.GetDouble();
            if (t == typeof(decimal)) return el.GetDecimal();
            if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte) || t == typeof(uint) ||
                t == typeof(ulong) || t == typeof(ushort) || t == typeof(sbyte))
            {
                long l;
                if (!el.TryGetInt64(out l)) throw Error(ctx, where, "a whole number is expected for " + t.Name);
                return System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
            }
            throw Error(ctx, where, "a number for a " + t.Name);
        }

        static object Text(string s, Type t, Context ctx, string where, Action<object> setLater)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (s.StartsWith("@"))
                {
                    if (setLater == null) throw Error(ctx, where, "a reference cannot go here");
                    string path = s.Substring(1);
                    ctx.Pending.Add(() => setLater(Resolve(path, t, ctx, where)));
                    return Deferred;
                }
                if (s.StartsWith("res:"))
                {
                    var o = Resources.Load(s.Substring(4), t);
                    if ((object)o == null) throw Error(ctx, where, "no " + t.Name + " resource at " + s.Substring(4));
                    return o;
                }
                throw Error(ctx, where, "\"@path\" or \"res:path\" is expected for a " + t.Name + ", not \"" + s + "\"");
            }
            if (t == typeof(string) || t == typeof(object)) return s;
            if (t.IsEnum)
            {
                try { return Enum.Parse(t, s, true); }
                catch (ArgumentException) { throw Error(ctx, where, "\"" + s + "\" is not a " + t.Name); }
            }
            if (t == typeof(char) && s.Length == 1) return s[0];
            throw Error(ctx, where, "a string for a " + t.Name);
        }

        static object Resolve(string path, Type t, Context ctx, string where)
        {
            // Paths are relative to the root and leave out its name: a root "Room" with a child
            // "Door" is "@Door", not "@Room/Door".
            var tr = path.Length == 0 ? ctx.Root.m_Transform : ctx.Root.m_Transform.Find(path);
            if ((object)tr == null) throw Error(ctx, where, "no object at @" + path);
            var go = tr.m_GameObject;
            if (t == typeof(GameObject) || t == typeof(Object)) return go;
            if (typeof(Component).IsAssignableFrom(t))
            {
                var c = go.GetComponent(t);
                if ((object)c == null) throw Error(ctx, where, "@" + path + " has no " + t.Name);
                return c;
            }
            throw Error(ctx, where, "a " + t.Name + " cannot take an object reference");
        }

        static object Array(JsonElement el, Type t, Context ctx, string where)
        {
            int n = el.GetArrayLength();
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var arr = System.Array.CreateInstance(et, n);
                int i = 0;
                foreach (var item in el.EnumerateArray())
                {
                    int idx = i++;
                    var v = Convert(item, et, ctx, where + "[" + idx + "]", x => arr.SetValue(x, idx));
                    if (v != Deferred) arr.SetValue(v, idx);
                }
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                int i = 0;
                foreach (var item in el.EnumerateArray())
                {
                    int idx = i++;
                    var v = Convert(item, et, ctx, where + "[" + idx + "]", x => list[idx] = x);
                    // A queued reference gets a null placeholder so that later items keep their
                    // index; the pending action then overwrites slot idx.
                    list.Add(v == Deferred ? null : v);
                }
                return list;
            }
            if (t.IsValueType && !t.IsPrimitive && !t.IsEnum)
            {
                var nums = new float[n];
                int i = 0;
                foreach (var item in el.EnumerateArray())
                {
                    if (item.ValueKind != JsonValueKind.Number) throw Error(ctx, where, "numbers are expected for a " + t.Name);
                    nums[i++] = (float)item.GetDouble();
                }
                return Struct(t, nums, ctx, where);
            }
            throw Error(ctx, where, "an array for a " + t.Name);
        }

        static object Struct(Type t, float[] nums, Context ctx, string where)
        {
            // Three numbers mean Euler angles for a Quaternion and an opaque colour otherwise:
            // [1,0,0] becomes Color(1,0,0,1), or alpha 255 for a Color32.
            if (t == typeof(Quaternion) && nums.Length == 3) return Quaternion.Euler(new Vector3(nums[0], nums[1], nums[2]));
            if (t == typeof(Color) && nums.Length == 3) nums = new[] { nums[0], nums[1], nums[2], 1f };
            if (t == typeof(Color32) && nums.Length == 3) nums = new[] { nums[0], nums[1], nums[2], 255f };
            foreach (var ctor in t.GetConstructors())
            {
                var ps = ctor.GetParameters();
                // The first constructor whose parameters are all numeric and match the count of
                // numbers is used; if there is none, the numbers fill x,y,z,w or r,g,b,a by name.
                if (ps.Length != nums.Length || !ps.All(p => p.ParameterType.IsPrimitive && p.ParameterType != typeof(bool) && p.ParameterType != typeof(char))) continue;
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) args[i] = System.Convert.ChangeType(nums[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
                return ctor.Invoke(args);
            }
            bool colour = t.GetField("r") != null || t.GetProperty("r") != null;
            string[] names = colour ? new[] { "r", "g", "b", "a" } : new[] { "x", "y", "z", "w" };
            if (nums.Length > names.Length) throw Error(ctx, where, "too many numbers for a " + t.Name);
            object box = Activator.CreateInstance(t);
            for (int i = 0; i < nums.Length; i++)
            {
                var f = t.GetField(names[i]);
                var p = t.GetProperty(names[i]);
                if (f != null) f.SetValue(box, System.Convert.ChangeType(nums[i], f.FieldType, CultureInfo.InvariantCulture));
                else if (p != null && p.CanWrite) p.SetValue(box, System.Convert.ChangeType(nums[i], p.PropertyType, CultureInfo.InvariantCulture));
                else throw Error(ctx, where, t.Name + " has no " + names[i]);
            }
            return box;
        }

        static object Instance(JsonElement el, Type t, Context ctx, string where)
        {
            if (t == typeof(Material)) return NewMaterial(el, ctx, where);
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsAbstract || t == typeof(string))
                throw Error(ctx, where, "an object for a " + t.Name);
            object inst = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            foreach (var p in el.EnumerateObject()) SetMember(inst, p.Name, p.Value, ctx, where);
            return inst;
        }

        static Material NewMaterial(JsonElement el, Context ctx, string where)
        {
            JsonElement s;
            if (!el.TryGetProperty("shader", out s) || s.ValueKind != JsonValueKind.String) throw Error(ctx, where, "a material needs a \"shader\"");
            var shader = Shader.Find(s.GetString());
            if ((object)shader == null) throw Error(ctx, where, "no shader \"" + s.GetString() + "\"");
            var mat = new Material(shader);
            foreach (var p in el.EnumerateObject())
            {
                if (p.Name == "name") mat.name = p.Value.GetString();
                else if (p.Name != "shader") throw Error(ctx, where, "a material takes only \"shader\" and \"name\", not \"" + p.Name + "\"");
            }
            return mat;
        }

        // ---- component types by short name ----

        static readonly Dictionary<string, List<Type>> s_Types = new Dictionary<string, List<Type>>();
        static int s_IndexedAssemblies = -1;

        static Type FindComponentType(string name, Context ctx, string where)
        {
            List<Type> found;
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // The index is rebuilt only when the assembly count has changed since the last build,
            // so a name that is unknown now stays unknown until another assembly loads.
            if (!s_Types.TryGetValue(name, out found) && assemblies.Length != s_IndexedAssemblies)
            {
                IndexTypes(assemblies);
                s_Types.TryGetValue(name, out found);
            }
            if (found == null || found.Count == 0) throw Error(ctx, where, "unknown component type \"" + name + "\"");
            if (found.Count > 1)
                throw Error(ctx, where, "component type \"" + name + "\" is ambiguous: " + string.Join(", ", found.Select(x => x.FullName)) + " (use the full name)");
            return found[0];
        }

        static void IndexTypes(Assembly[] assemblies)
        {
            s_IndexedAssemblies = assemblies.Length;
            s_Types.Clear();
            var engine = typeof(Component).Assembly;
            foreach (var asm in assemblies)
            {
                if (asm != engine && !asm.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var type in types)
                {
                    if (type.IsAbstract || type.IsGenericTypeDefinition || type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type)) continue;
                    Add(type.Name, type);
                    // Each type is indexed under both its short and its full name, so "Game.Door"
                    // resolves even when two types share the short name "Door".
                    if (type.FullName != type.Name) Add(type.FullName, type);
                }
            }
        }

        static void Add(string key, Type t)
        {
            List<Type> list;
            if (!s_Types.TryGetValue(key, out list)) s_Types[key] = list = new List<Type>();
            if (!list.Contains(t)) list.Add(t);
        }
    }
}

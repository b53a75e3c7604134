// Stand-in for UnityEngine.Object (Unity engine): name, destroyed-object null semantics, Destroy, Instantiate (deep copy), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A component has no name of its own, since its name reads and writes its GameObject's name,
    /// and ==, != and the bool conversion treat a destroyed object as null. Destroy only queues the
    /// object in PlayerLoop. Instantiate rebuilds the whole GameObject tree, then copies fields by
    /// reflection, pointing references into the source tree at their copies, before adding the
    /// clone to the scene and waking it.
    /// </summary>
    public class Object
    {
        internal string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get
            {
                var c = this as Component;
                if (c != null && (object)c.m_GameObject != null) return c.m_GameObject.m_Name;
                return m_Name;
            }
            set
            {
                var c = this as Component;
                if (c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        internal static bool IsAlive(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsAlive(x), yNull = !IsAlive(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // ---- destruction ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            PlayerLoop.QueueDestroy(obj, t);
        }

        // The player has one scene and never unloads it, so there is nothing to mark.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // ---- finding ----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) return (T)(Object)go;
                foreach (var c in go.m_Components)
                    if (c is T && !c.m_Destroyed) return (T)(Object)c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) list.Add((T)(Object)go);
                foreach (var c in go.m_Components)
                    if (c is T && !c.m_Destroyed) list.Add((T)(Object)c);
            }
            return list.ToArray();
        }

        // ---- instantiation ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false);
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if ((object)srcGo == null && (object)srcComp != null) srcGo = srcComp.gameObject;
            // Unity can also instantiate assets such as ScriptableObjects, but this stub throws
            // for anything that is neither a GameObject nor a Component.
            if ((object)srcGo == null)
                throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported by the engine stand-in");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneTree(srcGo, map, pairs);
            copy.m_Name = srcGo.m_Name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);

            // Place in the scene, then wake it up as Unity does. A clone keeps the original's world placement
            // unless it is given a parent with worldPositionStays = false (then its local values are kept).
            Transform st = srcGo.transform, ct = copy.transform;
            if ((object)parent == null || worldPositionStays)
            {
                ct.m_LocalPosition = st.position;
                ct.m_LocalRotation = st.rotation;
            }
            if ((object)parent != null) ct.SetParent(parent, worldPositionStays);
            PlayerLoop.AddToScene(copy);
            if (copy.activeInHierarchy) PlayerLoop.Activate(copy);

            if ((object)srcComp != null) return map[srcComp];
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.m_Name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Layer = src.m_Layer;
            go.m_Tag = src.m_Tag;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            map[st] = dt;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = go.AddComponentNoMessages(c.GetType());
                var sb = c as Behaviour;
                if ((object)sb != null) ((Behaviour)nc).m_Enabled = sb.m_Enabled;
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.m_Parent = dt;
                dt.m_Children.Add(cc.transform);
            }
            return go;
        }

        // Copy what Unity would serialize: public and [SerializeField] fields (all non-[NonSerialized] fields of
        // stand-in types, whose state Unity keeps natively), walking base classes down to the engine's own bases.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsCopiedField(f)) continue;
                    object v = f.GetValue(src);
                    object nv;
                    if (!TryCloneValue(v, f.FieldType, map, depth, out nv)) continue;
                    f.SetValue(dst, nv);
                }
            }
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        internal static bool IsStandInType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static bool IsCopiedField(FieldInfo f)
        {
            if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (IsStandInType(f.DeclaringType)) return true;
            if (f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static bool IsCopyableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsCopyableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsCopyableType(t.GetGenericArguments()[0]);
            if (!t.IsClass || t.IsAbstract || t.Assembly == typeof(object).Assembly) return false;
            return IsStandInType(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool TryCloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (v == null) return IsCopyableType(declared);
            Type t = v.GetType();
            if (!IsCopyableType(t)) return false;
            var uo = v as Object;
            if ((object)uo != null)
            {
                Object mapped;
                result = map.TryGetValue(uo, out mapped) ? mapped : uo;
                return true;
            }
            if (t.IsValueType || t == typeof(string)) { result = v; return true; }
            if (depth > 7) return false;
            if (t.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e;
                    if (TryCloneValue(src.GetValue(i), t.GetElementType(), map, depth + 1, out e)) arr.SetValue(e, i);
                }
                result = arr;
                return true;
            }
            if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                {
                    object e;
                    list.Add(TryCloneValue(item, et, map, depth + 1, out e) ? e : null);
                }
                result = list;
                return true;
            }
            object inst;
            try { inst = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { inst = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, inst, map, depth + 1);
            result = inst;
            return true;
        }
    }
}

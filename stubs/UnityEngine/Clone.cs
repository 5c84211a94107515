// Stand-in for the Unity engine: Instantiate, the deep copy of an object, its children and the serialized
// fields of its components, with references inside the copy pointed at the copies, and the persistent calls of
// its events (Prefab.CopyCalls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also instantiate other objects, such as ScriptableObjects, while this stub
            // throws for anything that is not a game object or a component.
            if (src == null) throw new ArgumentException("Only game objects and components can be instantiated here.");

            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), map);
                    Prefab.CopyCalls(c, (Component)pair.Value, map);
                }
            copy.name = src.name + "(Clone)";

            Transform t = copy.transform;
            Vector3 wp = position ?? src.transform.position;
            Quaternion wr = rotation ?? src.transform.rotation;
            Reparent(t, parent);
            if (parent == null || worldPositionStays || position.HasValue)
            {
                t.position = wp;
                t.rotation = wr;
            }
            RefreshTree(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true) { template = false };
            dst.activeValue = src.activeValue;
            dst.layer = src.layer;
            map[src] = dst;

            var st = (RectTransform)src.transform;
            var dt = (RectTransform)dst.transform;
            map[st] = dt;
            dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
            dt.size = st.size; dt.pivotValue = st.pivotValue;

            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = src.components[i];
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CloneTree(child.go, map);
                cc.transform.parentT = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        // Copies what Unity would serialize: public and [SerializeField] fields of primitive, string, enum,
        // struct, engine object, array or List<> of those, or [Serializable] class types. Other fields keep
        // what the new object's initializer made (so listeners added at run time are not copied).
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (CanCopy(f.FieldType, true))
                        f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
                }
        }

        static bool IsCollection(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool CanCopy(Type t, bool allowCollection)
        {
            // Any struct passes here, while Unity copies only [Serializable] structs and its own
            // value types and leaves other struct fields at their default in the clone.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return CanCopy(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanCopy(t.GetGenericArguments()[0], false);
            return !t.IsArray && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy, while Unity's serializer gives a null array,
            // List<> or [Serializable] class field a new empty value.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            // A struct is returned whole, so an engine object referenced inside it still points at
            // the original, while Unity's clone points such a reference at the copy.
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map), i);
                return na;
            }
            if (v is IList list)
            {
                Type et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list) nl.Add(CopyValue(e, et, map));
                return nl;
            }
            object n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, v.GetType(), map);
            return n;
        }
    }
}

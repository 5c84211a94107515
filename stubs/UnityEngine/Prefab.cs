// Stand-in for the Unity engine: the reader of the prefab text format (see DESIGN.md). One object a line,
// two spaces of indent per level; "Name : Comp, Comp(field = value, ...)". Objects and components are made
// first, values are set after, so &path references can point anywhere in the prefab. A UnityEvent member
// given "&path#Comp.method" (or a list of them) gets persistent calls, as the editor wires them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        // The persistent calls of each event (its listeners hold them too); Instantiate copies them.
        static readonly ConditionalWeakTable<UnityEvent, List<(Component target, MethodInfo method)>> persistentCalls = new();

        public static GameObject Parse(string text, string source)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            var pending = new List<(object target, string member, string value, int line)>();
            string[] lines = text.Replace("\r", "").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int depth = (line.Length - body.Length) / 2;
                int colon = IndexOfTop(body, ':');
                string name = (colon < 0 ? body : body.Substring(0, colon)).Trim();

                var go = new GameObject(name, true);
                if (root == null) root = go;
                else
                {
                    if (depth < 1 || depth > stack.Count) throw new FormatException($"{source}:{n + 1}: bad indent");
                    Transform parent = stack[depth - 1].transform;
                    go.transform.parentT = parent;
                    parent.children.Add(go.transform);
                }
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);

                if (colon < 0) continue;
                foreach (string entry in SplitTop(body.Substring(colon + 1), ','))
                {
                    string e = entry.Trim();
                    if (e.Length == 0) continue;
                    int paren = e.IndexOf('(');
                    string typeName = (paren < 0 ? e : e.Substring(0, paren)).Trim();
                    object target;
                    if (typeName == "GameObject") target = go;
                    else if (typeName == "Transform" || typeName == "RectTransform") target = go.transform;
                    else
                    {
                        Type t = FindType(typeName) ?? throw new FormatException($"{source}:{n + 1}: unknown component {typeName}");
                        target = go.AddComponent(t);
                    }
                    if (paren < 0) continue;
                    string args = e.Substring(paren + 1, e.LastIndexOf(')') - paren - 1);
                    foreach (string a in SplitTop(args, ','))
                    {
                        int eq = IndexOfTop(a, '=');
                        if (eq < 0) continue;
                        pending.Add((target, a.Substring(0, eq).Trim(), a.Substring(eq + 1).Trim(), n + 1));
                    }
                }
            }
            if (root == null) throw new FormatException($"{source}: empty prefab");

            foreach (var (target, member, value, line) in pending)
            {
                try { Set(root, target, member, value); }
                catch (Exception ex) when (!(ex is FormatException))
                {
                    throw new FormatException($"{source}:{line}: {member} = {value}: {ex.Message}", ex);
                }
            }
            return root;
        }

        // A component type by simple name, the engine's first, then the other loaded assemblies'.
        static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out Type hit)) return hit;
            Type found = null;
            foreach (Assembly asm in Assemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) { found = t; break; }
                if (found != null) break;
            }
            if (found != null) typeCache[name] = found;
            return found;
        }

        // The engine, then every loaded assembly, then the other *.dll files beside the program (the game's
        // assembly may not be loaded yet when a prefab is read before any game code ran).
        static IEnumerable<Assembly> Assemblies()
        {
            yield return typeof(Prefab).Assembly;
            var seen = new HashSet<string>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (seen.Add(a.GetName().Name)) yield return a;
            foreach (string dll in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                if (seen.Contains(System.IO.Path.GetFileNameWithoutExtension(dll))) continue;
                Assembly loaded = null;
                try { loaded = Assembly.Load(AssemblyName.GetAssemblyName(dll)); }
                catch (Exception ex) when (ex is System.IO.IOException || ex is BadImageFormatException) { }
                if (loaded != null && seen.Add(loaded.GetName().Name)) yield return loaded;
            }
        }

        static void Set(GameObject root, object target, string member, string value)
        {
            if (target is GameObject go)
            {
                switch (member)
                {
                    case "active": go.activeValue = (bool)Value(root, value, typeof(bool)); return;
                    case "layer":
                        go.layer = value.StartsWith("\"") ? LayerMask.NameToLayer((string)Value(root, value, typeof(string))) : (int)Value(root, value, typeof(int));
                        return;
                    case "name": go.name = (string)Value(root, value, typeof(string)); return;
                }
                throw new FormatException($"GameObject has no {member}");
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags);
                // Any public field is set here, even one marked NonSerialized, which Unity neither
                // saves nor loads; a private field needs SerializeField, as in Unity.
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    if (typeof(UnityEvent).IsAssignableFrom(f.FieldType))
                    {
                        if (f.GetValue(target) == null) f.SetValue(target, Activator.CreateInstance(f.FieldType, true));
                        AddCalls(root, (UnityEvent)f.GetValue(target), value);
                        return;
                    }
                    f.SetValue(target, Value(root, value, f.FieldType));
                    return;
                }
            }
            PropertyInfo p = target.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanRead && typeof(UnityEvent).IsAssignableFrom(p.PropertyType))
            {
                AddCalls(root, (UnityEvent)p.GetValue(target), value);
                return;
            }
            // A public property with a setter is set here as well, unlike Unity, whose prefab data
            // goes only into serialized fields and never through property setters.
            if (p != null && p.CanWrite && p.GetSetMethod() != null)
            {
                p.SetValue(target, Value(root, value, p.PropertyType));
                return;
            }
            throw new FormatException($"{target.GetType().Name} has no settable {member}");
        }

        // "&path#Comp.method" or a list of them: a no-argument call of that method on that object's component.
        static void AddCalls(GameObject root, UnityEvent e, string value)
        {
            foreach (string part in SplitTop(value.Trim().TrimStart('[').TrimEnd(']'), ','))
            {
                string s = part.Trim();
                int hash = s.IndexOf('#'), dot = s.LastIndexOf('.');
                if (!s.StartsWith("&") || hash < 0 || dot < hash) throw new FormatException($"{s} is no &path#Component.method");
                Type type = FindType(s.Substring(hash + 1, dot - hash - 1)) ?? throw new FormatException($"unknown component in {s}");
                var target = (Component)Value(root, s.Substring(0, hash), type);
                // Only public methods without parameters are accepted, while the Unity editor also
                // wires persistent calls to methods taking one int, float, string, bool or Object
                // argument with a fixed value.
                MethodInfo m = type.GetMethod(s.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes)
                    ?? throw new FormatException($"{type.Name} has no public method {s.Substring(dot + 1)}()");
                AddCall(e, target ?? throw new FormatException($"no {type.Name} at {s}"), m);
            }
        }

        static void AddCall(UnityEvent e, Component target, MethodInfo method)
        {
            persistentCalls.GetOrCreateValue(e).Add((target, method));
            // The persistent call is added as an ordinary listener, whereas Unity keeps persistent
            // calls apart from those added by AddListener, and its RemoveAllListeners leaves them
            // in place.
            e.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
        }

        // Instantiate: the copy's events get the original's persistent calls, pointed at the copies.
        internal static void CopyCalls(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(src) is UnityEvent e && persistentCalls.TryGetValue(e, out var calls))
                    {
                        if (f.GetValue(dst) == null) f.SetValue(dst, Activator.CreateInstance(f.FieldType, true));
                        foreach (var (target, method) in calls)
                            AddCall((UnityEvent)f.GetValue(dst), map.TryGetValue(target, out Object m) ? (Component)m : target, method);
                    }
        }

        static object Value(GameObject root, string s, Type type)
        {
            s = s.Trim();
            if (s.StartsWith("&"))
            {
                Transform t = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
                if (t == null) throw new FormatException($"no object {s}");
                if (type == typeof(GameObject)) return t.go;
                if (typeof(Component).IsAssignableFrom(type)) return t.go.GetComponent(type);
                throw new FormatException($"{s} given to a {type.Name}");
            }
            if (s == "null") return null;
            if (s.StartsWith("\""))
            {
                string str = Unquote(s);
                if (type == typeof(string) || type == typeof(object)) return str;
                if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(str, type);
                if (type.IsEnum) return Enum.Parse(type, str);
                throw new FormatException($"text given to a {type.Name}");
            }
            if (s.StartsWith("["))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (string part in SplitTop(s.Substring(1, s.Length - 2), ','))
                    if (part.Trim().Length > 0) items.Add(Value(root, part, et));
                return JsonUtility.ToCollection(type, et, items);
            }
            if (s.StartsWith("("))
            {
                var v = new List<float>();
                foreach (string part in SplitTop(s.Substring(1, s.Length - 2), ','))
                    v.Add(float.Parse(part.Trim(), CultureInfo.InvariantCulture));
                float At(int i) => i < v.Count ? v[i] : 0f;
                if (type == typeof(Vector2)) return new Vector2(At(0), At(1));
                if (type == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
                if (type == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
                if (type == typeof(Color)) return new Color(At(0), At(1), At(2), v.Count > 3 ? v[3] : 1f);
                throw new FormatException($"tuple given to a {type.Name}");
            }
            if (s == "true" || s == "false")
            {
                if (type != typeof(bool)) throw new FormatException($"bool given to a {type.Name}");
                return s == "true";
            }
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            if (type == typeof(string)) return s;
            throw new FormatException($"cannot read {s} as a {type.Name}");
        }

        static string Unquote(string s)
        {
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length - 1)
                {
                    c = s[++i];
                    if (c == 'n') c = '\n';
                    else if (c == 't') c = '\t';
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        // Splits at the separator where it stands outside quotes and brackets.
        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int start = 0;
            for (int i = 0; i <= s.Length; i++)
                if (i == s.Length || s[i] == sep && Depth(s, i) == 0)
                {
                    parts.Add(s.Substring(start, i - start));
                    start = i + 1;
                }
            return parts;
        }

        static int IndexOfTop(string s, char c)
        {
            for (int i = 0; i < s.Length; i++)
                if (s[i] == c && Depth(s, i) == 0) return i;
            return -1;
        }

        // Nesting depth at position i (a quote counts as one level).
        static int Depth(string s, int at)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < at; i++)
            {
                char c = s[i];
                if (quoted)
                {
                    if (c == '\\') i++;
                    else if (c == '"') quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == '(' || c == '[') depth++;
                else if (c == ')' || c == ']') depth--;
            }
            return depth + (quoted ? 1 : 0);
        }
    }
}

// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject, handing calls by reflection to the C# classes
// (in stubs/Android) whose full name is the Java class name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags Static = BindingFlags.Public | BindingFlags.Static;
        const BindingFlags Instance = BindingFlags.Public | BindingFlags.Instance;

        readonly Type type;
        readonly object instance;

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public T GetStatic<T>(string fieldName)
        {
            // Unity reads only a Java static field here; this stub also answers with a public
            // static property of that name.
            object value = type.GetField(fieldName, Static)?.GetValue(null)
                ?? type.GetProperty(fieldName, Static)?.GetValue(null);
            return Wrap<T>(value);
        }

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, Static, null, args);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, Static, null, args));
        public void Call(string methodName, params object[] args) => Invoke(methodName, Instance, instance, args);
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, Instance, instance, args));

        /// <summary>
        /// Empty in this stub, while Unity's Dispose releases the Java reference the object holds.
        /// </summary>
        public void Dispose() { }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default : (T)(object)new AndroidJavaObject(value.GetType(), value);
            return value == null ? default : (T)value;
        }

        // The method of that name and argument count whose parameters take the arguments' types.
        object Invoke(string name, BindingFlags flags, object target, object[] args)
        {
            args ??= Array.Empty<object>();
            var candidates = type.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length == args.Length).ToList();
            MethodInfo method = candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) =>
                args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
                ?? candidates.FirstOrDefault();
            if (method == null) throw new MissingMethodException(type.FullName, name);
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Loaded assemblies first, then the *.dll files beside the program.
        internal static Type FindClass(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetType(className) is Type t) return t;
            foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    if (Assembly.LoadFrom(dll).GetType(className) is Type t) return t;
                }
                catch (BadImageFormatException) { }
            }
            // For a class it can't find, Unity raises an AndroidJavaException; this stub throws a
            // plain Exception.
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}

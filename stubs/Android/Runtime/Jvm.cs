// Stand-in for the Java VM behind JNI: a table of handles to "Java" values (objects of the stand-in's
// Java classes, strings, arrays, classes), the Java classes it knows (Camera/VisionCameraDevice.cs), and
// calls from Java to managed peers through the [Register] connectors (n_ handlers) of the binding.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.StandIn;
using Java.Interop;

namespace Android.Runtime
{
    // A Java object: its class, what else it is an instance of, its managed peer if it has one.
    internal class JavaObject
    {
        readonly string[] supers;

        public JavaObject(string javaClass, params string[] supers)
        {
            Class = javaClass;
            this.supers = supers;
            Id = Jvm.Add(this);
        }

        public string Class { get; }
        public IntPtr Id { get; }
        public IJavaObject Peer { get; set; }

        public virtual bool Is(string javaClass) =>
            javaClass == Class || javaClass == "java/lang/Object" || Array.IndexOf(supers, javaClass) >= 0;

        // The Java implementation of a method, by name and JNI signature.
        public virtual object Invoke(string name, string signature, object[] args) =>
            throw new MissingMethodException($"the stand-in's Java class {Class} has no method {name}{signature}");

        // A virtual call made on the Java side: the managed peer answers where it implements or overrides it.
        public object Call(string name, string signature, params object[] args) =>
            Jvm.Handler(this, name, signature) is Delegate handler ? Jvm.CallManaged(this, handler, signature, args) : Invoke(name, signature, args);
    }

    // The Java side of a managed object (its callable wrapper): made by Java.Lang.Object().
    internal sealed class ManagedPeer : JavaObject
    {
        public ManagedPeer(IJavaObject peer) : base("managed/" + peer.GetType().FullName.Replace('.', '/')) { Peer = peer; }

        public override bool Is(string javaClass)
        {
            foreach (var type in Jvm.Supers(Peer.GetType()))
                if (type.GetCustomAttribute<RegisterAttribute>(false)?.Name == javaClass)
                    return true;
            return base.Is(javaClass);
        }
    }

    internal sealed class JavaClass : JavaObject
    {
        public JavaClass(string name) : base("java/lang/Class") { Name = name; }

        public string Name { get; }
    }

    internal static unsafe class Jvm
    {
        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, object> refs = new Dictionary<IntPtr, object>();
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly List<(string, string)> methods = new List<(string, string)>();
        static long last;

        public static IntPtr Add(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            lock (gate)
            {
                var handle = (IntPtr)(++last);
                refs[handle] = value;
                return handle;
            }
        }

        // An object keeps its one handle; a string or an array gets a new local reference.
        public static IntPtr Ref(object value) => value is JavaObject o ? o.Id : Add(value);

        public static object Get(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
                return refs.TryGetValue(handle, out var value) ? value : throw new ArgumentException($"no Java value has the handle {handle}");
        }

        public static JavaObject Object(IntPtr handle) => (JavaObject)Get(handle);

        public static void Delete(IntPtr handle)
        {
            lock (gate)
                if (refs.TryGetValue(handle, out var value) && !(value is JavaObject))
                    refs.Remove(handle);
        }

        public static IntPtr Class(string name)
        {
            lock (gate)
            {
                if (!classes.TryGetValue(name, out var c))
                    classes[name] = c = new JavaClass(name);
                return c.Id;
            }
        }

        public static IntPtr MethodId(string name, string signature)
        {
            lock (gate)
            {
                int i = methods.IndexOf((name, signature));
                if (i < 0)
                    methods.Add((name, signature));
                return (IntPtr)(i < 0 ? methods.Count : i + 1);
            }
        }

        public static (string Name, string Signature) Method(IntPtr id)
        {
            lock (gate)
                return methods[(int)id - 1];
        }

        public static JavaObject New(string javaClass, string signature, object[] args) =>
            VisionLibrary.New(javaClass, signature, args) ?? throw new MissingMethodException($"the stand-in has no Java constructor {javaClass}{signature}");

        public static object GetStatic(string javaClass, string field) =>
            VisionLibrary.GetStatic(javaClass, field) ?? throw new MissingFieldException(javaClass, field);

        // The arguments of a call, read from the JNI values as the signature types them.
        public static object[] Args(string signature, JniArgumentValue* values)
        {
            var args = new List<object>();
            for (int i = 1; signature[i] != ')'; i++)
            {
                char kind = signature[i] == '[' ? 'L' : signature[i];
                while (signature[i] == '[')
                    i++;
                if (signature[i] == 'L')
                    i = signature.IndexOf(';', i);
                var value = values[args.Count];
                args.Add(kind switch
                {
                    'I' => value.I,
                    'F' => value.F,
                    'L' => Get(value.L),
                    _ => throw new NotSupportedException($"JNI argument type {kind} in {signature}"),
                });
            }
            return args.ToArray();
        }

        public static IEnumerable<Type> Supers(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                yield return t;
            foreach (var i in type.GetInterfaces())
                yield return i;
        }

        // The n_ handler for a Java method that the managed peer answers: any the callable wrapper of a
        // managed object has; for a bound Java class, only those the peer's managed subclass overrides.
        public static Delegate Handler(JavaObject o, string name, string signature)
        {
            var type = o.Peer?.GetType();
            if (type == null)
                return null;
            foreach (var t in Supers(type))
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var r = m.GetCustomAttribute<RegisterAttribute>(false);
                    if (r == null || r.Name != name || r.Signature != signature)
                        continue;
                    var implementation = type.GetMethod(m.Name, Array.ConvertAll(m.GetParameters(), p => p.ParameterType));
                    if (!(o is ManagedPeer) && (t.IsInterface || (implementation?.DeclaringType ?? t) == t))
                        return null;
                    var connector = r.Connector.Split(':');
                    var host = connector.Length == 1 ? t : Type.GetType(connector[1].Replace('/', '+'))
                        ?? t.Assembly.GetType(connector[1].Split(',')[0].Replace('/', '+'));
                    return (Delegate)host.GetMethod(connector[0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
                }
            return null;
        }

        // Calls an n_ handler as JNI would: (env, this, arguments as JNI values).
        public static object CallManaged(JavaObject o, Delegate handler, string signature, object[] args)
        {
            var values = new List<object> { IntPtr.Zero, o.Id };
            var locals = new List<IntPtr>();
            foreach (var arg in args)
                if (arg is int || arg is float)
                    values.Add(arg);
                else
                {
                    values.Add(Ref(arg));
                    if (!(arg is JavaObject))
                        locals.Add((IntPtr)values[values.Count - 1]);
                }
            try
            {
                var result = handler.DynamicInvoke(values.ToArray());
                char returns = signature[signature.IndexOf(')') + 1];
                return returns == 'L' || returns == '[' ? Get((IntPtr)result) : result;
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                locals.ForEach(Delete);
            }
        }
    }
}

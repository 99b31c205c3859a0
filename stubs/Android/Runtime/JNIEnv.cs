// Stand-in for Mono.Android's Android.Runtime.JNIEnv, JValue and JNINativeWrapper: the JNI calls that the
// camera binding makes, answered by the stand-in Java VM (Jvm.cs).
using System;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    public static unsafe class JNIEnv
    {
        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

        public static IntPtr NewString(string text) => Jvm.Add(text);

        public static string GetString(IntPtr handle, JniHandleOwnership transfer) => (string)Take(handle, transfer);

        public static IntPtr NewArray(byte[] array) => Jvm.Add(array?.Clone());

        public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType) =>
            (Array)(Take(handle, transfer) as Array)?.Clone();

        public static void CopyArray(byte[] source, IntPtr destination) => source.CopyTo((byte[])Jvm.Get(destination), 0);

        public static void CopyArray(IntPtr source, byte[] destination) => ((byte[])Jvm.Get(source)).CopyTo(destination, 0);

        public static void DeleteLocalRef(IntPtr handle) => Jvm.Delete(handle);

        public static void DeleteGlobalRef(IntPtr handle) => Jvm.Delete(handle);

        /// <summary>
        /// An object keeps its one handle here, unlike JNI, where NewGlobalRef gives a distinct
        /// reference.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr handle) => Jvm.Ref(Jvm.Get(handle));

        public static IntPtr GetObjectClass(IntPtr handle) => Jvm.Class(Jvm.Object(handle).Class);

        public static bool IsInstanceOf(IntPtr handle, IntPtr javaClass) => Jvm.Object(handle).Is(((JavaClass)Jvm.Get(javaClass)).Name);

        public static string GetClassNameFromInstance(IntPtr handle) => Jvm.Object(handle).Class.Replace('/', '.');

        /// <summary>
        /// The class is ignored, so an unknown method still gets an id, whereas JNI throws
        /// NoSuchMethodError.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr javaClass, string name, string signature) => Jvm.MethodId(name, signature);

        public static void CallVoidMethod(IntPtr handle, IntPtr method) => Call(handle, method, null);

        public static void CallVoidMethod(IntPtr handle, IntPtr method, JValue* args) => Call(handle, method, args);

        public static IntPtr CallObjectMethod(IntPtr handle, IntPtr method, JValue* args) => Jvm.Ref(Call(handle, method, args));

        static object Call(IntPtr handle, IntPtr method, JValue* args)
        {
            var (name, signature) = Jvm.Method(method);
            return Jvm.Object(handle).Call(name, signature, Jvm.Args(signature, (JniArgumentValue*)args));
        }

        static object Take(IntPtr handle, JniHandleOwnership transfer)
        {
            var value = Jvm.Get(handle);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                Jvm.Delete(handle);
            return value;
        }
    }

    // A JNI argument as the JNIEnv calls take it (laid out as Java.Interop's JniArgumentValue).
    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] readonly IntPtr l;

        public JValue(IntPtr value) { l = value; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// The delegate comes back unwrapped, whereas Mono.Android wraps it so that managed
        /// exceptions reach Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }
}

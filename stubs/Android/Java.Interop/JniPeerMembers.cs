// Stand-in for Java.Interop's JniPeerMembers (and Mono.Android's XAPeerMembers), JniType,
// JniObjectReference and JniArgumentValue: the calls a generated binding makes on its Java class,
// answered by the stand-in Java VM (Runtime/Jvm.cs).
using System;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        internal string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticFields StaticFields { get; }

        // A member comes encoded as "name.signature", e.g. "doZoom.(F)I".
        static (string Name, string Signature) Split(string encodedMember)
        {
            int dot = encodedMember.IndexOf('.');
            return (encodedMember.Substring(0, dot), encodedMember.Substring(dot + 1));
        }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

            // Makes the Java object, constructor and all; FinishCreateInstance has nothing left to do.
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
                new JniObjectReference(Jvm.New(members.JniPeerTypeName, constructorSignature, Jvm.Args(constructorSignature, parameters)).Id);

            public void FinishCreateInstance(string constructorSignature, IJavaObject self, JniArgumentValue* parameters) { }

            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) =>
                new JniObjectReference(Jvm.Ref(Invoke(encodedMember, self, parameters)));

            public int InvokeVirtualInt32Method(string encodedMember, IJavaObject self, JniArgumentValue* parameters) =>
                (int)Invoke(encodedMember, self, parameters);

            public void InvokeVirtualVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) =>
                Invoke(encodedMember, self, parameters);

            // The Java implementation runs (so a managed override calling its base member lands here too).
            static object Invoke(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
                var (name, signature) = Split(encodedMember);
                return Jvm.Object(self.Handle).Invoke(name, signature, Jvm.Args(signature, parameters));
            }
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members) { this.members = members; }

            /// <summary>
            /// Looks the field up by name alone and drops the signature after the dot, which
            /// Java.Interop uses with the name to find the field.
            /// </summary>
            public bool GetBooleanValue(string encodedMember) =>
                (bool)Jvm.GetStatic(members.JniPeerTypeName, Split(encodedMember).Name);
        }
    }

    public sealed class JniType
    {
        readonly string name;

        internal JniType(string name) { this.name = name; }

        public JniObjectReference PeerReference => new JniObjectReference(Jvm.Class(name));
    }

    public readonly struct JniObjectReference
    {
        /// <summary>
        /// Holds only a handle, whereas Java.Interop's reference also records whether it is local,
        /// global or weak.
        /// </summary>
        internal JniObjectReference(IntPtr handle) { Handle = handle; }

        public IntPtr Handle { get; }
    }

    // One JNI argument: the method's signature tells which of the overlaid fields holds it.
    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        /// <summary>
        /// Only int, float and reference values fit here, whereas Java.Interop's struct also
        /// carries boolean, byte, char, short, long and double arguments.
        /// </summary>
        [FieldOffset(0)] internal int I;
        [FieldOffset(0)] internal float F;
        [FieldOffset(0)] internal IntPtr L;

        public JniArgumentValue(int value) : this() { I = value; }
        public JniArgumentValue(float value) : this() { F = value; }
        public JniArgumentValue(IntPtr value) : this() { L = value; }
    }
}

namespace Android.Runtime
{
    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }
}

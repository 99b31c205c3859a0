// Stand-in for Mono.Android's Android.Runtime.RegisterAttribute, JniHandleOwnership and IJavaObject:
// how a binding names the Java class or member (and the connector of its n_ handler) behind a managed one.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor |
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}

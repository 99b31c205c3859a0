// Stand-in for Mono.Android's Java.Lang.Object (and the Java.Lang.IRunnable interface): the managed peer
// of a Java object in the stand-in Java VM, known there by its handle.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public class Object : IJavaObject
    {
        static readonly JniPeerMembers members = new XAPeerMembers("java/lang/Object", typeof(Object));

        // A managed object that Java may call (a callback): its Java side is its callable wrapper.
        public Object() { SetHandle(new ManagedPeer(this).Id, JniHandleOwnership.TransferLocalRef); }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                SetHandle(handle, transfer);
        }

        public IntPtr Handle { get; private set; }

        public virtual JniPeerMembers JniPeerMembers => members;

        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
            Jvm.Object(value).Peer = this;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            GetObject<T>(handle, transfer);

        // The Java object's managed peer, made (by its (IntPtr, JniHandleOwnership) constructor) if it has none.
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero)
                return null;
            var o = Jvm.Object(handle);
            if (o.Peer == null)
                Activator.CreateInstance(TypeManager.PeerType(o.Class, typeof(T)), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new object[] { handle, transfer }, null);
            return (T)o.Peer;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // The Java object forgets this peer (a callable wrapper stays with its managed object).
        protected virtual void Dispose(bool disposing)
        {
            if (Handle != IntPtr.Zero && !(Jvm.Object(Handle) is ManagedPeer))
                Jvm.Object(Handle).Peer = null;
            Handle = IntPtr.Zero;
        }
    }

    public interface IRunnable : IJavaObject { }
}

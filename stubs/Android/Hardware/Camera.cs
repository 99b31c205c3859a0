// Stand-in for Mono.Android's Android.Hardware.Camera (with Camera.Size and the callback interfaces):
// the types that the camera binding names; the stand-in Java camera is in Camera/VisionCameraDevice.cs.
using System;
using Android.Runtime;

namespace Android.Hardware
{
    public class Camera : Java.Lang.Object
    {
        protected Camera(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public class Size : Java.Lang.Object { }

        public interface IPictureCallback : IJavaObject { }

        public interface IShutterCallback : IJavaObject { }

        public interface IPreviewCallback : IJavaObject { }
    }
}

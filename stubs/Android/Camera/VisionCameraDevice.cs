// Stand-in for the maker's Java library com.valsalin.play.services.vision (CameraSource, its Builder,
// DefaultConfigurator, BuildConfig; no registry serves its jar) and the android.hardware.Camera it opens:
// the Java side that the JNI stand-in (Runtime/Jvm.cs) calls for the camera binding. Its camera
// keeps its settings and takes empty pictures.
using System;
using Android.Runtime;

namespace Android.StandIn
{
    // The state of the camera behind one CameraSource, for the host and tests to read.
    public sealed class VisionCameraDevice
    {
        public const int MaxZoom = 10;

        public int Facing { get; internal set; }
        public bool HasDetector { get; internal set; }
        public bool Open { get; internal set; }
        public bool Previewing { get; internal set; }
        public bool FrameProcessing { get; internal set; }
        public bool Released { get; internal set; }
        public int Zoom { get; internal set; }
        public string FlashMode { get; internal set; } = "off";
        public string FocusMode { get; internal set; } = "auto";
        public int PreviewWidth { get; internal set; } = 640;
        public int PreviewHeight { get; internal set; } = 480;
        public float Fps { get; internal set; } = 30f;
        public int PicturesTaken { get; internal set; }

        // The device of a CameraSource (its managed peer), or null for another object.
        public static VisionCameraDevice Of(IJavaObject cameraSource) => (Jvm.Object(cameraSource.Handle) as CameraSourceJava)?.Device;
    }

    // The Java classes of the library, by (class, constructor signature), and its static fields.
    internal static class VisionLibrary
    {
        public const string Package = "com/valsalin/play/services/vision/";
        public const string Source = "L" + Package + "CameraSource;";
        public const string Builder = "L" + Package + "CameraSource$Builder;";
        public const string Configurator = "L" + Package + "DefaultConfigurator;";
        public const string Camera = "Landroid/hardware/Camera;";

        public static JavaObject New(string javaClass, string signature, object[] args) => (javaClass + signature) switch
        {
            Package + "CameraSource$Builder(Landroid/content/Context;Lcom/google/android/gms/vision/Detector;)V" => new BuilderJava(args[1]),
            Package + "DefaultConfigurator()V" => new ConfiguratorJava(),
            Package + "BuildConfig()V" => new JavaObject(Package + "BuildConfig"),
            _ => null,
        };

        /// <summary>
        /// DEBUG is always true in this stub, while a generated BuildConfig is false in a release
        /// build.
        /// </summary>
        public static object GetStatic(string javaClass, string field) =>
            javaClass == Package + "BuildConfig" && field == "DEBUG" ? (object)true : null;
    }

    internal sealed class BuilderJava : JavaObject
    {
        int facing;
        JavaObject configurator;
        readonly object detector;

        public BuilderJava(object detector) : base(VisionLibrary.Package + "CameraSource$Builder") { this.detector = detector; }

        public override object Invoke(string name, string signature, object[] args)
        {
            switch (name + signature)
            {
                case "setFacing(I)" + VisionLibrary.Builder:
                    facing = (int)args[0] == 0 || (int)args[0] == 1 ? (int)args[0] : throw new ArgumentException("Invalid camera: " + args[0]);
                    return this;
                case "setConfigurator(L" + VisionLibrary.Package + "CameraSource$ConfigurationCallback;)" + VisionLibrary.Builder:
                    configurator = (JavaObject)args[0];
                    return this;
                case "build()" + VisionLibrary.Source:
                    return new CameraSourceJava(facing, configurator, detector != null);
            }
            return base.Invoke(name, signature, args);
        }
    }

    internal sealed class CameraSourceJava : JavaObject
    {
        const string Start = "(Landroid/view/SurfaceHolder;)" + VisionLibrary.Source;
        readonly JavaObject configurator;
        readonly CameraJava camera;

        public CameraSourceJava(int facing, JavaObject configurator, bool detector) : base(VisionLibrary.Package + "CameraSource")
        {
            Device = new VisionCameraDevice { Facing = facing, HasDetector = detector };
            this.configurator = configurator;
            camera = new CameraJava(Device);
        }

        public VisionCameraDevice Device { get; }

        public override object Invoke(string name, string signature, object[] args)
        {
            switch (name + signature)
            {
                case "getCamera()" + VisionLibrary.Camera: return Device.Open ? camera : null;
                case "getCameraFacing()I": return Device.Facing;
                case "doZoom(F)I": return DoZoom((float)args[0]);
                case "open()" + VisionLibrary.Source: OpenCamera(); return this;
                case "start()" + VisionLibrary.Source:
                case "start" + Start: OpenCamera(); Device.Previewing = Device.FrameProcessing = true; return this;
                case "startPreview" + Start: OpenCamera(); Device.Previewing = true; return this;
                case "startFrameProcessor()" + VisionLibrary.Source: Device.FrameProcessing = true; return this;
                case "stopFrameProcessor()" + VisionLibrary.Source: Device.FrameProcessing = false; return this;
                case "stopPreview()" + VisionLibrary.Source: Device.Previewing = false; return this;
                case "stop()V": Device.FrameProcessing = Device.Previewing = Device.Open = false; return null;
                case "release()V": Device.FrameProcessing = Device.Previewing = Device.Open = false; Device.Released = true; return null;
                case "takePicture(L" + VisionLibrary.Package + "CameraSource$ShutterCallback;L" + VisionLibrary.Package + "CameraSource$PictureCallback;)V":
                    TakePicture((JavaObject)args[0], (JavaObject)args[1]);
                    return null;
            }
            return base.Invoke(name, signature, args);
        }

        // Opening the camera hands it to the configurator (a DefaultConfigurator or a managed callback).
        void OpenCamera()
        {
            if (Device.Open)
                return;
            Device.Open = true;
            Device.Zoom = 0;
            configurator?.Call("configure", "(" + VisionLibrary.Camera + ")" + VisionLibrary.Camera, camera);
        }

        // A pinch's scale multiplies the zoom step (1-based), kept within 0..MaxZoom.
        int DoZoom(float scale)
        {
            if (!Device.Open)
                return 0;
            Device.Zoom = Math.Clamp((int)Math.Round((Device.Zoom + 1) * scale) - 1, 0, VisionCameraDevice.MaxZoom);
            return Device.Zoom;
        }

        void TakePicture(JavaObject shutter, JavaObject picture)
        {
            if (!Device.Open)
                return;
            Device.PicturesTaken++;
            shutter?.Call("onShutter", "()V");
            picture?.Call("onPictureTaken", "([B)V", new byte[0]);
        }
    }

    internal sealed class ConfiguratorJava : JavaObject
    {
        string flashMode, focusMode;
        int width, height;
        float fps;

        public ConfiguratorJava() : base(VisionLibrary.Package + "DefaultConfigurator", VisionLibrary.Package + "CameraSource$ConfigurationCallback") { }

        public override object Invoke(string name, string signature, object[] args)
        {
            switch (name + signature)
            {
                case "setFlashMode(Ljava/lang/String;)" + VisionLibrary.Configurator: flashMode = (string)args[0]; return this;
                case "setFocusMode(Ljava/lang/String;)" + VisionLibrary.Configurator: focusMode = (string)args[0]; return this;
                case "setRequestedFps(F)" + VisionLibrary.Configurator: fps = (float)args[0]; return this;
                case "setRequestedPreviewSize(II)" + VisionLibrary.Configurator: (width, height) = ((int)args[0], (int)args[1]); return this;
                case "configure(" + VisionLibrary.Camera + ")" + VisionLibrary.Camera:
                    var device = ((CameraJava)args[0]).Device;
                    device.FlashMode = flashMode ?? device.FlashMode;
                    device.FocusMode = focusMode ?? device.FocusMode;
                    if (width > 0)
                        (device.PreviewWidth, device.PreviewHeight) = (width, height);
                    if (fps > 0)
                        device.Fps = fps;
                    return args[0];
            }
            return base.Invoke(name, signature, args);
        }
    }

    /// <summary>
    /// This camera has no methods of its own here, unlike android.hardware.Camera; its settings are
    /// kept on the shared VisionCameraDevice.
    /// </summary>
    internal sealed class CameraJava : JavaObject
    {
        public CameraJava(VisionCameraDevice device) : base("android/hardware/Camera") { Device = device; }

        public VisionCameraDevice Device { get; }
    }
}

// Builds a CameraSource through the binding, starts it, zooms, takes a picture, stops and releases it.
using System;
using Android.StandIn;
using Com.Valsalin.Play.Services.Vision;

/// <summary>
/// Callbacks derive from Java.Lang.Object so the camera source can hold them as Java peers.
/// </summary>
class Shutter : Java.Lang.Object, CameraSource.IShutterCallback
{
    public void OnShutter() => Console.WriteLine("shutter: clicked");
}

class Picture : Java.Lang.Object, CameraSource.IPictureCallback
{
    /// <summary>
    /// Logs only the size of the image bytes.
    /// </summary>
    public void OnPictureTaken(byte[] data) => Console.WriteLine($"picture: {data.Length} bytes");
}

static class Program
{
    static void Main()
    {
        // Each setter returns the configurator, so the settings can be chained.
        var configurator = new DefaultConfigurator().SetFocusMode("continuous-picture").SetFlashMode("torch")
            .SetRequestedPreviewSize(1280, 720).SetRequestedFps(24f);
        var source = new CameraSource.Builder(null, null).SetFacing(CameraSource.CameraFacingFront)
            .SetConfigurator(configurator).Build();
        // The device is taken before Start so its state can be read after Stop and Release.
        var device = VisionCameraDevice.Of(source);
        source.Start();
        Console.WriteLine($"started: facing {source.CameraFacing}, previewing {device.Previewing}, flash {device.FlashMode}, " +
            $"focus {device.FocusMode}, preview {device.PreviewWidth}x{device.PreviewHeight} at {device.Fps} fps");
        Console.WriteLine($"zoom x3: step {source.DoZoom(3f)} of {VisionCameraDevice.MaxZoom}");
        source.TakePicture(new Shutter(), new Picture());
        source.Stop();
        source.Release();
        Console.WriteLine($"stopped: open {device.Open}, previewing {device.Previewing}, released {device.Released}");
    }
}

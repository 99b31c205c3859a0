/*
 * Runs the vision CameraSource binding through JNI on the Android.StandIn camera device. The
 * binding builds a front-facing source with a flash mode and preview size, then starts, zooms,
 * takes a picture, stops and releases it. Every assertion that reads the device's own state comes
 * after Release, so it checks what the binding left behind, not only the values it returned.
 */
using Android.StandIn;
using Com.Valsalin.Play.Services.Vision;
using Xunit;

namespace GalmeLio.Tests.Jar
{
    // The camera binding on the Android stand-in's JNI: the example's path, checked on the stand-in camera.
    public class CameraSourceTests
    {
        /// <summary>
        /// Records that the binding invoked the shutter callback.
        /// </summary>
        class Shutter : Java.Lang.Object, CameraSource.IShutterCallback
        {
            public bool Clicked;
            public void OnShutter() => Clicked = true;
        }

        /// <summary>
        /// Keeps the bytes that the binding passed to the picture callback.
        /// </summary>
        class Picture : Java.Lang.Object, CameraSource.IPictureCallback
        {
            public byte[] Data;
            public void OnPictureTaken(byte[] data) => Data = data;
        }

        [Fact]
        public void BuildStartZoomPictureStop()
        {
            var source = new CameraSource.Builder(null, null).SetFacing(CameraSource.CameraFacingFront)
                .SetConfigurator(new DefaultConfigurator().SetFlashMode("torch").SetRequestedPreviewSize(1280, 720)).Build();
            // VisionCameraDevice.Of exposes the device behind this source, so its state can be
            // checked alongside the binding's.
            var device = VisionCameraDevice.Of(source);
            source.Start();
            Assert.True(device.Previewing);
            // A request for zoom 3 returns 2, and the device later reports zoom 2 as well.
            Assert.Equal(2, source.DoZoom(3f));
            var (shutter, picture) = (new Shutter(), new Picture());
            source.TakePicture(shutter, picture);
            source.Stop();
            source.Release();

            Assert.Equal(CameraSource.CameraFacingFront, source.CameraFacing);
            Assert.Equal((2, "torch", 1280), (device.Zoom, device.FlashMode, device.PreviewWidth));
            Assert.True(shutter.Clicked);
            // The picture callback gets a non-null, empty byte array; with null, Assert.Empty
            // would throw.
            Assert.Empty(picture.Data);
            Assert.False(device.Open || device.Previewing || device.FrameProcessing);
            Assert.True(device.Released);
        }
    }
}

// Stand-in for Acx.Forms.Barcode.Pcl (not served here), written from GalmeLio's callers: the camera
// view that reads QR codes. There is no camera: the host "scans" a code with BarcodeScanner.Scan,
// which the scanner on the page shown takes like a camera frame (BarcodeChanged, BarcodeChangedCommand).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Acx.Forms.Barcode.Pcl
{
    public class Barcode
    {
        public Barcode(string result) => Result = result;

        public string Result { get; }

        public override string ToString() => Result;
    }

    public class BarcodeEventArgs : EventArgs
    {
        public BarcodeEventArgs(Barcode barcode) => Barcode = barcode;

        public Barcode Barcode { get; }
    }

    public class BarcodeScanner : View
    {
        static readonly List<WeakReference<BarcodeScanner>> scanners = new List<WeakReference<BarcodeScanner>>();

        public static readonly BindableProperty BarcodeChangedCommandProperty =
            BindableProperty.Create(nameof(BarcodeChangedCommand), typeof(ICommand), typeof(BarcodeScanner), null);
        public static readonly BindableProperty IsScannerActiveProperty =
            BindableProperty.Create(nameof(IsScannerActive), typeof(bool), typeof(BarcodeScanner), true);
        public static readonly BindableProperty PreviewActiveProperty =
            BindableProperty.Create(nameof(PreviewActive), typeof(bool), typeof(BarcodeScanner), false);
        public static readonly BindableProperty TorchProperty =
            BindableProperty.Create(nameof(Torch), typeof(bool), typeof(BarcodeScanner), false);

        public BarcodeScanner()
        {
            lock (scanners)
                scanners.Add(new WeakReference<BarcodeScanner>(this));
        }

        public ICommand BarcodeChangedCommand { get => (ICommand)GetValue(BarcodeChangedCommandProperty); set => SetValue(BarcodeChangedCommandProperty, value); }
        public bool IsScannerActive { get => (bool)GetValue(IsScannerActiveProperty); set => SetValue(IsScannerActiveProperty, value); }
        public bool PreviewActive { get => (bool)GetValue(PreviewActiveProperty); set => SetValue(PreviewActiveProperty, value); }
        public bool Torch { get => (bool)GetValue(TorchProperty); set => SetValue(TorchProperty, value); }

        public event EventHandler<BarcodeEventArgs> BarcodeChanged;

        /// <summary>The camera applies Torch once it is open; nothing to do without one.</summary>
        public void OnCameraOpened() { }

        /// <summary>A code read by this scanner: taken only while it is enabled and active.</summary>
        public bool Decode(string text)
        {
            if (!IsEnabled || !IsScannerActive)
                return false;
            var barcode = new Barcode(text);
            BarcodeChanged?.Invoke(this, new BarcodeEventArgs(barcode));
            if (BarcodeChangedCommand?.CanExecute(barcode) ?? false)
                BarcodeChangedCommand.Execute(barcode);
            return true;
        }

        /// <summary>Called by the host: the scanners of the page on top read the code; false when none took it.</summary>
        public static bool Scan(string text)
        {
            var top = TopPage();
            List<BarcodeScanner> live;
            lock (scanners)
            {
                scanners.RemoveAll(w => !w.TryGetTarget(out _));
                live = scanners.Select(w => w.TryGetTarget(out var s) ? s : null).Where(s => s != null && PageOf(s) == top).ToList();
            }
            return live.Count(s => s.Decode(text)) > 0;
        }

        static Page TopPage()
        {
            var main = Application.Current?.MainPage;
            var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        }

        static Page PageOf(Element element)
        {
            while (element != null && !(element is Page))
                element = element.Parent;
            return (Page)element;
        }
    }
}

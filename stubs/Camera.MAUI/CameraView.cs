// Stand-in for Camera.MAUI (no registry here serves it): a camera view with barcode detection.
// The camera is the device's: CameraView.Scan(text) is how a device stand-in holds a QR code in
// front of it; every started view with detection on decodes the frame and raises BarcodeDetected.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Camera.MAUI
{
    public class CameraView : View
    {
        static readonly List<WeakReference<CameraView>> started = new();

        bool camerasLoaded;

        public event EventHandler CamerasLoaded;
        public event BarcodeResultHandler BarcodeDetected;

        public IList<CameraInfo> Cameras { get; } = new List<CameraInfo>();
        public CameraInfo Camera { get; set; }
        public IBarcodeDecoder BarCodeDecoder { get; set; }
        public BarcodeDecodeOptions BarCodeOptions { get; set; } = new();
        public int BarCodeDetectionFrameRate { get; set; }
        public int BarCodeDetectionMaxThreads { get; set; }
        public bool ControlBarcodeResultDuplicate { get; set; }
        public bool BarCodeDetectionEnabled { get; set; }

        /// <summary>Shows every started camera a QR code that holds the text.</summary>
        public static void Scan(string text)
        {
            var frame = Frame(new QRCodeWriter().encode(text, global::ZXing.BarcodeFormat.QR_CODE, 200, 200));
            CameraView[] views;
            lock (started)
                views = started.Select(r => r.TryGetTarget(out var v) ? v : null).Where(v => v != null).ToArray();
            foreach (var view in views)
                view.Detect(frame);
        }

        /// <summary>What the camera sees of a printed code: black modules on white.</summary>
        public static LuminanceSource Frame(BitMatrix matrix)
        {
            var pixels = new byte[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    pixels[y * matrix.Width + x] = matrix[x, y] ? (byte)0 : (byte)255;
            return new RGBLuminanceSource(pixels, matrix.Width, matrix.Height, RGBLuminanceSource.BitmapFormat.Gray8);
        }

        public Task StartCameraAsync()
        {
            if (Camera != null)
                lock (started)
                    if (!started.Any(r => r.TryGetTarget(out var v) && v == this))
                        started.Add(new WeakReference<CameraView>(this));
            return Task.CompletedTask;
        }

        public Task StopCameraAsync()
        {
            lock (started)
                started.RemoveAll(r => !r.TryGetTarget(out var v) || v == this);
            return Task.CompletedTask;
        }

        /// <summary>The device's camera becomes available once the view is in a window.</summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Window) && Window != null && !camerasLoaded)
            {
                camerasLoaded = true;
                Cameras.Add(new CameraInfo { Name = "Back camera" });
                CamerasLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        void Detect(LuminanceSource frame)
        {
            if (!BarCodeDetectionEnabled || BarCodeDecoder == null)
                return;
            var results = BarCodeDecoder.Decode(frame, BarCodeOptions);
            if (results.Length > 0)
                BarcodeDetected?.Invoke(this, new ZXingHelper.BarcodeEventArgs { Result = results });
        }
    }

    public delegate void BarcodeResultHandler(object sender, ZXingHelper.BarcodeEventArgs args);

    public class CameraInfo
    {
        public string Name { get; set; }
    }

    public enum BarcodeFormat
    {
        QR_CODE,
        CODE_128
    }

    public class BarcodeDecodeOptions
    {
        public bool AutoRotate { get; set; }
        public IList<BarcodeFormat> PossibleFormats { get; } = new List<BarcodeFormat>();
        public bool ReadMultipleCodes { get; set; }
        public bool TryHarder { get; set; }
        public bool TryInverted { get; set; }
    }

    public interface IBarcodeDecoder
    {
        Result[] Decode(LuminanceSource frame, BarcodeDecodeOptions options);
    }

    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCameraView(this MauiAppBuilder builder) => builder;
    }
}

namespace Camera.MAUI.ZXingHelper
{
    public class BarcodeEventArgs : EventArgs
    {
        public Result[] Result { get; init; }
    }
}

namespace Camera.MAUI.ZXing
{
    /// <summary>Decodes a camera frame with ZXing.Net, as the options say.</summary>
    public class ZXingBarcodeDecoder : IBarcodeDecoder
    {
        public Result[] Decode(LuminanceSource frame, BarcodeDecodeOptions options)
        {
            var reader = new BarcodeReaderGeneric
            {
                AutoRotate = options.AutoRotate,
                Options = new DecodingOptions
                {
                    TryHarder = options.TryHarder,
                    TryInverted = options.TryInverted,
                    PossibleFormats = options.PossibleFormats.Select(f => Enum.Parse<global::ZXing.BarcodeFormat>(f.ToString())).ToList()
                }
            };
            if (options.ReadMultipleCodes)
                return reader.DecodeMultiple(frame) ?? [];
            var result = reader.Decode(frame);
            return result == null ? [] : [result];
        }
    }
}

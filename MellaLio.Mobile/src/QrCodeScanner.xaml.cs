/*
 * Wraps a Camera.MAUI camera view so it scans QR codes and reports them through two two-way
 * bindable properties. Initialize sets up the ZXing decoder for QR only and turns detection on.
 * CamerasLoaded selects the first camera and restarts it on the main thread. Each detection writes
 * the decoded text into ScanResult and then runs ScanCommand, so a bound model reads the result
 * inside its command. DisposeAsync stops the camera.
 */
using System.Windows.Input;
using Camera.MAUI;
using Camera.MAUI.ZXing;

namespace MellaLio.Mobile;

public partial class QrCodeScanner : ContentView, IAsyncDisposable
{
    
    public static readonly BindableProperty ScanCommandProperty =
        BindableProperty.Create(nameof(ScanCommand), typeof(ICommand), typeof(QrCodeScanner),null,BindingMode.TwoWay);

    public ICommand ScanCommand
    {
        get => (ICommand)GetValue(ScanCommandProperty);
        set
        {
            // Returning on an equal value avoids raising a change notification when nothing
            // changed.
            if (Equals(ScanCommand, value))
            {
                return;
            }

            SetValue(ScanCommandProperty, value);
            OnPropertyChanged(nameof(ScanCommand));
        }
    }

    public static readonly BindableProperty ScanResultProperty =
        BindableProperty.Create(nameof(ScanResult), typeof(string), typeof(QrCodeScanner), null,BindingMode.TwoWay);

    public string ScanResult
    {
        get => (string)GetValue(ScanResultProperty);
        set
        {
            // Ordinal comparison, so values differing only by case or culture still count as a
            // change.
            if (string.Equals(ScanResult, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(ScanResultProperty, value);
            OnPropertyChanged(nameof(ScanResult));
        }
    }

    public QrCodeScanner()
    {
        InitializeComponent();
    }


    public void Initialize()
    {
        ScanView.BarCodeDecoder = new ZXingBarcodeDecoder();
        ScanView.BarCodeOptions = new BarcodeDecodeOptions()
        {
            AutoRotate = true,
            PossibleFormats = { BarcodeFormat.QR_CODE },
            ReadMultipleCodes = false,
            TryHarder = true,
            TryInverted = true
        };
        ScanView.BarCodeDetectionFrameRate = 10;
        ScanView.BarCodeDetectionMaxThreads = 5;
        ScanView.ControlBarcodeResultDuplicate = true;
        ScanView.BarCodeDetectionEnabled = true;
    }

    private void BarcodeDetected(object sender, Camera.MAUI.ZXingHelper.BarcodeEventArgs args)
    {
        // With ReadMultipleCodes off only the first result is used; a null Text becomes an empty
        // string.
        string barcode = args.Result[0]?.Text ?? "";
        // The result is stored before the command runs, so a command that reads the bound value
        // sees the new code.
        ScanResult = barcode;
        ScanCommand.Execute(null);
    }

    private void CamerasLoaded(object sender, EventArgs e)
    {
        // With no cameras nothing is selected or started.
        if (ScanView.Cameras.Count > 0)
        {
            ScanView.Camera = ScanView.Cameras.First();
            // Stopping and then starting restarts the camera with the newly selected device.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await ScanView.StopCameraAsync();
                await ScanView.StartCameraAsync();
            });
        }
    }

    public async ValueTask DisposeAsync()
    {
        await ScanView.StopCameraAsync();
    }
}

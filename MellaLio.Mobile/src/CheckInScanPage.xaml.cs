using AsyncAwaitBestPractices;

namespace MellaLio.Mobile;

public partial class CheckInScanPage : BasePage
{
    public CheckInScanPage(CheckInScanPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;

        QrCodeScanner.Initialize();
    }

    protected override void OnDisappearing()
    {
        // OnDisappearing cannot await, so the camera is stopped unawaited.
        QrCodeScanner.DisposeAsync().SafeFireAndForget();

        base.OnDisappearing();
    }
}

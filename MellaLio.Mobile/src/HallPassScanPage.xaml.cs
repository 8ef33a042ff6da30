/*
 * Hosts a QR scanner for the bound view model, initializing it once when the page is built and
 * disposing it whenever the page disappears.
 */
using AsyncAwaitBestPractices;
using MellaLio.Mobile;

namespace MellaLio.Mobile
{
    public partial class HallPassScanPage : BasePage
    {
        private HallPassScanPageModel _vm;

        public HallPassScanPage(HallPassScanPageModel vm)
        {
            InitializeComponent();

            BindingContext = vm;
            _vm = BindingContext as HallPassScanPageModel;

            QrCodeScanner.Initialize();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Disposal is not awaited, so leaving the page does not wait on it, and its exceptions
            // are swallowed.
            QrCodeScanner.DisposeAsync().SafeFireAndForget();

            base.OnDisappearing();
        }
    }
}
